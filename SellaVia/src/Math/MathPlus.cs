using System;
using System.Globalization;

namespace SellaVia.Math
{
    /// <summary>
    /// Rounding and interpolation helpers. Generic results are converted with Convert.ChangeType
    /// (int and double in practice).
    /// </summary>
    public static class MathPlus
    {
        /// <summary>
        /// Relative tolerance that keeps floating-point noise (2.9999999999999996) from
        /// dropping a value to the next lower or higher whole number.
        /// </summary>
        private const double NoiseTolerance = 1e-10;

        /// <summary>
        /// Rounds down (floor) to the given number of decimals and converts to T.
        /// </summary>
        public static T RoundDown<T>(this double value, int decimals = 0)
        {
            double scale = System.Math.Pow(10, decimals);
            return ConvertTo<T>(Floor(value * scale) / scale);
        }

        /// <summary>
        /// Rounds up (ceiling) to the given number of decimals and converts to T.
        /// </summary>
        public static T RoundUp<T>(this double value, int decimals = 0)
        {
            double scale = System.Math.Pow(10, decimals);
            return ConvertTo<T>(Ceiling(value * scale) / scale);
        }

        /// <summary>
        /// Rounds to the nearest whole number (halves away from zero) and converts to T.
        /// </summary>
        public static T Round<T>(this double value)
        {
            return ConvertTo<T>(Round(value));
        }

        /// <summary>
        /// Rounds to the nearest whole number; halves go away from zero (2.5 gives 3).
        /// </summary>
        public static double Round(this double value)
        {
            return System.Math.Round(value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounds down to a multiple of factor: floor(value / factor) * factor.
        /// </summary>
        public static double RoundDownCommonFactor(this double value, double factor)
        {
            if (factor == 0)
            {
                return value;
            }
            return Floor(value / factor) * factor;
        }

        /// <summary>
        /// Rounds down to a multiple of factor and converts to T.
        /// </summary>
        public static T RoundDownCommonFactor<T>(this double value, double factor)
        {
            return ConvertTo<T>(RoundDownCommonFactor(value, factor));
        }

        /// <summary>
        /// Rounds up to a multiple of factor: ceiling(value / factor) * factor, converted to T.
        /// </summary>
        public static T RoundUpCommonFactor<T>(this double value, double factor)
        {
            if (factor == 0)
            {
                return ConvertTo<T>(value);
            }
            return ConvertTo<T>(Ceiling(value / factor) * factor);
        }

        /// <summary>
        /// Linear interpolation of y at x between (x1, y1) and (x2, y2). Returns y1 when x1 equals x2.
        /// </summary>
        public static double Interpolation(double x1, double y1, double x2, double y2, double x)
        {
            if (x2 == x1)
            {
                return y1;
            }
            return y1 + (x - x1) * (y2 - y1) / (x2 - x1);
        }

        private static double Floor(double value)
        {
            return System.Math.Floor(value + NoiseTolerance * System.Math.Max(1.0, System.Math.Abs(value)));
        }

        private static double Ceiling(double value)
        {
            return System.Math.Ceiling(value - NoiseTolerance * System.Math.Max(1.0, System.Math.Abs(value)));
        }

        private static T ConvertTo<T>(double value)
        {
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
