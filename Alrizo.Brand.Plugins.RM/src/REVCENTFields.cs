/*
 * Gives the REVCENT field names as static strings equal to their member names. Most start with
 * RC_, but REV_CENTER, ENAB_FLAGS and SQLSTATE do not.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the REVCENT table.
    /// </summary>
    public static class REVCENTFields
    {
        public static string RC_NAME = "RC_NAME";
        public static string RC_GRAT = "RC_GRAT";
        public static string RC_TAXTBL = "RC_TAXTBL";
        public static string RC_TAXABLE = "RC_TAXABLE";
        public static string RC_SNDSET = "RC_SNDSET";
        public static string RC_PRTSET = "RC_PRTSET";
        public static string RC_STMT = "RC_STMT";
        public static string RC_CONFIRM = "RC_CONFIRM";
        /// <summary>
        /// RC_ASKPHON, RC_ASKREF, RC_ASKEMP, RC_ASKCUST, RC_ASKACCT and RC_ASKLIC are six distinct
        /// strings. RC_ASKLIC sits apart from the others further down, but each value is
        /// independent of its position.
        /// </summary>
        public static string RC_ASKPHON = "RC_ASKPHON";
        public static string RC_ASKREF = "RC_ASKREF";
        public static string RC_ASKEMP = "RC_ASKEMP";
        public static string RC_ASKCUST = "RC_ASKCUST";
        public static string RC_ASKACCT = "RC_ASKACCT";
        public static string RC_ASSIGN = "RC_ASSIGN";
        /// <summary>
        /// RC_PRTGRAT, RC_PRTSIG, RC_PRTROOM, RC_PRTREF and RC_PRTTIP, like RC_PRTSET above, each
        /// hold their own exact spelling. That spelling is what callers pass, so changing it
        /// changes the field they name.
        /// </summary>
        public static string RC_PRTGRAT = "RC_PRTGRAT";
        public static string RC_PRTSIG = "RC_PRTSIG";
        public static string RC_PRTROOM = "RC_PRTROOM";
        public static string RC_PRTREF = "RC_PRTREF";
        public static string RC_DELIV = "RC_DELIV";
        public static string RC_NAVSET = "RC_NAVSET";
        public static string RC_PIZZA = "RC_PIZZA";
        public static string REV_CENTER = "REV_CENTER";
        public static string RC_AUTOCUS = "RC_AUTOCUS";
        public static string RC_PRTTIP = "RC_PRTTIP";
        public static string RC_REFSEND = "RC_REFSEND";
        public static string RC_FOODTT = "RC_FOODTT";
        public static string RC_ASKLIC = "RC_ASKLIC";
        public static string RC_PRCLVL = "RC_PRCLVL";
        public static string RC_PKG = "RC_PKG";
        /// <summary>
        /// ENAB_FLAGS has the same string as TIPOPAGFields.ENAB_FLAGS. The two are separate fields,
        /// so reassigning one does not affect the other.
        /// </summary>
        public static string ENAB_FLAGS = "ENAB_FLAGS";
        public static string RC_PREPTIM = "RC_PREPTIM";
        public static string RC_AUTOFIN = "RC_AUTOFIN";
        public static string RC_SNDEML = "RC_SNDEML";
        public static string RC_COMBCC = "RC_COMBCC";
        public static string RC_SCHRG = "RC_SCHRG";
        public static string RC_CASHCRD = "RC_CASHCRD";
        public static string RC_NONCC = "RC_NONCC";
        public static string RC_CASHPRG = "RC_CASHPRG";
        public static string RC_GRPTAX = "RC_GRPTAX";
        public static string RC_DSCTAX = "RC_DSCTAX";
        public static string SQLSTATE = "SQLSTATE";
    }
}
