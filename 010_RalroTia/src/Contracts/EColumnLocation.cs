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
        WallCorner
    }
}
