/*
 * Holds the BREAK field names as public static strings, each equal to its member name. The fields
 * are neither const nor readonly, so an assignment anywhere changes the name every caller reads,
 * and they cannot be used as switch case labels or attribute arguments.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the BREAK table.
    /// </summary>
    public static class BREAKFields
    {
        /// <summary>
        /// LOGIN_REF, EMP_NO and SQLSTATE hold the same strings as members of other classes here,
        /// but each is a separate field, so editing one leaves the others unchanged.
        /// </summary>
        public static string LOGIN_REF = "LOGIN_REF";
        public static string EMP_NO = "EMP_NO";
        public static string START_DATE = "START_DATE";
        public static string START_TIME = "START_TIME";
        public static string END_DATE = "END_DATE";
        public static string END_TIME = "END_TIME";
        public static string RAWINDATE = "RAWINDATE";
        public static string RAWINTIME = "RAWINTIME";
        public static string RAWOUTDATE = "RAWOUTDATE";
        public static string RAWOUTTIME = "RAWOUTTIME";
        public static string BRK_TYPE = "BRK_TYPE";
        public static string BRK_PAID = "BRK_PAID";
        public static string SQLSTATE = "SQLSTATE";
    }
}
