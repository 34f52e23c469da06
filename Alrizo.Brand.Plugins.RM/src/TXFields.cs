/*
 * Supplies the check-line field names as static strings equal to their member names. The class
 * holds no table name, so the caller chooses which of the tables named in the summary a member is
 * used with.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the lines of a check (TXnnnnnn, T11_nn or SDET table).
    /// </summary>
    public static class TXFields
    {
        public static string BILL_NO = "BILL_NO";
        public static string REF_NO = "REF_NO";
        public static string SEAT_NO = "SEAT_NO";
        /// <summary>
        /// QUANTY must stay spelled exactly as written, because the value, not the English word, is
        /// what callers pass.
        /// </summary>
        public static string QUANTY = "QUANTY";
        public static string PRICE_PAID = "PRICE_PAID";
        public static string RAW_PRICE = "RAW_PRICE";
        public static string COST = "COST";
        public static string POSTED = "POSTED";
        /// <summary>
        /// EMP_NO and DEL_CODE repeat strings used elsewhere: EMP_NO in BREAKFields, DRAWFields and
        /// LOGINFields, and DEL_CODE in DELCODESFields. REF_NO also appears in CUSTADDRFields.
        /// </summary>
        public static string EMP_NO = "EMP_NO";
        public static string DEL_CODE = "DEL_CODE";
        public static string SPEC_INST = "SPEC_INST";
        public static string PIZZAFLAG = "PIZZAFLAG";
        public static string PRC_ADJ = "PRC_ADJ";
        public static string TWO4ONE = "TWO4ONE";
        public static string DISC_NO = "DISC_NO";
        /// <summary>
        /// PRC_LVL and PRC_LVL0 are different strings, as are REF_NO and REF_NO2 and ADJ_NO and
        /// ADJ_NO2 further down. Using a name in place of its numbered twin would address a
        /// different field.
        /// </summary>
        public static string PRC_LVL = "PRC_LVL";
        public static string PRC_LVL0 = "PRC_LVL0";
        public static string SPLITQTY = "SPLITQTY";
        public static string SEND_TIME = "SEND_TIME";
        public static string PIZREC = "PIZREC";
        public static string HOLDITEM = "HOLDITEM";
        public static string PRTLIST = "PRTLIST";
        public static string MODLIST = "MODLIST";
        public static string ISCOUPON = "ISCOUPON";
        public static string KDSPOSTED = "KDSPOSTED";
        /// <summary>
        /// EV_DATE/EV_TIME and ORD_DATE/ORD_TIME split moments into a date name and a time name,
        /// while SEND_TIME has no matching date name in this class.
        /// </summary>
        public static string EV_DATE = "EV_DATE";
        public static string EV_TIME = "EV_TIME";
        public static string COURSE_NO = "COURSE_NO";
        public static string COMBO_NO = "COMBO_NO";
        public static string SIZE_NO = "SIZE_NO";
        public static string COMBOFLAG = "COMBOFLAG";
        public static string ORIG_SEAT = "ORIG_SEAT";
        public static string PRICEMULT = "PRICEMULT";
        public static string INVMULT = "INVMULT";
        public static string GD_NO = "GD_NO";
        public static string PARTSETTLE = "PARTSETTLE";
        public static string ADJ_NO = "ADJ_NO";
        public static string REFUNDFLAG = "REFUNDFLAG";
        public static string COU_REC = "COU_REC";
        public static string COUPITEM = "COUPITEM";
        public static string HASH_STAT = "HASH_STAT";
        public static string ORD_DATE = "ORD_DATE";
        public static string ORD_TIME = "ORD_TIME";
        public static string MODOF = "MODOF";
        public static string MODSCREEN = "MODSCREEN";
        public static string ALL_SEAT = "ALL_SEAT";
        public static string SWIPE_EMP = "SWIPE_EMP";
        public static string FREE_MOD = "FREE_MOD";
        public static string REF_NO2 = "REF_NO2";
        public static string ADJ_NO2 = "ADJ_NO2";
        public static string SQLSTATE = "SQLSTATE";
    }
}
