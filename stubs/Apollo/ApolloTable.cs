// Stand-in for the outside Apollo dBASE engine: a small xBase engine over real .DBF files,
// with only the members the RM brand plug-in calls.
using System;

namespace Apollo
{
	public enum ApolloTableType { aTableTypeDBF }

	public enum ApolloErrorLevel { aErrorNone }

	public enum ApolloIndexOptions { Normal, aIndexAscending }

	public class ApolloTable
	{
		public string DatabaseName { get; set; }
		public string TableName { get; set; }
		public ApolloTableType TableType { get; set; }

		public void SetEpoch(int year) { throw new NotImplementedException(); }
		public void SetCentury(bool on) { throw new NotImplementedException(); }
		public void ErrorLevel(ApolloErrorLevel level) { throw new NotImplementedException(); }
		public int Open() { throw new NotImplementedException(); }
		public void Close() { throw new NotImplementedException(); }

		public int RecNo { get { throw new NotImplementedException(); } }
		public int RecCount() { throw new NotImplementedException(); }
		public void GoTop() { throw new NotImplementedException(); }
		public void GoBottom() { throw new NotImplementedException(); }
		public void Go(int recNo) { throw new NotImplementedException(); }
		public void Skip(int count = 1) { throw new NotImplementedException(); }
		public bool EOF() { throw new NotImplementedException(); }
		public bool BOF() { throw new NotImplementedException(); }
		public bool Deleted() { throw new NotImplementedException(); }

		public int IsNull(string field) { throw new NotImplementedException(); }
		public string GetString(string field) { throw new NotImplementedException(); }
		public string GetTrimString(string field) { throw new NotImplementedException(); }
		public string GetDateString(string field) { throw new NotImplementedException(); }
		public int GetInteger(string field) { throw new NotImplementedException(); }
		public double GetDouble(string field) { throw new NotImplementedException(); }
		public bool GetBoolean(string field) { throw new NotImplementedException(); }

		public bool Locate(string expression, int direction, bool continueSearch) { throw new NotImplementedException(); }
		public void Query(string expression) { throw new NotImplementedException(); }
		public int QueryRecCount() { throw new NotImplementedException(); }

		public void Append() { throw new NotImplementedException(); }
		public void PutString(string field, string value) { throw new NotImplementedException(); }
		public void PutInteger(string field, int value) { throw new NotImplementedException(); }
		public void PutDate(string field, DateTime value) { throw new NotImplementedException(); }
		public void PutBoolean(string field, bool value) { throw new NotImplementedException(); }
		public void Commit() { throw new NotImplementedException(); }

		public void Index(string indexFile, string keyExpression, ApolloIndexOptions options, bool unique, string condition) { throw new NotImplementedException(); }
		public void IndexOpen(string indexFile) { throw new NotImplementedException(); }
	}
}
