using SellaVia.Math;

namespace RalroTia.Contracts
{
    /// <summary>
    /// Circular arc of a perimeter about CenterVector, running counter-clockwise from StartVector
    /// to EndVector (the convention of SellaVia.Math.VectorGeo). Angles are degrees from +X. The
    /// points are copies, so a section can be transformed in place; the angles, the sweep and the
    /// length are always taken from the current points and the radius.
    /// </summary>
    public class ArcSection : IArcSection
    {
        /// <summary>
        /// Arc about center from start counter-clockwise to end.
        /// </summary>
        public ArcSection(Vector2D centerVector, Vector2D startVector, Vector2D endVector, double radius)
        {
            CenterVector = new Vector2D(centerVector);
            StartVector = new Vector2D(startVector);
            EndVector = new Vector2D(endVector);
            Radius = radius;
        }

        /// <summary>
        /// Arc about (centerX, centerY) from the start angle counter-clockwise to the end angle, in
        /// degrees: (0, 0, r, 180, 0) is the lower half circle, (0, 0, r, -90, 0) the quarter below
        /// and right of the centre.
        /// </summary>
        public ArcSection(double centerX, double centerY, double radius, double startAngle, double endAngle)
        {
            CenterVector = new Vector2D(centerX, centerY);
            Radius = radius;
            StartVector = PointAtAngle(startAngle);
            EndVector = PointAtAngle(endAngle);
        }

        public Vector2D CenterVector { get; set; }

        public double Radius { get; set; }

        public Vector2D StartVector { get; }

        public Vector2D EndVector { get; }

        /// <summary>
        /// Angle of the start point about the centre, in [0, 360).
        /// </summary>
        public double StartAngle
        {
            get { return (StartVector - CenterVector).Angle; }
        }

        /// <summary>
        /// Angle of the end point about the centre, in [0, 360).
        /// </summary>
        public double EndAngle
        {
            get { return (EndVector - CenterVector).Angle; }
        }

        /// <summary>
        /// Swept angle from start counter-clockwise to end, in [0, 360).
        /// </summary>
        public double Angle
        {
            get
            {
                double angle = (EndAngle - StartAngle) % 360.0;
                return angle < 0 ? angle + 360.0 : angle;
            }
        }

        public EMathDirection Rotation
        {
            get { return EMathDirection.Positive; }
        }

        public double length
        {
            get { return Radius * Angle * System.Math.PI / 180.0; }
        }

        public override string ToString()
        {
            return "Arc " + CenterVector + " r=" + Radius + " " + StartAngle + "° - " + EndAngle + "°";
        }

        private Vector2D PointAtAngle(double angle)
        {
            double rad = angle * System.Math.PI / 180.0;
            return new Vector2D(CenterVector.X + Radius * System.Math.Cos(rad), CenterVector.Y + Radius * System.Math.Sin(rad));
        }
    }
}
