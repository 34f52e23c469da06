/*
 * Holds the TAXTBL field names as static strings, each prefixed TAX_ except SQLSTATE. TAX_PCT and
 * TAX_THRESH are names only, with no value, type or range attached here.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the TAXTBL table.
    /// </summary>
    public static class TAXTBLFields
    {
        public static string TAX_DESC = "TAX_DESC";
        public static string TAX_THRESH = "TAX_THRESH";
        public static string TAX_PCT = "TAX_PCT";
        public static string TAX_VAT = "TAX_VAT";
        public static string TAX_ACCT = "TAX_ACCT";
        public static string TAX_ROUND = "TAX_ROUND";
        public static string TAX_TYPE = "TAX_TYPE";
        public static string SQLSTATE = "SQLSTATE";
    }
}
