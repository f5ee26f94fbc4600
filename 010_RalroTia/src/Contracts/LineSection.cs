using SellaVia.Math;

namespace RalroTia.Contracts
{
    /// <summary>
    /// Straight section from StartVector to EndVector.
    /// </summary>
    public class LineSection : ILineSection
    {
        public LineSection(Vector2D start, Vector2D end)
        {
            StartVector = start;
            EndVector = end;
        }

        public LineSection(double x1, double y1, double x2, double y2)
            : this(new Vector2D(x1, y1), new Vector2D(x2, y2))
        {
        }

        public Vector2D StartVector { get; set; }

        public Vector2D EndVector { get; set; }

        /// <summary>
        /// Unit vector from StartVector towards EndVector.
        /// </summary>
        public UnitVector2D DirectionVector => new UnitVector2D(EndVector - StartVector);

        public double length => (EndVector - StartVector).Length;
    }
}
