using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Builds the two tangents from the column centre, the origin, to the outline of an opening.
    /// Each runs from the origin to the point where it touches the opening; the part of a
    /// control perimeter between them does not count.
    /// </summary>
    internal static class OpeningTangentsFactory
    {
        /// <summary>
        /// Sets Tangent1 and Tangent2 of the opening. When the origin lies inside the opening no
        /// tangent exists: both are null and the opening reports a tangent error. Every design code
        /// draws the tangents from the column centre.
        /// </summary>
        public static void AssignTangents(IOpeningModel opening, EDesignCode designCode)
        {
            Vector2D origin = new Vector2D();
            Vector2D t1 = null;
            Vector2D t2 = null;
            switch (opening.Shape)
            {
                case EOpeningShape.Circular:
                    VectorGeo.TangentToCircle(origin, opening.Center, opening.dx / 2, ref t1, ref t2);
                    break;
                case EOpeningShape.Rectangular:
                    VectorGeo.TangentToRectangle(origin, opening.Center.X - opening.dx / 2, opening.Center.Y - opening.dy / 2, opening.dx, opening.dy, 0, ref t1, ref t2);
                    break;
            }

            opening.Tangent1 = t1 == null ? null : new LineSection(new Vector2D(origin), t1);
            opening.Tangent2 = t2 == null ? null : new LineSection(new Vector2D(origin), t2);
            opening.Validation.HasTangentsError = opening.Tangent1 == null || opening.Tangent2 == null;
        }
    }
}
