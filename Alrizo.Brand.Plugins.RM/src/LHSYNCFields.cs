/*
 * Names the LHSYNC fields as static strings. SYNC_ID has the same string as SYNCDETFields.SYNC_ID,
 * and the REQ, SYNC and END moments each use a date name and a time name.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the LHSYNC table.
    /// </summary>
    public static class LHSYNCFields
    {
        public static string SYNC_ID = "SYNC_ID";
        public static string SYNC_TYPE = "SYNC_TYPE";
        public static string REQ_DATE = "REQ_DATE";
        public static string REQ_TIME = "REQ_TIME";
        public static string SYNC_DATE = "SYNC_DATE";
        public static string SYNC_TIME = "SYNC_TIME";
        public static string END_DATE = "END_DATE";
        public static string END_TIME = "END_TIME";
        public static string SYNC_SRC = "SYNC_SRC";
        /// <summary>
        /// PARAMS, like every field name in these classes, is at most ten characters long.
        /// </summary>
        public static string PARAMS = "PARAMS";
        public static string SYNC_RES = "SYNC_RES";
        public static string SYNC_ACT = "SYNC_ACT";
        public static string SYNC_NOTE = "SYNC_NOTE";
        public static string SYNC_SUCC = "SYNC_SUCC";
    }
}
