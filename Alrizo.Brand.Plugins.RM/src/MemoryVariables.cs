using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Alrizo.Brand.Plugins
{
	public class MemoryVariable
	{
		/// <summary>
		/// string for C, double for N, DateTime for D, bool for L.
		/// </summary>
		public object Data;
	}

	/// <summary>
	/// Memory variables saved by the POS in the xBase memory file layout (syscnfg.scr). Each
	/// variable is a 32-byte header - name (11 bytes, zero padded), type ('C', 'N', 'D' or 'L',
	/// high bit set), 4 spare bytes, length (byte 16; byte 17 is the high byte of a C length or the
	/// decimals of an N), 14 spare bytes - followed by its value: C the length in bytes, ending in
	/// a zero byte; N an 8-byte IEEE double; D an 8-byte double holding the Julian day; L one byte.
	/// A 0x1A byte or the end of the file ends the list.
	/// </summary>
	public class MemoryVariables
	{
		// Julian day number of 1 January 0001.
		private const double JulianDayOfDateTimeMin = 1721426;

		private Dictionary<string, MemoryVariable> vars = new Dictionary<string, MemoryVariable>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Reads the variables from fileName; with additive false the variables held before are
		/// dropped first, with additive true they are kept unless the file has one of the same name.
		/// </summary>
		public void RestoreFromFile(string fileName, bool additive)
		{
			byte[] bytes = File.ReadAllBytes(fileName);
			if (!additive)
				vars.Clear();

			int pos = 0;
			while (pos + 32 <= bytes.Length && bytes[pos] != 0x1A)
			{
				string name = Encoding.ASCII.GetString(bytes, pos, 11);
				int zero = name.IndexOf('\0');
				if (zero >= 0)
					name = name.Substring(0, zero);
				char type = (char)(bytes[pos + 11] & 0x7F);
				int length = bytes[pos + 16];
				int high = bytes[pos + 17];
				pos += 32;

				MemoryVariable v = new MemoryVariable();
				switch (type)
				{
					case 'C':
						length += high * 256;
						string s = Encoding.Default.GetString(bytes, pos, length);
						zero = s.IndexOf('\0');
						v.Data = zero >= 0 ? s.Substring(0, zero) : s;
						pos += length;
						break;
					case 'N':
						v.Data = BitConverter.ToDouble(bytes, pos);
						pos += 8;
						break;
					case 'D':
						double julian = BitConverter.ToDouble(bytes, pos);
						v.Data = julian == 0 ? DateTime.MinValue : DateTime.MinValue.AddDays(julian - JulianDayOfDateTimeMin);
						pos += 8;
						break;
					case 'L':
						v.Data = bytes[pos] != 0;
						pos += 1;
						break;
					default:
						throw new InvalidDataException(string.Format("{0}: variable {1} has unknown type '{2}'", fileName, name, type));
				}
				vars[name] = v;
			}
		}

		/// <summary>
		/// The variable of that name (case ignored), or null.
		/// </summary>
		public MemoryVariable GetVar(string name)
		{
			MemoryVariable v;
			vars.TryGetValue(name, out v);
			return v;
		}
	}
}
