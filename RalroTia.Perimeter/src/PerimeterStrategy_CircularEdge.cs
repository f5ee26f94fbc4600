namespace RalroTia.Perimeter
{
    /// <summary>
    /// EC2 basic control perimeter u1 of a round column at a slab edge (EN 1992-1-1, 6.4.2 (4),
    /// Figure 6.15): the half circle at ls from the column away from the edge, with straight runs
    /// perpendicular to the free edge. For a round column this is the same outline as the AS 3600
    /// critical perimeter, slanted edges included, so the AS 3600 strategy is reused.
    /// </summary>
    internal class PerimeterStrategy_CircularEdge : PerimeterStrategy_CircularEdge_AS3600
    {
        public PerimeterStrategy_CircularEdge()
            : base()
        {
        }
    }
}
