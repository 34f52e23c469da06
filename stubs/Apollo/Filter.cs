// Part of the stand-in for the outside Apollo dBASE engine: the xBase filter expressions that
// Query and Locate take, as the RM plug-in writes them: comparisons (==, =, !=, <>, #, <, <=, >,
// >=) of field names, numbers, quoted strings and .T./.F., joined by .AND./.OR., negated by
// .NOT. or !, grouped in parentheses.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Apollo
{
	class Filter
	{
		readonly List<string> tokens = new List<string>();
		int pos;
		ApolloTable table;

		public Filter(string expression)
		{
			string s = expression ?? "";
			for (int i = 0; i < s.Length;)
			{
				char c = s[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				int start = i;
				if (c == '"' || c == '\'')
				{
					int end = s.IndexOf(c, i + 1);
					if (end < 0) throw new FormatException("Unclosed string in " + s);
					i = end + 1;
				}
				else if (c == '.')
				{
					int end = s.IndexOf('.', i + 1);
					if (end > i && char.IsLetter(s[i + 1])) i = end + 1;	// .AND. .OR. .NOT. .T. .F.
					else while (++i < s.Length && (char.IsDigit(s[i]))) { }
				}
				else if (char.IsLetterOrDigit(c) || c == '_')
					while (++i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || (char.IsDigit(c) && s[i] == '.'))) { }
				else if (i + 1 < s.Length && "=!<>".IndexOf(c) >= 0 && (s[i + 1] == '=' || (c == '<' && s[i + 1] == '>')))
					i += 2;
				else
					i++;
				tokens.Add(s.Substring(start, i - start));
			}
		}

		public bool Test(ApolloTable t)
		{
			table = t;
			pos = 0;
			object v = Or();
			if (pos < tokens.Count) throw new FormatException("Unexpected " + tokens[pos] + " in filter");
			return v is bool && (bool)v;
		}

		string Peek { get { return pos < tokens.Count ? tokens[pos].ToUpperInvariant() : ""; } }

		object Or()
		{
			object v = And();
			while (Peek == ".OR.") { pos++; bool r = Truth(And()); v = Truth(v) || r; }
			return v;
		}

		object And()
		{
			object v = Not();
			while (Peek == ".AND.") { pos++; bool r = Truth(Not()); v = Truth(v) && r; }
			return v;
		}

		object Not()
		{
			if (Peek == ".NOT." || Peek == "!") { pos++; return !Truth(Not()); }
			return Compare();
		}

		object Compare()
		{
			object a = Term();
			string op = Peek;
			if (op != "==" && op != "=" && op != "!=" && op != "<>" && op != "#" && op != "<" && op != "<=" && op != ">" && op != ">=") return a;
			pos++;
			object b = Term();
			int c = Order(a, b);
			switch (op)
			{
				case "==": case "=": return c == 0;
				case "<": return c < 0;
				case "<=": return c <= 0;
				case ">": return c > 0;
				case ">=": return c >= 0;
				default: return c != 0;
			}
		}

		object Term()
		{
			if (pos >= tokens.Count) throw new FormatException("Filter ends too soon");
			string t = tokens[pos++];
			string u = t.ToUpperInvariant();
			if (t == "(")
			{
				object v = Or();
				if (Peek != ")") throw new FormatException("Missing ) in filter");
				pos++;
				return v;
			}
			if (t == "-") return -(double)Term();
			if (u == ".T.") return true;
			if (u == ".F.") return false;
			if (t[0] == '"' || t[0] == '\'') return t.Substring(1, t.Length - 2);
			double d;
			if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
			if (table.HasField(t)) return table.Value(t);
			throw new FormatException("Unknown name " + t + " in filter");
		}

		static bool Truth(object v) { return v is bool && (bool)v; }

		// Numbers compare as numbers (a text that reads as a number too), the rest as trimmed text.
		static int Order(object a, object b)
		{
			double x, y;
			if (Num(a, out x) && Num(b, out y)) return x.CompareTo(y);
			if (a is bool || b is bool) return Equals(a, b) ? 0 : 1;
			return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture).TrimEnd(), Convert.ToString(b, CultureInfo.InvariantCulture).TrimEnd());
		}

		static bool Num(object v, out double d)
		{
			d = 0;
			if (v is double) { d = (double)v; return true; }
			string s = v as string;
			return s != null && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}
	}
}
