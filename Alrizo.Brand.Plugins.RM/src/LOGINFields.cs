/*
 * Supplies the LOGIN field names as static strings equal to their member names. EMP_NO holds the
 * same string as in BREAKFields, DRAWFields and TXFields, LOGIN_REF the same as in BREAKFields,
 * DRAWFields and POUTFields, and the RAW date and time names match those in BREAKFields.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the LOGIN table.
    /// </summary>
    public static class LOGINFields
    {
        public static string EMP_NO = "EMP_NO";
        /// <summary>
        /// IN_DATE/IN_TIME and OUT_DATE/OUT_TIME each split one moment into two names, as do the
        /// RAWIN and RAWOUT pairs further down, so code that needs a full moment reads two fields.
        /// </summary>
        public static string IN_DATE = "IN_DATE";
        public static string IN_TIME = "IN_TIME";
        public static string OUT_DATE = "OUT_DATE";
        public static string OUT_TIME = "OUT_TIME";
        public static string LOGIN_REF = "LOGIN_REF";
        public static string REVENUES = "REVENUES";
        public static string REAL_TIPS = "REAL_TIPS";
        public static string CLAIM_TIPS = "CLAIM_TIPS";
        public static string ACCT_POST = "ACCT_POST";
        public static string HRLY_RATE = "HRLY_RATE";
        public static string OR_HRLY_RT = "OR_HRLY_RT";
        public static string REPRINTS = "REPRINTS";
        public static string DEL_ITEMS = "DEL_ITEMS";
        public static string JCLASS = "JCLASS";
        public static string MEALS = "MEALS";
        public static string MONEY_DROP = "MONEY_DROP";
        public static string EDIT_LOG = "EDIT_LOG";
        /// <summary>
        /// OT_HOURS, OT_RATE, OT_FIXRATE, OT_RATE2 and OT_HOURS2 are five separate names. The two
        /// with a 2 suffix sit at the end of the class, but field order changes no value.
        /// </summary>
        public static string OT_HOURS = "OT_HOURS";
        public static string OT_RATE = "OT_RATE";
        public static string IN_SESS = "IN_SESS";
        public static string OUT_SESS = "OUT_SESS";
        public static string BREAKHOURS = "BREAKHOURS";
        public static string CC_FEES = "CC_FEES";
        public static string OT_FIXRATE = "OT_FIXRATE";
        public static string PO_RECV = "PO_RECV";
        public static string PRETAXREV = "PRETAXREV";
        public static string CASH_SALES = "CASH_SALES";
        public static string CASH_TIPS = "CASH_TIPS";
        /// <summary>
        /// ODOM_IN, ODOM_OUT, DRIVE_DIST and DRIVE_RATE are only name strings, and no unit or
        /// conversion is attached to them here.
        /// </summary>
        public static string ODOM_IN = "ODOM_IN";
        public static string ODOM_OUT = "ODOM_OUT";
        public static string DRIVE_DIST = "DRIVE_DIST";
        public static string DRIVE_RATE = "DRIVE_RATE";
        public static string TIPS_PAID = "TIPS_PAID";
        public static string TIPS_RECV = "TIPS_RECV";
        public static string HASH_TOTAL = "HASH_TOTAL";
        public static string SQLSTATE = "SQLSTATE";
        public static string RAWINDATE = "RAWINDATE";
        public static string RAWINTIME = "RAWINTIME";
        public static string RAWOUTDATE = "RAWOUTDATE";
        public static string RAWOUTTIME = "RAWOUTTIME";
        public static string OT_RATE2 = "OT_RATE2";
        public static string OT_HOURS2 = "OT_HOURS2";
    }
}
