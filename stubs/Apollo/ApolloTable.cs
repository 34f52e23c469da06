// Stand-in for the outside Apollo dBASE engine: a small xBase engine over real dBASE III .DBF
// files (header, field descriptors, fixed-length records with the deleted flag; field types C, N,
// F, D and L), with only the members the RM brand plug-in calls. Indexes are not kept: Index and
// IndexOpen leave the table in record order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Apollo
{
	public enum ApolloTableType { aTableTypeDBF }

	public enum ApolloErrorLevel { aErrorNone }

	public enum ApolloIndexOptions { Normal, aIndexAscending }

	public class ApolloTable
	{
		class Field { public string Name; public char Type; public int Offset, Length, Decimals; }

		static readonly Encoding Enc = Encoding.GetEncoding(28591);
		static int lastWorkArea;

		FileStream file;
		bool writable, dirty, eof, bof;
		int headerLength, recordLength, recNo;
		byte[] record;
		readonly Dictionary<string, Field> fields = new Dictionary<string, Field>(StringComparer.OrdinalIgnoreCase);
		List<int> scope;	// the records in reach: those of the last Query, in record order; null = all
		bool century = true;
		int epoch = 1900;

		public string DatabaseName { get; set; }
		public string TableName { get; set; }
		public ApolloTableType TableType { get; set; }

		public void SetEpoch(int year) { epoch = year; }
		public void SetCentury(bool on) { century = on; }
		// Errors show as exceptions from the member called; an open that fails returns 0.
		public void ErrorLevel(ApolloErrorLevel level) { }

		public int Open()
		{
			Close();
			string path = FindFile((DatabaseName ?? "") + TableName);
			try
			{
				try { file = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite); writable = true; }
				catch (UnauthorizedAccessException) { file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite); writable = false; }
				byte[] h = ReadAt(0, 32);
				headerLength = BitConverter.ToUInt16(h, 8);
				recordLength = BitConverter.ToUInt16(h, 10);
				byte[] desc = ReadAt(32, headerLength - 32);
				int offset = 1;
				for (int p = 0; p + 32 <= desc.Length && desc[p] != 0x0D; p += 32)
				{
					Field f = new Field { Name = Enc.GetString(desc, p, 11).TrimEnd('\0', ' '), Type = (char)desc[p + 11], Offset = offset, Length = desc[p + 16], Decimals = desc[p + 17] };
					if (f.Type == 'C' && f.Decimals > 0) f.Length += f.Decimals * 256;	// long character fields
					fields[f.Name] = f;
					offset += f.Length;
				}
				if (offset != recordLength) throw new InvalidDataException("Bad DBF header: " + path);
			}
			catch
			{
				Close();
				return 0;
			}
			GoTop();
			return System.Threading.Interlocked.Increment(ref lastWorkArea);
		}

		public void Close()
		{
			if (file == null) return;
			Flush();
			file.Dispose();
			file = null;
			fields.Clear();
			scope = null;
		}

		// xBase names in upper case with '\' separators: the file is matched case-insensitively too.
		static string FindFile(string path)
		{
			if (Path.DirectorySeparatorChar == '/') path = path.Replace('\\', '/');
			if (File.Exists(path)) return path;
			string dir = Path.GetDirectoryName(path);
			if (string.IsNullOrEmpty(dir)) dir = ".";
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir))
					if (string.Equals(Path.GetFileName(f), Path.GetFileName(path), StringComparison.OrdinalIgnoreCase)) return f;
			return path;
		}

		byte[] ReadAt(long pos, int count)
		{
			byte[] b = new byte[count];
			file.Position = pos;
			int n = 0, r;
			while (n < count && (r = file.Read(b, n, count - n)) > 0) n += r;
			if (n < count) throw new EndOfStreamException();
			return b;
		}

		void WriteAt(long pos, byte[] b)
		{
			if (!writable) throw new IOException(TableName + " is read-only");
			file.Position = pos;
			file.Write(b, 0, b.Length);
		}

		Stream Table { get { if (file == null) throw new InvalidOperationException("Table " + TableName + " is not open"); return file; } }

		// --- moving ---

		public int RecNo { get { var t = Table; return recNo; } }

		public int RecCount() { var t = Table; return BitConverter.ToInt32(ReadAt(4, 4), 0); }

		public bool EOF() { var t = Table; return eof; }

		public bool BOF() { var t = Table; return bof; }

		public bool Deleted() { var t = Table; return !eof && record[0] == '*'; }

		void Load(int n)
		{
			Flush();
			int count = RecCount();
			eof = n < 1 || n > count;
			recNo = eof ? count + 1 : n;
			record = eof ? Blank() : ReadAt(headerLength + (long)(n - 1) * recordLength, recordLength);
		}

		byte[] Blank()
		{
			byte[] b = new byte[recordLength];
			for (int i = 0; i < b.Length; i++) b[i] = (byte)' ';
			return b;
		}

		public void GoTop()
		{
			Load(Next(0));
			bof = eof;
		}

		public void GoBottom()
		{
			Load(Prev(int.MaxValue));
			bof = eof;
		}

		public void Go(int recNo)
		{
			Load(recNo);
			bof = false;
		}

		public void Skip(int count = 1)
		{
			bof = false;
			for (; count > 0 && !eof; count--)
				Load(Next(recNo));
			for (; count < 0; count++)
			{
				int prev = Prev(recNo);
				if (prev == 0)
				{	// before the first record: stay on it with BOF set
					GoTop();
					bof = true;
					break;
				}
				Load(prev);
			}
		}

		// The record in reach after / before record n; 0 when there is none.
		int Next(int n)
		{
			if (scope == null) return n < RecCount() ? n + 1 : 0;
			foreach (int r in scope) if (r > n) return r;
			return 0;
		}

		int Prev(int n)
		{
			if (scope == null) return Math.Min(n - 1, RecCount());
			for (int i = scope.Count - 1; i >= 0; i--) if (scope[i] < n) return scope[i];
			return 0;
		}

		// --- reading ---

		Field Fld(string name)
		{
			var t = Table;
			Field f;
			if (!fields.TryGetValue(name ?? "", out f)) throw new ArgumentException("No field " + name + " in " + TableName);
			return f;
		}

		// Character fields as stored (padded); a number as its text, without the padding.
		public string GetString(string field)
		{
			Field f = Fld(field);
			string s = Enc.GetString(record, f.Offset, f.Length);
			return f.Type == 'N' || f.Type == 'F' ? s.Trim() : s;
		}

		public string GetTrimString(string field) { return GetString(field).Trim(); }

		// Less than zero when the field holds nothing (all blanks).
		public int IsNull(string field) { return GetString(field).Trim().Length == 0 ? -1 : 0; }

		public string GetDateString(string field)
		{
			string s = GetString(field).Trim();
			DateTime d;
			if (!DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return "";
			return d.ToString(century ? "MM/dd/yyyy" : "MM/dd/yy", CultureInfo.InvariantCulture);
		}

		public double GetDouble(string field)
		{
			double d;
			return double.TryParse(GetString(field).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		public int GetInteger(string field) { return (int)GetDouble(field); }

		public bool GetBoolean(string field)
		{
			string s = GetString(field).Trim().ToUpperInvariant();
			return s == "T" || s == "Y" || (Fld(field).Type != 'L' && GetDouble(field) != 0);
		}

		// --- writing ---

		public void Append()
		{
			Flush();
			int count = RecCount() + 1;
			byte[] b = Blank();
			WriteAt(headerLength + (long)(count - 1) * recordLength, b);
			WriteAt(headerLength + (long)count * recordLength, new byte[] { 0x1A });
			WriteAt(4, BitConverter.GetBytes(count));
			StampHeader();
			recNo = count;
			record = b;
			eof = bof = false;
		}

		void Put(string field, string text)
		{
			Field f = Fld(field);
			if (eof) throw new InvalidOperationException("No current record in " + TableName);
			if (text.Length > f.Length) text = (f.Type == 'N' || f.Type == 'F') ? new string('*', f.Length) : text.Substring(0, f.Length);
			text = (f.Type == 'N' || f.Type == 'F') ? text.PadLeft(f.Length) : text.PadRight(f.Length);
			Enc.GetBytes(text, 0, f.Length, record, f.Offset);
			dirty = true;
		}

		public void PutString(string field, string value)
		{
			Field f = Fld(field);
			double d;
			if ((f.Type == 'N' || f.Type == 'F') && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				value = d.ToString("F" + f.Decimals, CultureInfo.InvariantCulture);
			Put(field, value ?? "");
		}

		public void PutInteger(string field, int value)
		{
			Field f = Fld(field);
			Put(field, f.Type == 'L' ? (value != 0 ? "T" : "F") : value.ToString("F" + (f.Type == 'C' ? 0 : f.Decimals), CultureInfo.InvariantCulture));
		}

		// DateTime.MinValue writes an empty date.
		public void PutDate(string field, DateTime value)
		{
			Put(field, value == DateTime.MinValue ? "" : value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
		}

		public void PutBoolean(string field, bool value) { Put(field, value ? "T" : "F"); }

		public void Commit() { var t = Table; Flush(); }

		void Flush()
		{
			if (!dirty || eof) return;
			dirty = false;
			WriteAt(headerLength + (long)(recNo - 1) * recordLength, record);
			StampHeader();
			file.Flush();
		}

		void StampHeader()
		{
			DateTime now = DateTime.Now;
			WriteAt(1, new byte[] { (byte)(now.Year - 1900), (byte)now.Month, (byte)now.Day });
		}

		// --- indexes: not kept, the table stays in record order ---

		public void Index(string indexFile, string keyExpression, ApolloIndexOptions options, bool unique, string condition) { var t = Table; }

		public void IndexOpen(string indexFile) { var t = Table; }

		// --- filters ---

		// Sets the records in reach to those matching the expression and goes to the first.
		public void Query(string expression)
		{
			var t = Table;
			Filter match = new Filter(expression);
			scope = null;
			List<int> found = new List<int>();
			int count = RecCount();
			for (int n = 1; n <= count; n++)
			{
				Load(n);
				if (match.Test(this)) found.Add(n);
			}
			scope = found;
			GoTop();
		}

		public int QueryRecCount() { var t = Table; return scope == null ? RecCount() : scope.Count; }

		// Goes to the first record in reach matching the expression (after the current one when
		// continueSearch), else to EOF.
		public bool Locate(string expression, int direction, bool continueSearch)
		{
			Filter match = new Filter(expression);
			for (int n = Next(continueSearch ? RecNo : 0); n != 0; n = Next(n))
			{
				Load(n);
				if (match.Test(this)) { bof = false; return true; }
			}
			Load(0);
			return false;
		}

		// A field's value as the filter compares it: number for N/F, bool for L, text otherwise.
		internal object Value(string field)
		{
			Field f = Fld(field);
			if (f.Type == 'N' || f.Type == 'F') return GetDouble(field);
			if (f.Type == 'L') return GetBoolean(field);
			return GetString(field).TrimEnd();
		}

		internal bool HasField(string name) { return fields.ContainsKey(name); }
	}
}
