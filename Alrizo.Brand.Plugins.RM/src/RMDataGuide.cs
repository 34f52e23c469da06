/*
 * Walks the sessions in a range and hands each set of monthly data tables to subscribers. Navigate
 * loads the session list through RepData, opens the lookup tables once, then reopens the yearly
 * and monthly tables whenever the record's suffix changes. The yearly tables are LOGIN and DRAW;
 * the monthly ones include SLS, SDET, POUT, PMT and TAX. After each monthly reopen it raises
 * OnNewDataSet with the one shared RMData. Every table is freed in a finally block when the walk
 * ends.
 */
using System;
using System.Linq;
using Apollo;

namespace Alrizo.Brand.Plugins
{
	// Event argument for event returned when a table reaches the specified record in the specified range.
	public class TableRecordReachedEventArgs : EventArgs
	{
		public ApolloTable Table;
		public TableRecordReachedEventArgs(ApolloTable aTable)
		{
			Table = aTable;
		}
	}



	/// <summary>
	/// The same RMData instance is passed on every raise, and its tables are later replaced or
	/// freed, so a handler should read them during the call.
	/// </summary>
	public class NewDataSetEventArgs : EventArgs
	{
		public RMData rmData;
		public NewDataSetEventArgs(RMData _rmData)
		{
			rmData = _rmData;
		}
	}

	// This class Helps get the data needed for common backup/rep queries
	public class RMDataGuide
	{

		// Directory for the data files
		public string DataPath { get; set; }

		/// <summary>
		/// Raised once per change of month suffix between consecutive session records.
		/// </summary>
		public event EventHandler<NewDataSetEventArgs> OnNewDataSet;

		// Raises OnNewDataSet with the tables currently opened for the session range.
		private void DoOnNewDataSet(RMData rmData)
		{
			// With no subscribers, the reopened tables are still opened and freed but nobody reads
			// them.
			if (OnNewDataSet != null)
			{
				OnNewDataSet(this, new NewDataSetEventArgs(rmData));
			}
		}

		/// <summary>
		/// startSess and endSess are inclusive session numbers; a range with no matching sessions
		/// opens and frees only the lookup tables and raises no event.
		/// </summary>
		public void Navigate(int startSess, int endSess)
		{
			RepData repData = new RepData(DataPath);
			// RefreshData sorts records by session number, so the walk below goes in session
			// order.
			repData.RefreshData();
			string YearSufx = "";
			string MonthSufx = "";
			RMData rmData = new RMData();
			try
			{
				rmData.paySUBCASHDUE = new TPaySUBCASHDUE();
				// These lookup tables are opened once and left unfiltered for the whole call.
				rmData.tblCustomer = Helpers.CreateTable(DataPath, RMTables.CUSTOMER);
				rmData.tblDiscount = Helpers.CreateTable(DataPath, RMTables.DISCOUNT);
				rmData.tblCoupon = Helpers.CreateTable(DataPath, RMTables.COUPONS);
				rmData.tblTipopag = Helpers.CreateTable(DataPath, RMTables.TIPOPAG);
				rmData.tblPages = Helpers.CreateTable(DataPath, RMTables.PAGES);
				rmData.tblDelCodes = Helpers.CreateTable(DataPath, RMTables.DELCODES);

				// Get the best year and month suffix for the sales request

				foreach (RepRecord repRec in repData.Records.Where(r => r.SessionNo >= startSess && r.SessionNo <= endSess))
				{
					// Change YYSufx? then Reopen LOGIN & DRAW
					if (YearSufx != repRec.YearSufx)
					{
						// Both suffixes start empty, so the first record with a non-empty suffix
						// opens these tables.
						YearSufx = repRec.YearSufx;

						// Freed before recreating so the previous year's table is released.
						if (rmData.tblLogin != null) { RMHelpers.FreeAndNull(ref rmData.tblLogin); }
						rmData.tblLogin = Helpers.CreateTable(DataPath, "LOGIN" + repRec.YearSufx + ".DBF");          //operator table
						// The query filters by the whole requested range, not the record's
						// session; e.g. 10 and 12 give (IN_SESS>=10).AND.(IN_SESS<=12).
						rmData.tblLogin.Query(String.Format("(IN_SESS>={0}).AND.(IN_SESS<={1})", startSess, endSess));

						if (rmData.tblDRAW != null) { RMHelpers.FreeAndNull(ref rmData.tblDRAW); }
						rmData.tblDRAW = Helpers.CreateTable(DataPath, "DRAW" + repRec.YearSufx + ".DBF");              //draw table

						rmData.tblDRAW.Query(String.Format("(SESSION_NO>={0}).AND.(SESSION_NO<={1})", startSess, endSess));
					}

					// Change MMSufx? then Reopen SLS, idel, pout
					if (MonthSufx != repRec.MonthSufx)
					{
						MonthSufx = repRec.MonthSufx;
						if (rmData.tblSLS != null) { RMHelpers.FreeAndNull(ref rmData.tblSLS); } // Free first - before recreating (in case it existed)
						rmData.tblSLS = Helpers.CreateTable(DataPath, "SLS" + repRec.MonthSufx + ".DBF");  //sales table
						rmData.tblSLS.Query(String.Format("(SESSION_NO>={0}).AND.(SESSION_NO<={1})", startSess, endSess));
						// Positions SLS on its first matching record before handlers read it.
						rmData.tblSLS.GoTop();

						if (rmData.tblIDel != null) { RMHelpers.FreeAndNull(ref rmData.tblIDel); }
						// IDEL, SDET, PMT, TAX and DSC get no session query, so handlers see all
						// of their rows.
						rmData.tblIDel = Helpers.CreateTable(DataPath, "IDEL" + repRec.MonthSufx + ".DBF");            //deleted items table

						if (rmData.tblSDET != null) { RMHelpers.FreeAndNull(ref rmData.tblSDET); }
						rmData.tblSDET = Helpers.CreateTable(DataPath, "SDET" + repRec.MonthSufx + ".DBF");            //sales detaillines table
						
						if (rmData.tblPOUT != null) { RMHelpers.FreeAndNull(ref rmData.tblPOUT); }
						rmData.tblPOUT = Helpers.CreateTable(DataPath, "POUT" + repRec.MonthSufx + ".DBF");            //payout table
						rmData.tblPOUT.Query(String.Format("(SESSION_NO>={0}).AND.(SESSION_NO<={1})", startSess, endSess));

						if (rmData.tblPayments != null) { RMHelpers.FreeAndNull(ref rmData.tblPayments); }
						rmData.tblPayments = Helpers.CreateTable(DataPath, "PMT" + repRec.MonthSufx + ".DBF");         //payment table

						if (rmData.tblTaxes != null) { RMHelpers.FreeAndNull(ref rmData.tblTaxes); }
						rmData.tblTaxes = Helpers.CreateTable(DataPath, "TAX" + repRec.MonthSufx + ".DBF");           //tax table

						if (rmData.tblDSC != null) { RMHelpers.FreeAndNull(ref rmData.tblDSC); }
						rmData.tblDSC = Helpers.CreateTable(DataPath, "DSC" + repRec.MonthSufx + ".DBF");              //discount table

						// Raised only here, after the year block above has already set LOGIN and
						// DRAW for this record.
						DoOnNewDataSet(rmData);
					}

				}
			}
			finally
			{
				// Frees every table, the lookup ones included, so tables a handler kept are no
				// longer usable after Navigate returns.
				if (rmData.tblCoupon != null) { RMHelpers.FreeAndNull(ref rmData.tblCoupon); }
				if (rmData.tblCustomer != null) { RMHelpers.FreeAndNull(ref rmData.tblCustomer); }
				if (rmData.tblDRAW != null) { RMHelpers.FreeAndNull(ref rmData.tblDRAW); }
				if (rmData.tblDSC != null) { RMHelpers.FreeAndNull(ref rmData.tblDSC); }
				if (rmData.tblLogin != null) { RMHelpers.FreeAndNull(ref rmData.tblLogin); }
				if (rmData.tblPayments != null) { RMHelpers.FreeAndNull(ref rmData.tblPayments); }
				if (rmData.tblPOUT != null) { RMHelpers.FreeAndNull(ref rmData.tblPOUT); }
				if (rmData.tblSDET != null) { RMHelpers.FreeAndNull(ref rmData.tblSDET); }
				if (rmData.tblSLS != null) { RMHelpers.FreeAndNull(ref rmData.tblSLS); }
				if (rmData.tblTaxes != null) { RMHelpers.FreeAndNull(ref rmData.tblTaxes); }
				if (rmData.tblDiscount != null) { RMHelpers.FreeAndNull(ref rmData.tblDiscount); }
				if (rmData.tblTipopag != null) { RMHelpers.FreeAndNull(ref rmData.tblTipopag); }
				if (rmData.tblPages != null) { RMHelpers.FreeAndNull(ref rmData.tblPages); }
				if (rmData.tblIDel != null) { RMHelpers.FreeAndNull(ref rmData.tblIDel); }
				if (rmData.tblDelCodes != null) { RMHelpers.FreeAndNull(ref rmData.tblDelCodes); }
			}

		}
	}
}
