namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the DELCODES table.
    /// </summary>
    public static class DELCODESFields
    {
        /// <summary>
        /// DEL_CODE has the same spelling as the sales-line column of that name.
        /// </summary>
        public static string DEL_CODE = "DEL_CODE";
        public static string DEL_DESC = "DEL_DESC";
        public static string DEL_CONSUM = "DEL_CONSUM";
    }
}
