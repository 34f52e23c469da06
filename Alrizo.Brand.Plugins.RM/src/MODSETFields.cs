namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the MODSET table.
    /// </summary>
    public static class MODSETFields
    {
        /// <summary>
        /// Unlike most of these tables, MODSET lists no SQLSTATE column.
        /// </summary>
        public static string MSET_ID = "MSET_ID";
        public static string MSET_NAME = "MSET_NAME";
    }
}
