namespace RalroTia.Contracts
{
    using System.ComponentModel;

    /// <summary>
    /// Represents a single arrangement variant within a result set.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IArrangementVariant
    {
        /// <summary>
        /// Gets a value indicating whether the variant was produced successfully.
        /// </summary>
        bool IsSuccess { get; }

        /// <summary>
        /// Gets the error type that describe why the class fail to produce at least one arrangement
        /// </summary>
        EErrorID ErrorID { get; }

        /// <summary>
        /// Gets the number of anchors per rail.
        /// </summary>
        int AnchorCount { get; }

        /// <summary>
        /// Gets the distance between anchors.
        /// </summary>
        double AnchorDistance { get; }

        /// <summary>
        /// Gets the diameter of an anchor.
        /// </summary>
        double AnchorDiameter { get; }
        
        /// <summary>
        /// Gets the total anchor area.
        /// </summary>
        double AnchorAreaTotal { get; }

        /// <summary>
        /// Gets the arrangement type.
        /// </summary>
        EArrangementType ArrangementType { get; }

        /// <summary>
        /// Gets the number of rails.
        /// </summary>
        int RailCount { get; }
    }
}
