/*
 * Holds the five PAGESCHD field names as static strings. START_TIME and END_TIME match strings in
 * BREAKFields, DRAWFields and SYNCDETFields, but this class has no matching date names.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the PAGESCHD table.
    /// </summary>
    public static class PAGESCHDFields
    {
        public static string GRP_SCHED = "GRP_SCHED";
        public static string TASK_FREQ = "TASK_FREQ";
        public static string TASK_DATA = "TASK_DATA";
        public static string START_TIME = "START_TIME";
        public static string END_TIME = "END_TIME";
    }
}
