namespace Alrizo.Brand.Plugins
{
	public static class RMConsts
	{
		/// <summary>
		/// Time fields are stored as text in this form; GetDateTimeFromDBF reads them back with it.
		/// </summary>
		public const string DBF_TIME_FORMAT = "HH:mm:ss";

		/// <summary>
		/// Id and name of the one menu BuildAndSendMenu sends.
		/// </summary>
		public const string SKYTAB_MENU_NAME = "SkyTabMenu";

		/// <summary>
		/// Item meta holding "True" or "False"; the SkyTab menu leaves out items marked "False".
		/// </summary>
		public const string AvailableForSkyTabOrdering = "AvailableForSkyTabOrdering";

		/// <summary>
		/// Sale item meta telling whether a voided item still used up stock (DELCODES DEL_CONSUM).
		/// </summary>
		public const string IS_INVENTORY_DEPLETED = "IsInventoryDepleted";

		/// <summary>
		/// Discounts that live in no table: two-for-one and price adjustment on a line.
		/// </summary>
		public const string TWO4ONE_ID = "TWO4ONE";
		public const string TWO4ONE_NAME = "Two for One";
		public const string PRICE_ADJUST_ID = "PRICE_ADJUST";
		public const string PRICE_ADJUST_NAME = "Price Adjust";

		/// <summary>
		/// PAY_TYPE values that are no tender: an unpaid bill, a voided bill and a guest (house)
		/// bill. Real tenders are the TIPOPAG numbers from 1 up, 1 being cash.
		/// </summary>
		public const int PAY_UNPAID = 0;
		public const int PAY_VOID = -1;
		public const int PAY_GUEST = -2;

		/// <summary>
		/// Advantage programs a revenue centre runs (REVCENT RC_CASHPRG); 0 is none.
		/// </summary>
		public const int ADV_PRG_DUAL_PRICING = 1;
		public const int ADV_PRG_CASH_DISCOUNT = 2;
		public const int ADV_PRG_SUPP_FEE = 3;

		/// <summary>
		/// Check.AdvantageType for each program.
		/// </summary>
		public const string ADVANTAGE_TYPE_EMPTY_STRING = "";
		public const string ADVANTAGE_TYPE_DUAL_PRICING = "DUAL_PRICING";
		public const string ADVANTAGE_TYPE_CASH_DISCOUNT = "CASH_DISCOUNT";
		public const string ADVANTAGE_TYPE_SUPPLEMENTAL_FEE = "SUPPLEMENTAL_FEE";
	}
}
