/*
 * Lists the DRAW field names as static strings equal to their member names.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the DRAW table.
    /// </summary>
    public static class DRAWFields
    {
        /// <summary>
        /// SESSION_NO and LOGIN_REF hold the same strings as the POUTFields members of those names,
        /// and LOGIN_REF also matches BREAKFields and LOGINFields, so one value names the matching
        /// field in each.
        /// </summary>
        public static string SESSION_NO = "SESSION_NO";
        public static string DRAW_NO = "DRAW_NO";
        public static string EMP_NO = "EMP_NO";
        public static string STN_NO = "STN_NO";
        public static string CD_LETTER = "CD_LETTER";
        /// <summary>
        /// Start and end moments are each split into a date name and a time name, so code that
        /// needs a full start or end moment uses both members of the pair.
        /// </summary>
        public static string START_DATE = "START_DATE";
        public static string START_TIME = "START_TIME";
        public static string END_DATE = "END_DATE";
        public static string END_TIME = "END_TIME";
        public static string START_CASH = "START_CASH";
        public static string END_BAL = "END_BAL";
        public static string CASH_POUTS = "CASH_POUTS";
        public static string CASH_PINS = "CASH_PINS";
        public static string END_SESS = "END_SESS";
        public static string TRAY_REF = "TRAY_REF";
        public static string CASH_DECL = "CASH_DECL";
        public static string NON_DECL = "NON_DECL";
        public static string LOGIN_REF = "LOGIN_REF";
        public static string SQLSTATE = "SQLSTATE";
    }
}
