using System;

namespace BoneHorseTest
{
    /// <summary>
    /// Amounts are carried as ints in hundredths of a currency unit and turned into decimals or
    /// currency text only for display.
    /// </summary>
    public static class Converter
    {
        #region - Private Methods -

        /// <summary>
        /// 100 hundredths per unit.
        /// </summary>
        private const decimal _divisor = 100m;

        #endregion

        #region - Public Methods -

        /// <summary>Converts a decimal value into 100th based integer (ex. $1.23 => 123)</summary>
        /// <param name="value">Decimal value</param>
        /// <returns>Integer representation</returns>
        public static int DecimalToInt(decimal value)
        {
            // convert the value
            return (int)(value * _divisor);
        }

        /// <summary>Converts a 100th based integer value into currency format (ex. 123 => $1.23)</summary>
        /// <param name="value">Integer value</param>
        /// <returns>Currency representation</returns>
        public static string IntToCurrency(int value)
        {
            // "C" uses the current culture's symbol and rounding, so the text varies by machine.
            return IntToDecimal(value).ToString("C");
        }

        /// <summary>Converts a 100th based integer value into decimal format (ex. 123 => 1.23)</summary>
        /// <param name="value">Integer value</param>
        /// <returns>Decimal representation</returns>
        public static decimal IntToDecimal(int value)
        {
            // convert the value
            return value / _divisor;
        }
        #endregion
    }
}
