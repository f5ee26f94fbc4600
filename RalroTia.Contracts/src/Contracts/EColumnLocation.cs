namespace RalroTia.Contracts
{
    /// <summary>
    /// Where a column stands in the slab. Internal comes first: code compares a location with
    /// Edge to tell an interior column from the exterior ones that follow it.
    /// </summary>
    public enum EColumnLocation
    {
        Internal,
        Edge,
        Corner,
        ReentrantCorner,
        WallEnd,
        WallCorner,
        /// <summary>
        /// No location: stands for a model that is not of the shape a strategy handles.
        /// </summary>
        None
    }
}
