namespace Alrizo.Brand.Plugins
{
	/// <summary>
	/// File names of the POS tables in the RMPath folder. They are appended to the folder name as
	/// they are, upper case with the .DBF extension.
	/// </summary>
	public static class RMTables
	{
		public static string BARTAB = "BARTAB.DBF";
		public static string BRKTYPE = "BRKTYPE.DBF";
		public static string CONFIG = "CONFIG.DBF";
		public static string COUPONS = "COUPONS.DBF";
		public static string CUSTADDR = "CUSTADDR.DBF";
		public static string CUSTOMER = "CUSTOMER.DBF";
		public static string CUSTPHON = "CUSTPHON.DBF";
		public static string DELCODES = "DELCODES.DBF";
		public static string DISCOUNT = "DISCOUNT.DBF";
		public static string EMPLOYEE = "EMPLOYEE.DBF";
		public static string JOBCLASS = "JOBCLASS.DBF";
		public static string LHSYNC = "LHSYNC.DBF";
		public static string MENU = "MENU.DBF";
		public static string MODDET = "MODDET.DBF";
		public static string MODSET = "MODSET.DBF";
		public static string PAGES = "PAGES.DBF";
		public static string PAGESCHD = "PAGESCHD.DBF";
		public static string PAGETYPE = "PAGETYPE.DBF";
		public static string PHONETYP = "PHONETYP.DBF";
		public static string PIZZADEF = "PIZZADEF.DBF";
		public static string REVCENT = "REVCENT.DBF";
		public static string SIDELIST = "SIDELIST.DBF";
		public static string SIDESEL = "SIDESEL.DBF";
		public static string SYNCDET = "SYNCDET.DBF";
		public static string TAXTBL = "TAXTBL.DBF";
		public static string TAXTBL2 = "TAXTBL2.DBF";
		public static string TIPOPAG = "TIPOPAG.DBF";
		public static string WEBMENU = "WEBMENU.DBF";
	}

	/// <summary>
	/// Index files the plug-in builds beside the tables.
	/// </summary>
	public static class NTXIndexes
	{
		/// <summary>
		/// SYNCDET ordered by SYNC_ID.
		/// </summary>
		public static string SYNCDET = "SYNCDET.NTX";
	}

	/// <summary>
	/// Names of the memory variables in syscnfg.scr. Memory variable names hold at most ten
	/// characters, hence SYS_VERSIO.
	/// </summary>
	public static class SYSVARS
	{
		public static string SYS_SERIAL = "SYS_SERIAL";
		public static string SYS_VERSIO = "SYS_VERSIO";
	}

	/// <summary>
	/// SLS SALE_TYPE values: 1 is a table, 2 a bar tab, 4 a delivery.
	/// </summary>
	public enum ESaleType
	{
		DINE_IN = 1,
		BAR_TAB = 2,
		DELIVERY = 4
	}
}
