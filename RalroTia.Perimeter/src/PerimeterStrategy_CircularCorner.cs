namespace RalroTia.Perimeter
{
    /// <summary>
    /// EC2 basic control perimeter u1 of a round column at a slab corner (EN 1992-1-1, 6.4.2 (4),
    /// Figure 6.15): the quarter circle at ls from the column away from both edges, with straight
    /// runs to each free edge. For a round column this is the same outline as the AS 3600
    /// critical perimeter, slanted edges included, so the AS 3600 strategy is reused.
    /// </summary>
    internal class PerimeterStrategy_CircularCorner : PerimeterStrategy_CircularCorner_AS3600
    {
        public PerimeterStrategy_CircularCorner()
            : base()
        {
        }
    }
}
