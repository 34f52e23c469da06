/*
 * Names the BRKTYPE fields as static strings equal to their member names. BRK_TYPE and BRK_PAID
 * hold the same strings as in BREAKFields, though they are separate fields.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the BRKTYPE table.
    /// </summary>
    public static class BRKTYPEFields
    {
        public static string BRK_TYPE = "BRK_TYPE";
        public static string BRK_DESC = "BRK_DESC";
        public static string BRK_LEN = "BRK_LEN";
        public static string BRK_PAID = "BRK_PAID";
        public static string BRK_GRACE = "BRK_GRACE";
        public static string BRK_FORCED = "BRK_FORCED";
    }
}
