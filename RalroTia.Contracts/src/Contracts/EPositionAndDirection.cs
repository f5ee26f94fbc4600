namespace RalroTia.Contracts
{
    /// <summary>
    /// Role of a placed stud rail position, or a gap point between rails.
    /// </summary>
    public enum EPositionAndDirection
    {
        MainRail,
        SecondaryRail,
        GapPoint,
        ConstructiveRail,
        /// <summary>
        /// A rail between the column and a slab edge whose anchor count the edge limits: built
        /// with the main rail distances, kept in the arrangement as a secondary rail.
        /// </summary>
        EdgeSidePositionOnCircle
    }
}
