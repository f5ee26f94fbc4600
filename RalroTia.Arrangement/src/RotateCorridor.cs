using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Corridor along an arc section of the column perimeter (counter-clockwise from start to
    /// end); a rail moved along it turns with the radius.
    /// </summary>
    class RotateCorridor : ICorridor
    {
        public RotateCorridor(IArcSection section)
        {
            CenterVector = new Vector2D(section.CenterVector);
            Radius = section.Radius;
            StartVector = new Vector2D(section.StartVector);
            EndVector = new Vector2D(section.EndVector);
        }

        public Vector2D CenterVector { get; set; }

        public double Radius { get; set; }

        public Vector2D StartVector { get; set; }

        public Vector2D EndVector { get; set; }

        /// <summary>
        /// The point of the arc on the ray from the centre through p, or null when p is the centre
        /// or the ray passes outside the arc. The direction is the unit vector from that point
        /// towards p.
        /// </summary>
        public Vector2D GetPlumbPointOnSection(Vector2D p, ref Vector2D studRailDirectionPlumbPointToP)
        {
            Vector2D radial = p - CenterVector;
            if (radial.Length == 0)
            {
                return null;
            }
            double sweep = Mod360((EndVector - CenterVector).Angle - (StartVector - CenterVector).Angle);
            double angle = Mod360(radial.Angle - (StartVector - CenterVector).Angle);
            if (sweep > 0 && angle > sweep)
            {
                return null;
            }
            Vector2D plumbPoint = CenterVector + (Vector2D)radial.Direction * Radius;
            studRailDirectionPlumbPointToP = new UnitVector2D(p - plumbPoint);
            return plumbPoint;
        }

        private static double Mod360(double angle)
        {
            angle %= 360.0;
            return angle < 0 ? angle + 360.0 : angle;
        }
    }
}
