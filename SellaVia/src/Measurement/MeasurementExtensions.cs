namespace SellaVia.Measurement
{
    /// <summary>
    /// Report formatting of stresses.
    /// </summary>
    public static class DistributedloadExtensions
    {
        /// <summary>
        /// The stress in unit with two decimals, followed by " " + symbol if withUnit.
        /// </summary>
        public static string ToFormatString(this Distributedload value, MeasurementUnit<Distributedload> unit, bool withUnit)
        {
            return value.ToString(unit, "0.00", withUnit);
        }
    }

    /// <summary>
    /// Report formatting of forces.
    /// </summary>
    public static class PointloadExtensions
    {
        /// <summary>
        /// The force in unit with one decimal, followed by " " + symbol if withUnit.
        /// </summary>
        public static string ToFormatString(this Pointload value, MeasurementUnit<Pointload> unit, bool withUnit)
        {
            return value.ToString(unit, "0.0", withUnit);
        }
    }
}
