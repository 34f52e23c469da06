/*
 * Gives the TIPOPAG field names as static strings equal to their member names. Some share the
 * TPAGO_ prefix, many end in FLAG, and the rest have no common prefix.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the TIPOPAG table (the tenders).
    /// </summary>
    public static class TIPOPAGFields
    {
        /// <summary>
        /// TPAGO_NO through TPAGO_AUTH lead the class, while TPAGO_IP and TPAGO_PORT sit further
        /// down. A field's position affects no value.
        /// </summary>
        public static string TPAGO_NO = "TPAGO_NO";
        public static string TPAGO_NAME = "TPAGO_NAME";
        public static string TPAGO_ACCO = "TPAGO_ACCO";
        public static string TPAGO_ENAB = "TPAGO_ENAB";
        public static string TPAGO_AUTH = "TPAGO_AUTH";
        public static string EMEAL_FLAG = "EMEAL_FLAG";
        public static string HOTEL_FLAG = "HOTEL_FLAG";
        public static string EXCESSTYPE = "EXCESSTYPE";
        /// <summary>
        /// CHANGEFLAG has no underscore while most flag names here do, and it must be used exactly
        /// as written.
        /// </summary>
        public static string CHANGEFLAG = "CHANGEFLAG";
        public static string BMP_FILE = "BMP_FILE";
        public static string SEC_LEVEL = "SEC_LEVEL";
        public static string OPEN_DRAW = "OPEN_DRAW";
        public static string DISC_RATE = "DISC_RATE";
        public static string FORCE_PRT = "FORCE_PRT";
        public static string DEBITEK = "DEBITEK";
        /// <summary>
        /// GC_FLAG, VMC_FLAG, DEBIT_FLAG, AMT_FLAG, CP_FLAG, PAT_FLAG, SHCOD_FLAG, EMV_FLAG and
        /// BATCH_FLAG are separate strings, and a typo in any of them names a different field.
        /// </summary>
        public static string GC_FLAG = "GC_FLAG";
        public static string VMC_FLAG = "VMC_FLAG";
        public static string PMS_ROOM = "PMS_ROOM";
        public static string DEBIT_FLAG = "DEBIT_FLAG";
        /// <summary>
        /// ENAB_FLAGS matches REVCENTFields.ENAB_FLAGS by value only, so each can change without
        /// the other.
        /// </summary>
        public static string ENAB_FLAGS = "ENAB_FLAGS";
        public static string AMT_FLAG = "AMT_FLAG";
        public static string CP_FLAG = "CP_FLAG";
        public static string TPAGO_IP = "TPAGO_IP";
        public static string TPAGO_PORT = "TPAGO_PORT";
        public static string SUBCASHDUE = "SUBCASHDUE";
        public static string EXCH_RATE = "EXCH_RATE";
        public static string CURR_SYM = "CURR_SYM";
        public static string NUM_DEC = "NUM_DEC";
        public static string SQLSTATE = "SQLSTATE";
        public static string SEC_NEG = "SEC_NEG";
        public static string FOR_CURR = "FOR_CURR";
        public static string PAT_FLAG = "PAT_FLAG";
        public static string PAT_CARDID = "PAT_CARDID";
        /// <summary>
        /// RND_TYPE, RND_RULE and RND_INCR are three independent names, as are EXCH_RATE, CURR_SYM,
        /// NUM_DEC and FOR_CURR. Nothing here links them beyond their strings.
        /// </summary>
        public static string RND_TYPE = "RND_TYPE";
        public static string RND_RULE = "RND_RULE";
        public static string RND_INCR = "RND_INCR";
        public static string SHCOD_FLAG = "SHCOD_FLAG";
        public static string EMV_FLAG = "EMV_FLAG";
        public static string EMV_CARDID = "EMV_CARDID";
        public static string RCPT_NUM = "RCPT_NUM";
        public static string BATCH_FLAG = "BATCH_FLAG";
    }
}
