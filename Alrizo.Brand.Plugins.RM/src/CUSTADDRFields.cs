/*
 * Gives each CUSTADDR field name as a static string matching its member name, so code can use the
 * member instead of repeating the literal.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the CUSTADDR table.
    /// </summary>
    public static class CUSTADDRFields
    {
        /// <summary>
        /// CUST_ID holds the same string as CUSTPHONFields.CUST_ID, and REF_NO the same as
        /// TXFields.REF_NO. The fields are independent, so changing one value does not change the
        /// others.
        /// </summary>
        public static string CUST_ID = "CUST_ID";
        public static string ADDRESS_ID = "ADDRESS_ID";
        public static string ADDRESS = "ADDRESS";
        public static string CITY = "CITY";
        public static string STATE = "STATE";
        public static string ZIP = "ZIP";
        public static string MAP_CODE = "MAP_CODE";
        public static string STR_CODE = "STR_CODE";
        public static string PRIMARY = "PRIMARY";
        public static string DIRECTIONS = "DIRECTIONS";
        public static string DCHARG_NO = "DCHARG_NO";
        public static string REF_NO = "REF_NO";
        public static string SQLSTATE = "SQLSTATE";
    }
}
