/*
 * Holds the JOBCLASS field names as static strings. Most begin with JOB_, but TIPSHRPCT,
 * TIPSHRCOMP, SQLSTATE, ST_ALL and ST_REORD do not, so a search by that prefix would miss them.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the JOBCLASS table.
    /// </summary>
    public static class JOBCLASSFields
    {
        public static string JOB_NO = "JOB_NO";
        public static string JOB_DESC = "JOB_DESC";
        public static string JOB_SCHED = "JOB_SCHED";
        public static string JOB_TIPS = "JOB_TIPS";
        public static string JOB_NAVSET = "JOB_NAVSET";
        public static string TIPSHRPCT = "TIPSHRPCT";
        public static string TIPSHRCOMP = "TIPSHRCOMP";
        public static string JOB_SECLVL = "JOB_SECLVL";
        public static string JOB_ACCT = "JOB_ACCT";
        public static string JOB_GROUP = "JOB_GROUP";
        public static string JOB_DRIVER = "JOB_DRIVER";
        public static string JOB_REVRPT = "JOB_REVRPT";
        public static string JOB_CREATE = "JOB_CREATE";
        public static string JOB_XFER = "JOB_XFER";
        public static string JOB_INITCT = "JOB_INITCT";
        public static string JOB_TPAID = "JOB_TPAID";
        public static string JOB_TRECV = "JOB_TRECV";
        /// <summary>
        /// JOB_CODE, JOB_RHCODE, JOB_OHCODE and JOB_RTCODE are four distinct strings. Each must
        /// stay spelled exactly as written, because the value is what callers pass, not the member
        /// name.
        /// </summary>
        public static string JOB_CODE = "JOB_CODE";
        public static string JOB_DEPT = "JOB_DEPT";
        public static string JOB_RHCODE = "JOB_RHCODE";
        public static string JOB_OHCODE = "JOB_OHCODE";
        public static string JOB_TIPPED = "JOB_TIPPED";
        public static string JOB_RTCODE = "JOB_RTCODE";
        public static string SQLSTATE = "SQLSTATE";
        /// <summary>
        /// ST_ALL and ST_REORD come after SQLSTATE instead of among the JOB_ names. Each field is
        /// set from its own literal, so its position in the class has no effect on its value.
        /// </summary>
        public static string ST_ALL = "ST_ALL";
        public static string ST_REORD = "ST_REORD";

    }
}
