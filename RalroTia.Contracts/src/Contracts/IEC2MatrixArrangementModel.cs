namespace RalroTia.Contracts
{
    /// <summary>
    /// Declaring the interfance for a EC2 matrix arrangement model
    /// </summary>
    /// <seealso cref="RalroTia.Contracts.IEC2ArrangementModel" />
    public interface IEC2MatrixArrangementModel : IEC2ArrangementModel
    {
        /// <summary>
        /// Gets the matrix.
        /// </summary>
        /// <value>
        /// The matrix.
        /// </value>
        int[,] OrthoMatrix { get; }

        /// <summary>
        /// Gets the anchor distances to column.
        /// </summary>
        /// <value>
        /// The anchor distances to column.
        /// </value>
        double[] AnchorDistancesToColumn { get; }

        /// <summary>
        /// Gets the maximum allow anchor distance up to thrid anchor.
        /// </summary>
        /// <value>
        /// The maximum allow anchor distance up to thrid anchor.
        /// </value>
        double maxAllowAnchorDistanceUpToThridAnchor { get; }

        /// <summary>
        /// Gets the maximum allow anchor distance over thrid anchor.
        /// </summary>
        /// <value>
        /// The maximum allow anchor distance over thrid anchor.
        /// </value>
        double maxAllowAnchorDistanceOverThridAnchor { get; }

        /// <summary>
        /// Gets or sets the first anchor with secondary rail.
        /// </summary>
        /// <value>
        /// The first anchor with secondary rail.
        /// </value>
        int firstAnchorWithSecondaryRail { get; set; }

        /// <summary>
        /// Gets the minimum number of secondary rails.
        /// </summary>
        /// <value>
        /// The minimum number of secondary rails.
        /// </value>
        int MinimumNumberOfSecondaryRails { get; }
    }
}
