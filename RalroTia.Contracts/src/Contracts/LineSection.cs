using SellaVia.Math;

namespace RalroTia.Contracts
{
    /// <summary>
    /// Straight piece of a perimeter from StartVector to EndVector. The points are copies of the
    /// vectors passed in, so transforming one section in place never moves a point of another;
    /// direction and length are always taken from the current points.
    /// </summary>
    public class LineSection : ILineSection
    {
        public LineSection(Vector2D startVector, Vector2D endVector)
        {
            StartVector = new Vector2D(startVector);
            EndVector = new Vector2D(endVector);
        }

        public LineSection(double x1, double y1, double x2, double y2)
        {
            StartVector = new Vector2D(x1, y1);
            EndVector = new Vector2D(x2, y2);
        }

        public Vector2D StartVector { get; set; }

        public Vector2D EndVector { get; set; }

        /// <summary>
        /// Unit vector from start to end; the zero vector for a section of no length. A new
        /// instance on every read.
        /// </summary>
        public UnitVector2D DirectionVector
        {
            get { return new UnitVector2D(EndVector - StartVector); }
        }

        public double length
        {
            get { return VectorGeo.Distance(StartVector, EndVector); }
        }

        public override string ToString()
        {
            return "Line " + StartVector + " - " + EndVector;
        }
    }
}
