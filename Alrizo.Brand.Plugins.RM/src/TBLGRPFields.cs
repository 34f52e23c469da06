/*
 * Lists the TBLGRP field names as static strings. All of them except SQLSTATE share the TCFG_
 * prefix instead of one taken from the class name.
 */
namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Fields for the TBLGRP table.
    /// </summary>
    public static class TBLGRPFields
    {
        public static string TCFG_NO = "TCFG_NO";
        public static string TCFG_DESC = "TCFG_DESC";
        public static string TCFG_MIN = "TCFG_MIN";
        public static string TCFG_MAX = "TCFG_MAX";
        public static string TCFG_BKGND = "TCFG_BKGND";
        public static string SQLSTATE = "SQLSTATE";
    }
}
