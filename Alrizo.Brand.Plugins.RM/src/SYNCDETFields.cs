/*
 * Names the SYNCDET fields as static strings. SYNC_ID shares its string with LHSYNCFields.SYNC_ID,
 * ERR_MSG, DET_ERR and IS_ERROR are three distinct names, and unlike most classes here there is no
 * SQLSTATE.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the SYNCDET table.
    /// </summary>
    public static class SYNCDETFields
    {
        public static string SYNC_ID = "SYNC_ID";
        public static string SYNC_OBJ = "SYNC_OBJ";
        public static string START_DATE = "START_DATE";
        public static string START_TIME = "START_TIME";
        public static string END_DATE = "END_DATE";
        public static string END_TIME = "END_TIME";
        public static string ERR_MSG = "ERR_MSG";
        public static string DET_ERR = "DET_ERR";
        public static string IS_ERROR = "IS_ERROR";
    }
}
