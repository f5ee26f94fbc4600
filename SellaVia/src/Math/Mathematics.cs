namespace SellaVia.Math.Mathematics
{
    /// <summary>
    /// Angle helpers shared by the geometry types. All public angles of SellaVia.Math are degrees.
    /// </summary>
    internal static class AngleMath
    {
        /// <summary>
        /// Radians per degree.
        /// </summary>
        internal const double DegToRad = System.Math.PI / 180.0;

        /// <summary>
        /// Degrees per radian.
        /// </summary>
        internal const double RadToDeg = 180.0 / System.Math.PI;

        /// <summary>
        /// Normalises an angle in degrees to [0, 360).
        /// </summary>
        internal static double Mod360(double angleDeg)
        {
            double a = angleDeg % 360.0;
            if (a < 0)
            {
                a += 360.0;
            }
            // -1e-15 + 360 rounds to 360, which belongs to 0.
            if (a >= 360.0)
            {
                a -= 360.0;
            }
            return a;
        }

        /// <summary>
        /// Normalises an angle in radians to [0, 2π).
        /// </summary>
        internal static double Mod2Pi(double angleRad)
        {
            double full = 2.0 * System.Math.PI;
            double a = angleRad % full;
            if (a < 0)
            {
                a += full;
            }
            if (a >= full)
            {
                a -= full;
            }
            return a;
        }
    }
}
