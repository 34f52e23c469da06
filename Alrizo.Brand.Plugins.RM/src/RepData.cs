using System;
using System.Collections.Generic;
using System.Linq;
using Apollo;

namespace Alrizo.Brand.Plugins
{
	/// <summary>
	/// Holds session records from every REPxx.DBF file found under dataPath; it is filled only by
	/// RefreshData.
	/// </summary>
	public class RepData
	{
		private string dataPath;
		private List<RepRecord> records;

		// Opens a REP file and adds records to the records array
		private void AddRep(string RepFileName)
		{
			// CreateTable returns null when the file is absent, so IsTableOpen is reached with
			// null; the exception it catches there makes the file count as not open.
			ApolloTable aTableRep = Helpers.CreateTable(dataPath, RepFileName);
			try
			{ 		
				if (Helpers.IsTableOpen(aTableRep))
				{
					try
					{
						aTableRep.GoTop();
						while (!aTableRep.EOF())
						{
							DateTime StartDate =Helpers.GetDateTimeFromDBF(aTableRep, "DATE_START", "TIME_START");
							DateTime EndDate = Helpers.GetDateTimeFromDBF(aTableRep, "DATE_END", "TIME_END");

							// A session whose end date field is null gets EndDate =
							// DateTime.MinValue, and that same test marks it as still open.
							records.Add(new RepRecord(
									RepFileName, // RepFileName
									aTableRep.RecNo, // RecNo	
									aTableRep.GetInteger("SESSION_NO"), // SessionNo
									StartDate, // StartDate
									EndDate, // End Date
									aTableRep.GetInteger("FIRST_BILL"), // StartBill: FIRST_BILL
									aTableRep.GetInteger("LAST_BILL"), // EndBill:  LAST_BILL
									EndDate == DateTime.MinValue // SessionOpen - DATE_END is null!
								)
							);
							// Skip to Next Record
							aTableRep.Skip(1);
						}
					}
					finally
					{
						aTableRep.Close();
					}
				}
			}
			finally
			{
				RMHelpers.FreeAndNull(ref aTableRep);
			}
		}

		public RepData(string DataPath)
		{
			records = new List<RepRecord>();
			dataPath = DataPath;
		}

		public List<RepRecord> Records {get {return records;}}

		/// <summary>
		/// Returns only sessions that span the whole requested range. A session from 1 Mar to 3 Mar
		/// matches a range of 2 Mar to 2 Mar but not one of 2 Mar to 4 Mar; the open session has no
		/// end yet and matches any range from its start on.
		/// </summary>
		public List<RepRecord> RecordsForDateRange(DateTime dateStart, DateTime dateEnd)
		{
			List<RepRecord> tempRecords = new List<RepRecord>();
			foreach(RepRecord repRec in this.Records)
			{

				if (repRec.StartDate <= dateStart && (repRec.EndDate >= dateEnd || repRec.SessionOpen))
				{
					tempRecords.Add(repRec);
				}
			}
			return tempRecords;
		}

		// Reloads all session records from the REPxx tables, starting with the current year suffix
		// from CONFIG and going back year by year. Any previous data is discarded. Note: This method
		// also opens and closes tables - i.e. it leaves all tables closed when it finishes.
		public Boolean RefreshData()
		{
			Boolean bRes = false;
			records.Clear();
			ApolloTable aTblConfig = Helpers.CreateTable(dataPath, RMTables.CONFIG);

			try
			{
				if (Helpers.IsTableOpen(aTblConfig))
				{
					try
					{
						// Open starting rep.dbf
						string YearSufx = aTblConfig.GetTrimString(CONFIGFields.YEAR_SUFX);
						string RepFileName = "REP" + YearSufx + ".DBF";
						// Walks the year suffix downward and stops at the first REPxx.DBF that
						// does not exist. For example, 02 leads to 01, then 00, then 99.
						while (System.IO.File.Exists(dataPath + RepFileName))
						{
							AddRep(RepFileName);
							// Find the next year suffix to use... we can not search for the right REPxx.DBF directly
							// becuase there can be a missing file if an invention was not completed and saved
							// to a rep file
							int prevYear = Convert.ToInt32(YearSufx) - 1;
							// Keeps the suffix to two digits when it wraps from 00 back to 99.
							if (prevYear < 0)
								prevYear = 99;
							YearSufx = prevYear.ToString("00");
							RepFileName = "REP" + YearSufx + ".DBF";
						}
						// Sort data by session
						records.Sort(delegate(RepRecord x, RepRecord y)
						{
							return x.SessionNo.CompareTo(y.SessionNo);
						});

						bRes = true;
					}
					finally
					{
						aTblConfig.Close();
					}
				}
			}
			finally
			{
				RMHelpers.FreeAndNull(ref aTblConfig);
			}

			return bRes;
		}

		/// <summary>
		/// Scans from the highest session number down and returns the newest session that is closed
		/// and has a non-zero last bill. Returns 0 when no record qualifies.
		/// </summary>
		public int LastClosedSession()
		{
			for (int i = records.Count - 1; i >= 0; i--)
			{
				if (records[i].SessionOpen == false && records[i].EndBill != 0)
				{
					return records[i].SessionNo;
				}
			}
			return 0;
		}

	}
}
