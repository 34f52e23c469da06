/*
 * Provides the CUSTPHON field names as static strings. CUST_ID has the same string as in
 * CUSTADDRFields, and SQLSTATE appears in most of the other classes here.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the CUSTPHON table.
    /// </summary>
    public static class CUSTPHONFields
    {
        public static string CUST_ID = "CUST_ID";
        public static string PHONE_ID = "PHONE_ID";
        public static string PHONE = "PHONE";
        public static string TYPE_ID = "TYPE_ID";
        public static string SQLSTATE = "SQLSTATE";
    }
}
