namespace FentaVan.Extentions.System
{
    /// <summary>
    /// Extensions of <see cref="double"/>.
    /// </summary>
    public static class DoubleExtentions
    {
        /// <summary>
        /// True when the value is neither NaN nor infinite.
        /// </summary>
        public static bool IsFinite(this double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}
