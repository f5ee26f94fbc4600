namespace FentaVan.Printing
{
    /// <summary>
    /// Conversions between millimetres and the hundredths of an inch that GDI+ printing uses
    /// for page bounds and margins.
    /// </summary>
    public static class PrintUnits
    {
        /// <summary>
        /// Millimetres in one inch.
        /// </summary>
        public const double MillimetresPerInch = 25.4;

        /// <summary>
        /// Converts millimetres to hundredths of an inch.
        /// </summary>
        public static double MillimetresToHundredthsOfInch(double millimetres)
        {
            return millimetres / MillimetresPerInch * 100.0;
        }

        /// <summary>
        /// Converts hundredths of an inch to millimetres.
        /// </summary>
        public static double HundredthsOfInchToMillimetres(double hundredths)
        {
            return hundredths / 100.0 * MillimetresPerInch;
        }
    }
}
