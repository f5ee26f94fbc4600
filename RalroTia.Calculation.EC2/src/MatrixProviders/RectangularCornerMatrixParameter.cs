using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    /// <summary>
    /// Parameters for the machine readable configuration of row spacing on a rectangular corner column.
    /// </summary>
    public class RectangularCornerMatrixParameter : InternalRectangularMatrixParameter
    {
        /// <summary>
        /// Distance from the column to the slab edge on the top or bottom side.
        /// </summary>
        public double EdgeDistanceX { get; set; }

        public double EdgeDistanceY { get; set; }

        public EEdgeLocalisation EdgeLocalisationX { get; set; }

        public EEdgeLocalisation EdgeLocalisationY { get; set; }

        /// <summary>
        /// Length of a rail carrying two anchors, compared against the free edge room.
        /// </summary>
        public double RailLengthWithTwoAnchors { get; set; }
    }
}
