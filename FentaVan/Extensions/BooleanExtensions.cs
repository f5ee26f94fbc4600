namespace FentaVan.Extensions
{
    /// <summary>
    /// Readable tests on <see cref="bool"/> values.
    /// </summary>
    public static class BooleanExtensions
    {
        /// <summary>
        /// Returns true when the value is false.
        /// </summary>
        public static bool IsFalse(this bool value)
        {
            return !value;
        }
    }
}
