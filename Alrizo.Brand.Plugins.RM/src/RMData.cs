using System.Collections.Generic;
using Apollo;
using Alrizo.Objects;

namespace Alrizo.Brand.Plugins
{
	/// <summary>
	/// The tables open for one run over a session range (see RMDataGuide.Navigate and
	/// RMPlugin.POSQuerySale). The tables are fields so that RMHelpers.FreeAndNull can take them by
	/// ref; whoever opens them frees them.
	/// </summary>
	public class RMData
	{
		public ApolloTable tblSLS;
		public ApolloTable tblSDET;
		public ApolloTable tblIDel;
		public ApolloTable tblPayments;
		public ApolloTable tblPOUT;
		public ApolloTable tblTaxes;
		public ApolloTable tblDSC;
		public ApolloTable tblLogin;
		public ApolloTable tblDRAW;
		public ApolloTable tblCustomer;
		public ApolloTable tblDiscount;
		public ApolloTable tblCoupon;
		public ApolloTable tblTipopag;
		public ApolloTable tblPages;
		public ApolloTable tblDelCodes;
		public TPaySUBCASHDUE paySUBCASHDUE;

		/// <summary>
		/// DEL_DESC and DEL_CONSUM of a delete code; an unknown code gives "" and false.
		/// </summary>
		public void GetDelCodeDetails(int delCode, out string delReason, out bool inventoryDepleted)
		{
			delReason = "";
			inventoryDepleted = false;
			if (tblDelCodes == null)
				return;
			tblDelCodes.Locate(string.Format("{0}=={1}", DELCODESFields.DEL_CODE, delCode), 0, false);
			if (tblDelCodes.GetInteger(DELCODESFields.DEL_CODE) == delCode)
			{
				delReason = tblDelCodes.GetTrimString(DELCODESFields.DEL_DESC);
				inventoryDepleted = tblDelCodes.GetBoolean(DELCODESFields.DEL_CONSUM);
			}
		}

		/// <summary>
		/// PAGE_TYPE (the revenue class) of a menu page; pages are numbered by record.
		/// </summary>
		public string GetPageType(int pageNum)
		{
			tblPages.Go(pageNum);
			return tblPages.GetTrimString(PAGESFields.PAGE_TYPE);
		}

		public SalePaymentTenderType GetTenderType(int payType)
		{
			return RMHelpers.GetSalePaymentTenderType(tblTipopag, payType);
		}
	}

	/// <summary>
	/// TIPOPAG SUBCASHDUE by tender: whether the tips of that tender are paid out of the drawer.
	/// Read from TIPOPAG in the RMHelpers.dbName folder on first use.
	/// </summary>
	public class TPaySUBCASHDUE
	{
		private Dictionary<int, bool> subCashDue;

		public bool Get_Sys_RevTip(int payType)
		{
			if (subCashDue == null)
			{
				subCashDue = new Dictionary<int, bool>();
				ApolloTable tblTipopag = Helpers.CreateTable(RMHelpers.dbName, RMTables.TIPOPAG);
				try
				{
					if (tblTipopag != null)
					{
						tblTipopag.GoTop();
						while (!tblTipopag.EOF())
						{
							subCashDue[(int)tblTipopag.GetInteger(TIPOPAGFields.TPAGO_NO)] = tblTipopag.GetBoolean(TIPOPAGFields.SUBCASHDUE);
							tblTipopag.Skip(1);
						}
					}
				}
				finally
				{
					RMHelpers.FreeAndNull(ref tblTipopag);
				}
			}
			bool res;
			subCashDue.TryGetValue(payType, out res);
			return res;
		}
	}
}
