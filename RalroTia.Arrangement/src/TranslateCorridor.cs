using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Straight corridor along a line section of the column perimeter; a rail moved along it keeps
    /// standing square to the line.
    /// </summary>
    class TranslateCorridor : ITranslateCorridor
    {
        public TranslateCorridor(ILineSection section)
        {
            StartVector = new Vector2D(section.StartVector);
            EndVector = new Vector2D(section.EndVector);
        }

        public Vector2D StartVector { get; set; }

        public Vector2D EndVector { get; set; }

        /// <summary>
        /// The foot of the perpendicular from p on the line, or null when the foot lies outside
        /// the section. The direction is the unit vector from the foot towards p.
        /// </summary>
        public Vector2D GetPlumbPointOnSection(Vector2D p, ref Vector2D studRailDirectionPlumbPointToP)
        {
            Vector2D plumbPoint = VectorGeo.GetPlumbPointOnLine(StartVector, EndVector, p);
            if (plumbPoint == null)
            {
                return null;
            }
            Vector2D line = EndVector - StartVector;
            double t = ((plumbPoint.X - StartVector.X) * line.X + (plumbPoint.Y - StartVector.Y) * line.Y) / (line.Length * line.Length);
            if (t < 0 || t > 1)
            {
                return null;
            }
            studRailDirectionPlumbPointToP = new UnitVector2D(p - plumbPoint);
            return plumbPoint;
        }
    }
}
