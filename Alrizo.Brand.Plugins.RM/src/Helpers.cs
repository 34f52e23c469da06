using System;
using System.Globalization;
using System.Linq;


using Apollo;


namespace Alrizo.Brand.Plugins
{
	public static class Helpers
	{
		public static DateTime GetDateTimeFromDBF(ApolloTable aTable, string DateField, string TimeField)
		{
			// A negative IsNull result is read as an empty date, which becomes DateTime.MinValue;
			// RepData relies on this to detect open sessions.
			if (aTable.IsNull(DateField) < 0)
			{
				return DateTime.MinValue;
			}
			else
			{
				string sDate = aTable.GetDateString(DateField);
				string sTime = aTable.GetTrimString(TimeField);
				// A blank time field is taken as midnight, so a date with no time still parses.
				if (string.IsNullOrEmpty(sTime))
				{
					sTime = "00:00:00";
				}
				// The date string must come back as MM/dd/yyyy, otherwise ParseExact throws. The
				// century setting in _CreateTable supports the four-digit year. The separators are
				// the invariant ones, whatever the locale.
				return DateTime.ParseExact(sDate + " " + sTime, @"MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
			}
		}

		// Check if table is open by reading the current record number, going to the top and back again...
		// returns false if any of that fails, and has no negative impact if the table is open.
		public static bool IsTableOpen(ApolloTable tblToTest)
		{
			bool bRes = true;
			try
			{
				int currentRecord = tblToTest.RecNo;
				tblToTest.GoTop();
				tblToTest.Go(currentRecord);
			}
			catch
			{
				bRes = false;
			}
			return bRes;
		}

		// This function is somewhat like the RunningMan CreateTable, but it allows Apollo routines, especially the indexing
		// routines, to be done outside out of that routine.
		// 'bLogTableCreation' - when true, logs the creation of an Apollo Table
		private static ApolloTable _CreateTable(string dbName, string TableName, bool bLogTableCreation)
		{
			RMHelpers.dbName = dbName;
			if (bLogTableCreation) { RMHelpers.RMLog("Creating table: " + TableName); }
			// Returns null instead of an unopened table when the file is missing; every caller
			// must allow for null.
			if (!System.IO.File.Exists(dbName + TableName))
			{
				if (bLogTableCreation) { RMHelpers.RMLog("Table does not exist!"); }
				return null;
			}
			ApolloTable tTable = new ApolloTable();
			tTable.DatabaseName = dbName;
			tTable.TableName = TableName;
			tTable.TableType = ApolloTableType.aTableTypeDBF;
			// Two-digit years are placed relative to an epoch of 1951.
			tTable.SetEpoch(1951);
			tTable.SetCentury(true);
			// Errors are suppressed at this level, so a failed open shows up only through
			// IsTableOpen and the log.
			tTable.ErrorLevel(ApolloErrorLevel.aErrorNone);
			Int32 workarea = tTable.Open();
			if (bLogTableCreation) { RMHelpers.RMLog("Work Area = " + workarea.ToString()); }
			if (workarea == 0)
			{
				if (bLogTableCreation) { RMHelpers.RMLog("WARNING - Work area is zero!"); }
			}
			// A table that fails to open is still returned rather than null, so callers must run
			// IsTableOpen themselves.
			if (!IsTableOpen(tTable))
			{ // something screwed up above!!!
				string filename = dbName + TableName;
				if (bLogTableCreation) { RMHelpers.RMLog(string.Format("WARNING: Attempt to open table {0} failed.", filename)); }
				if (!System.IO.File.Exists(filename))
				{
					if (bLogTableCreation) { RMHelpers.RMLog(string.Format("{0} does not exist!", filename)); };
				}
			}
			if (bLogTableCreation) { RMHelpers.RMLog("Table created. Object Hash Created = " + tTable.GetHashCode()); }
			return tTable;
		}

		public static ApolloTable CreateTable(string dbName, string TableName)
		{
			return _CreateTable(dbName, TableName, true);
		}

		public static ApolloTable CreateTableNoLog(string dbName, string TableName)
		{ // this version doesn't log table creation, useful for really low-level stuff, like audit tables.
			return _CreateTable(dbName, TableName, false);
		}


		/// <summary>
		/// Reads the current year suffix from CONFIG and opens the base name with that suffix. For
		/// example, "LOGIN" with suffix 05 opens LOGIN05.DBF.
		/// </summary>
		public static ApolloTable CreateYYTable(string dbName, string BaseTableName)
		{
			// Open Config, grab YYSufx, build Table name and create table with it
			string YYSufx = "";
			ApolloTable aTable = CreateTable(dbName, RMTables.CONFIG);
			try
			{
				YYSufx = aTable?.GetTrimString(CONFIGFields.YEAR_SUFX);
			}
			finally
			{
				RMHelpers.FreeAndNull(ref aTable);
			}
			return CreateTable(dbName, BaseTableName + YYSufx + ".DBF");
		}

		public static ApolloTable CreateTable(string dbName, string TableName, string IndexToOpen)
		{
			ApolloTable aTable = Helpers.CreateTable(dbName, TableName);
			string sIndex = dbName + IndexToOpen;
			try
			{
				// open index
				if (IndexToOpen != "" && System.IO.File.Exists(sIndex))
				{
					aTable.IndexOpen(sIndex);
					RMHelpers.RMLog("Index file opened: " + IndexToOpen);
				}
			}
			catch (Exception e)
			{
				RMHelpers.RMLog(String.Format("WARNING: Could not open inex file {0} ({1})",sIndex, e.Message));
			}
			return aTable;
		}
		/// <summary>
		/// Builds the index file from IndexExpression on first use, then opens it. Any failure is
		/// logged and the table is returned without the index.
		/// </summary>
		public static ApolloTable CreateTable(string dbName, string TableName, string IndexToOpen, string IndexExpression)
		{
			ApolloTable aTable = Helpers.CreateTable(dbName, TableName);
			string sIndex = dbName + IndexToOpen;
			try
			{
				// open index
				if (IndexToOpen != "")
				{
					// Create the index if it does not already exist
					if (!System.IO.File.Exists(sIndex))
					{
						aTable.Index(sIndex, IndexExpression, ApolloIndexOptions.aIndexAscending, false, "");
					}
					aTable.IndexOpen(sIndex);
				}
			}
			catch (Exception e)
			{
				RMHelpers.RMLog(String.Format("WARNING: Could not open inex file {0} ({1})", sIndex, e.Message));
			}
			return aTable;
		}


	}
}
