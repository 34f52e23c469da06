using System;

namespace Alrizo.Brand.Plugins
{
	/// <summary>
	/// One session row of a REPyy.DBF file. The year tables (LOGINyy, DRAWyy, BREAKyy) take the
	/// year suffix of the REP file the session is in; the month tables (SLS, SDET, IDEL, PMT, POUT,
	/// TAX, DSC) take the year suffix followed by the two-digit month the session started in, so a
	/// session of March in REP05.DBF reads SLS0503.DBF (CONFIG SALES_SUFX has the same form).
	/// </summary>
	public class RepRecord
	{
		public int SessionNo;
		public DateTime StartDate;
		public DateTime EndDate;
		public int StartBill;
		public int EndBill;
		public bool SessionOpen;
		public string YearSufx;

		public RepRecord(string RepFileName, int RecNo, int SessionNo, DateTime StartDate, DateTime EndDate, int StartBill, int EndBill, bool SessionOpen)
		{
			// "REP05.DBF" gives "05".
			this.YearSufx = System.IO.Path.GetFileNameWithoutExtension(RepFileName).Substring(3);
			this.SessionNo = SessionNo;
			this.StartDate = StartDate;
			this.EndDate = EndDate;
			this.StartBill = StartBill;
			this.EndBill = EndBill;
			this.SessionOpen = SessionOpen;
		}

		public string MonthSufx
		{
			get { return YearSufx + StartDate.ToString("MM"); }
		}
	}
}
