namespace SellaVia.Data
{
    /// <summary>
    /// Calculation state of a position (shown as tree icon).
    /// </summary>
    public enum PositionStatus
    {
        /// <summary>
        /// Not calculated yet.
        /// </summary>
        Uncalculated = 0,

        /// <summary>
        /// Calculated successfully.
        /// </summary>
        Ok = 1,

        /// <summary>
        /// The calculation failed.
        /// </summary>
        Error = 2
    }
}
