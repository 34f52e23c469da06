using System;
using System.Linq;

namespace Alrizo.Brand.Plugins
{
	public static class AlrizoExtensionMethod
	{
		// Use this when converting from a double to integer value in the monetary values
		// 10.23 * 100 required a Convert.ToInt32(10.23 * 100) because the double value could be
		// off from the DBF integer value.  Always use this extension method to convert to integer from
		// a monetary value - It will account for the discrepancy for you and simplify the code.

		// Convert a price in a decimal format to Alrizo's "pennies" format
		// 1.23 = 123 pennies
		public static int ToAlrizoPrice(this double value)
		{
			return Convert.ToInt32(value * 100);
		}
	}
}
