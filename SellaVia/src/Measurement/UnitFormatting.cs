using System.Globalization;

namespace SellaVia.Measurement.Unit.Formatting
{
    /// <summary>
    /// Text output of measurement values: number in the current culture, optionally followed by
    /// a space and the unit symbol.
    /// </summary>
    internal static class UnitFormatter
    {
        /// <summary>
        /// Formats value with the numeric format string; appends " " + symbol when withUnit is true.
        /// </summary>
        internal static string Format(double value, string format, string symbol, bool withUnit)
        {
            string text = value.ToString(format, CultureInfo.CurrentCulture);
            if (withUnit && !string.IsNullOrEmpty(symbol))
            {
                text += " " + symbol;
            }
            return text;
        }
    }
}
