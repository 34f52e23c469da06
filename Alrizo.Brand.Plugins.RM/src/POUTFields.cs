/*
 * Names the POUT fields as static strings. All of them except SESSION_NO, LOGIN_REF and SQLSTATE
 * carry the PO_ prefix.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the POUT table.
    /// </summary>
    public static class POUTFields
    {
        /// <summary>
        /// SESSION_NO and LOGIN_REF equal the DRAWFields strings of the same names, while PO_DRAW
        /// is a different string from DRAWFields.DRAW_NO.
        /// </summary>
        public static string SESSION_NO = "SESSION_NO";
        public static string PO_DRAW = "PO_DRAW";
        public static string PO_TYPE = "PO_TYPE";
        public static string PO_AMOUNT = "PO_AMOUNT";
        public static string PO_EMP = "PO_EMP";
        public static string PO_DATE = "PO_DATE";
        public static string PO_TIME = "PO_TIME";
        public static string PO_COMMENT = "PO_COMMENT";
        public static string PO_DESTEMP = "PO_DESTEMP";
        public static string PO_ACCPOST = "PO_ACCPOST";
        public static string LOGIN_REF = "LOGIN_REF";
        public static string SQLSTATE = "SQLSTATE";
    }
}
