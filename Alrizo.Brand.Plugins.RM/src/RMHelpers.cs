using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Apollo;
using Alrizo.Objects;
using Newtonsoft.Json.Linq;

namespace Alrizo.Brand.Plugins
{
	/// <summary>
	/// Shared helpers of the plug-in. dbName is the RMPath folder (ending in '\') that logging and
	/// the tables opened here use; the plug-in sets it before every log line.
	/// </summary>
	public static class RMHelpers
	{
		public static string dbName = "";

		// The plug-in's own log, kept in the POS folder next to the tables.
		private const string LOG_FILE = "RMPlugin.log";

		private static readonly object logLock = new object();

		// Base-36 digits of the check codes.
		private const string CheckCodeDigits = "0123456789abcdefghijklmnopqrstuvwxyz";

		// Menu pages 121 to 240 (30 items each) hold the modifiers.
		private const int FirstModifierRefNo = 120 * 30 + 1;
		private const int LastModifierRefNo = 240 * 30;

		/// <summary>
		/// Appends the line to the log in dbName; a line that cannot be written is dropped, so
		/// logging never breaks the work it reports on.
		/// </summary>
		public static void RMLog(string s)
		{
			lock (logLock)
			{
				try
				{
					File.AppendAllText(dbName + LOG_FILE, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, s, Environment.NewLine));
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Closes the table, logs it and sets the reference to null; a null reference is left as it is.
		/// </summary>
		public static void FreeAndNull(ref ApolloTable aTable)
		{
			if (aTable != null)
			{
				RMLog("Freeing table " + aTable.TableName + ". Object Hash = " + aTable.GetHashCode());
				FreeAndNullNoLog(ref aTable);
			}
		}

		public static void FreeAndNullNoLog(ref ApolloTable aTable)
		{
			if (aTable != null)
			{
				try
				{
					aTable.Close();
				}
				finally
				{
					aTable = null;
				}
			}
		}

		public static int AlrizoPrice(double value)
		{
			return value.ToAlrizoPrice();
		}

		public static DateTime GetDateTimeFromDBF(ApolloTable aTable, string DateField, string TimeField)
		{
			return Helpers.GetDateTimeFromDBF(aTable, DateField, TimeField);
		}

		/// <summary>
		/// Whole seconds from start to end; 0 when end is not after start (an end not yet recorded
		/// is DateTime.MinValue).
		/// </summary>
		public static int GetDurationInSeconds(DateTime start, DateTime end)
		{
			if (end <= start)
				return 0;
			return (int)(end - start).TotalSeconds;
		}

		/// <summary>
		/// The number in the given base with lower-case digits: 100 in base 36 is "2s".
		/// </summary>
		public static string DecimalToArbitrarySystem(long decimalNumber, int radix)
		{
			string res = "";
			do
			{
				res = CheckCodeDigits[(int)(decimalNumber % radix)] + res;
				decimalNumber = decimalNumber / radix;
			}
			while (decimalNumber > 0);
			return res;
		}

		/// <summary>
		/// The bill number of a check code made by DecimalToArbitrarySystem(billNo, 36); letters in
		/// either case.
		/// </summary>
		public static int CheckCodeToBillNo(string checkCode)
		{
			string code = (checkCode ?? "").Trim().ToLowerInvariant();
			if (code.Length == 0)
				throw new FormatException("Empty check code");
			int billNo = 0;
			foreach (char c in code)
			{
				int digit = CheckCodeDigits.IndexOf(c);
				if (digit < 0)
					throw new FormatException("Invalid check code " + checkCode);
				billNo = checked(billNo * 36 + digit);
			}
			return billNo;
		}

		/// <summary>
		/// The appSetting's value into value when the setting exists; value is left as it is otherwise.
		/// </summary>
		public static void GetConfigurationSetting(string key, ref string value)
		{
			string setting = ConfigurationManager.AppSettings[key];
			if (setting != null)
				value = setting;
		}

		private static bool GetBoolSetting(string key)
		{
			bool res = false;
			string setting = ConfigurationManager.AppSettings[key];
			if (!string.IsNullOrEmpty(setting))
			{
				try
				{
					res = Convert.ToBoolean(setting);
				}
				catch (Exception)
				{
					res = false;
				}
			}
			return res;
		}

		/// <summary>
		/// appSetting UseEmployeePOSName: log employees in under EMP_NAME2 rather than EMP_NAME.
		/// </summary>
		public static bool UseEmployeePOSName()
		{
			return GetBoolSetting("UseEmployeePOSName");
		}

		/// <summary>
		/// appSetting HideOrdersOpenedInPOS: leave out checks whose totals the POS could not update.
		/// </summary>
		public static bool HideOrdersOpenedInPOS()
		{
			return GetBoolSetting("HideOrdersOpenedInPOS");
		}

		/// <summary>
		/// appSetting AutoGratuitiesConsideredAsWages: auto gratuities are paid as wages and so are
		/// not cash tips.
		/// </summary>
		public static bool IsAutoGratuitiesConsideredAsWages()
		{
			return GetBoolSetting("AutoGratuitiesConsideredAsWages");
		}

		/// <summary>
		/// The suffix provider settings carry for an order's fulfilment type, e.g. the
		/// "{AppKey}TaxTable" + "Delivery" setting; "" for an unknown type.
		/// </summary>
		public static string OrderFulfillmentTypeSuffixAsString(OrderFulfillmentType fulfillmentType)
		{
			switch (fulfillmentType)
			{
				case OrderFulfillmentType.Delivery:
					return "Delivery";
				case OrderFulfillmentType.Pickup:
					return "Pickup";
				case OrderFulfillmentType.DineIn:
					return "DineIn";
				default:
					return "";
			}
		}

		/// <summary>
		/// The text escaped for an XML element; null gives "". With cdata the text is wrapped in a
		/// CDATA section instead.
		/// </summary>
		public static string XmlString(string value, bool cdata)
		{
			if (value == null)
				return "";
			if (cdata)
				return "<![CDATA[" + value.Replace("]]>", "]]]]><![CDATA[>") + "]]>";
			return System.Security.SecurityElement.Escape(value);
		}

		/// <summary>
		/// LHSYNC SYNC_ACT as a SyncAct; a number with no member gives INVALID.
		/// </summary>
		public static SyncAct IntToSyncAction(int action)
		{
			if (action >= (int)SyncAct.UpsertAndDelete && action <= (int)SyncAct.RangeDelete)
				return (SyncAct)action;
			return SyncAct.INVALID;
		}

		/// <summary>
		/// LHSYNC SYNC_TYPE as a SYNC_TYPE; a number with no member gives stUnknown.
		/// </summary>
		public static SYNC_TYPE IntToSyncType(int syncType)
		{
			if (Enum.IsDefined(typeof(SYNC_TYPE), syncType))
				return (SYNC_TYPE)syncType;
			return SYNC_TYPE.stUnknown;
		}

		public static bool IsRefNoModifier(long refNo)
		{
			return refNo >= FirstModifierRefNo && refNo <= LastModifierRefNo;
		}

		/// <summary>
		/// Menu pages hold 30 items: items 1-30 are on page 1, 31-60 on page 2.
		/// </summary>
		public static int GetItemPageNumByRefNo(int refNo)
		{
			return (refNo - 1) / 30 + 1;
		}

		public static string GetOrderTypeString(int saleType)
		{
			switch (saleType)
			{
				case (int)ESaleType.DINE_IN:
					return "Dine In";
				case (int)ESaleType.BAR_TAB:
					return "Bar Tab";
				case (int)ESaleType.DELIVERY:
					return "Delivery";
				default:
					return "Take Out";
			}
		}

		/// <summary>
		/// A bill settled as void (SLS PAY_TYPE).
		/// </summary>
		public static bool isVoid(ApolloTable tblSLS)
		{
			return tblSLS.GetInteger(SLSFields.PAY_TYPE) == RMConsts.PAY_VOID;
		}

		/// <summary>
		/// A bill the POS itself voided and hid (SLS HIDDEN).
		/// </summary>
		public static bool isSystemVoid(ApolloTable tblSLS)
		{
			return tblSLS.GetBoolean(SLSFields.HIDDEN);
		}

		/// <summary>
		/// A bill with nothing on it: no total and nothing received.
		/// </summary>
		public static bool NullTrans(ApolloTable tblSLS)
		{
			return tblSLS.GetDouble(SLSFields.TOTAL) == 0 && tblSLS.GetDouble(SLSFields.RECEIVED) == 0;
		}

		/// <summary>
		/// Whether a check is held open at a station: a table (sale type 1) by its STAT TABLE_LOCK,
		/// a bar tab (sale type 2) by the station in BARTAB BTAB_STN; transId is the record of either.
		/// </summary>
		public static bool IsLocked(int saleType, int transId, ApolloTable tblStat, ApolloTable tblBarTab)
		{
			if (saleType == (int)ESaleType.DINE_IN && tblStat != null && transId > 0)
			{
				tblStat.Go(transId);
				return tblStat.GetBoolean(STATFields.TABLE_LOCK);
			}
			if (saleType == (int)ESaleType.BAR_TAB && tblBarTab != null && transId > 0)
			{
				tblBarTab.Go(transId);
				return tblBarTab.GetInteger(BARTABFields.BTAB_STN) > 0;
			}
			return false;
		}

		/// <summary>
		/// REVCENT RC_CASHPRG (the advantage program, RMConsts.ADV_PRG_*) of a revenue centre; 0 for
		/// an unknown centre.
		/// </summary>
		public static int GetRevCenterAdvantageProgram(ApolloTable tblRevenueCenters, int revCenter)
		{
			if (tblRevenueCenters == null)
				return 0;
			tblRevenueCenters.Locate(string.Format("{0}=={1}", REVCENTFields.REV_CENTER, revCenter), 0, false);
			if (tblRevenueCenters.GetInteger(REVCENTFields.REV_CENTER) != revCenter)
				return 0;
			return (int)tblRevenueCenters.GetInteger(REVCENTFields.RC_CASHPRG);
		}

		/// <summary>
		/// Tender type of a TIPOPAG tender: 1 is cash, VMC_FLAG or DEBIT_FLAG a card, GC_FLAG a gift
		/// card, anything else Other. The table is moved to the tender when it is not on it.
		/// </summary>
		public static SalePaymentTenderType GetSalePaymentTenderType(ApolloTable tblTipopag, int tpagoNo)
		{
			if (tpagoNo == 1)
				return SalePaymentTenderType.Cash;
			if (tblTipopag.GetInteger(TIPOPAGFields.TPAGO_NO) != tpagoNo)
				tblTipopag.Locate(string.Format("{0}=={1}", TIPOPAGFields.TPAGO_NO, tpagoNo), 0, false);
			if (tblTipopag.GetInteger(TIPOPAGFields.TPAGO_NO) == tpagoNo)
			{
				if (tblTipopag.GetBoolean(TIPOPAGFields.VMC_FLAG) || tblTipopag.GetBoolean(TIPOPAGFields.DEBIT_FLAG))
					return SalePaymentTenderType.Credit;
				if (tblTipopag.GetBoolean(TIPOPAGFields.GC_FLAG))
					return SalePaymentTenderType.Gift;
			}
			return SalePaymentTenderType.Other;
		}

		/// <summary>
		/// The payment on the current row of a payment table (PMTmmyy or PXnnnnnn): amounts in
		/// cents, cash for PAY_TYPE 1, a card when the row has card data, Other otherwise.
		/// </summary>
		public static CheckPayment GetAlrizoPaymentDetails(ApolloTable tblPayments)
		{
			CheckPayment payment = new CheckPayment();
			payment.Amount = AlrizoPrice(tblPayments.GetDouble(PMTFields.BASE_AMT));
			payment.Tip = AlrizoPrice(tblPayments.GetDouble(PMTFields.TIP_AMT));
			payment.CheckId = tblPayments.GetTrimString(PMTFields.BILL_NO);
			payment.AuthCode = tblPayments.GetTrimString(PMTFields.CRED_AUTH);
			payment.CardExpDate = tblPayments.GetTrimString(PMTFields.CRED_EXP);
			payment.CardHolderName = tblPayments.GetTrimString(PMTFields.CRED_NAME);
			payment.CardLast4 = tblPayments.GetTrimString(PMTFields.LAST4);
			payment.InvoiceNumber = tblPayments.GetTrimString(PMTFields.EMVINV_NO);
			payment.Token = tblPayments.GetTrimString(PMTFields.CRED_TOKEN);

			if (tblPayments.GetInteger(PMTFields.PAY_TYPE) == 1)
				payment.PaymentType = CheckPaymentType.Cash;
			else if (payment.CardLast4 != "" || tblPayments.GetTrimString(PMTFields.CRED_CARD) != "")
				payment.PaymentType = CheckPaymentType.Credit;
			else
				payment.PaymentType = CheckPaymentType.Other;
			return payment;
		}

		/// <summary>
		/// canAccessAllChecks and canReorder from EMPLOYEE ST_ALL and ST_REORD; both false for an
		/// unknown employee.
		/// </summary>
		public static List<Permission> GetEmployeePermissions(int empNo)
		{
			bool all = false, reorder = false;
			ApolloTable tblEmp = Helpers.CreateTable(dbName, RMTables.EMPLOYEE);
			try
			{
				tblEmp.Locate(string.Format("{0}=={1}", EMPLOYEEFields.EMP_NO, empNo), 0, false);
				if (tblEmp.GetInteger(EMPLOYEEFields.EMP_NO) == empNo)
				{
					all = tblEmp.GetBoolean(EMPLOYEEFields.ST_ALL);
					reorder = tblEmp.GetBoolean(EMPLOYEEFields.ST_REORD);
				}
			}
			finally
			{
				FreeAndNull(ref tblEmp);
			}
			return new List<Permission>()
			{
				new Permission(PermissionTypes.CAN_ACCESS_ALL_CHECKS, all),
				new Permission(PermissionTypes.CAN_REORDER, reorder)
			};
		}

		/// <summary>
		/// The SLS record numbers the POS could not update, from its UpdateTotalByRecNo answer: a
		/// JSON object whose FailedRecNos array lists them. An empty answer lists none.
		/// </summary>
		public static List<int> GetListOfFailedToUpdateRecNos(string response)
		{
			List<int> recNos = new List<int>();
			if (!string.IsNullOrWhiteSpace(response))
			{
				JToken failed = JObject.Parse(response)["FailedRecNos"];
				if (failed != null)
				{
					foreach (JToken recNo in failed)
						recNos.Add((int)recNo);
				}
			}
			return recNos;
		}
	}
}
