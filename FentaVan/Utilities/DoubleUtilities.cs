using System;

namespace FentaVan.Utilities
{
    /// <summary>
    /// Comparisons of floating-point values with a tolerance.
    /// </summary>
    public static class DoubleUtilities
    {
        /// <summary>
        /// Default absolute tolerance.
        /// </summary>
        public const double DefaultTolerance = 1e-9;

        /// <summary>
        /// True when the two values differ by at most <paramref name="tolerance"/>. NaN is close
        /// to nothing, not even to NaN.
        /// </summary>
        public static bool AreClose(double a, double b, double tolerance = DefaultTolerance)
        {
            if (a == b)
            {
                return true;
            }

            return Math.Abs(a - b) <= tolerance;
        }
    }
}
