namespace RalroTia.Perimeter
{
    using SellaVia.Math;
    using RalroTia.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Outer perimeter u_out,ef of a cruciform arrangement (EN 1992-1-1, 6.4.5 (4), Figure 6.22
    /// B): the rails stand in arms square to the column faces. Each arm is closed by a line
    /// parallel to its face, ls from the face (the last anchor plus kd), that reaches kd beyond the
    /// outermost rails of the arm on both sides; neighbouring arms are joined by straight lines.
    /// The subclasses cut the outline at the free slab edges.
    /// </summary>
    internal abstract class PerimeterStrategy_Cruciform_Base : PerimeterStrategy_Trim_Base
    {
        protected PerimeterStrategy_Cruciform_Base()
        {
        }

        /// <summary>
        /// ls is the distance from the column face to the perimeter, ls_prov the distance to the
        /// last anchor (so ls - ls_prov is kd) and sr0 the distance to the first anchor.
        /// </summary>
        public abstract IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, double sr0, double ls_prov);

        /// <summary>
        /// The closed outline around the arms, counter-clockwise. Rails are grouped into arms by
        /// their direction (within one degree of 0, 90, 180 or 270); gap points and constructive
        /// rails take no part. Null when there is no rail.
        /// </summary>
        protected Perimeter CreateArmOutline(IList<IPositionAndDirection> positionAndDirection, double ls, double kd)
        {
            var rails = positionAndDirection.Where(n => n.IsTypeOf != EPositionAndDirection.GapPoint
                && n.IsTypeOf != EPositionAndDirection.ConstructiveRail).ToList();
            var corners = new List<Vector2D>();
            for (int arm = 0; arm < 4; arm++)
            {
                double angle = arm * 90.0;
                var armRails = rails.Where(n =>
                {
                    double difference = Math.Abs(((Vector2D)n.Direction).AngleMod360 - angle);
                    return difference < 1 || difference > 359;
                }).ToList();
                if (armRails.Count == 0)
                    continue;
                // D points out of the face, T along it, counter-clockwise.
                var d = new Vector2D(1, 0);
                d.Rotate(angle);
                var t = new Vector2D(-d.Y, d.X);
                double far = armRails.Max(n => n.Position.X * d.X + n.Position.Y * d.Y) + ls;
                double first = armRails.Min(n => n.Position.X * t.X + n.Position.Y * t.Y) - kd;
                double last = armRails.Max(n => n.Position.X * t.X + n.Position.Y * t.Y) + kd;
                corners.Add(d * far + t * first);
                corners.Add(d * far + t * last);
            }
            if (corners.Count == 0)
                return null;

            var perimeter = new Perimeter();
            for (int i = 0; i < corners.Count; i++)
            {
                var start = corners[i];
                var end = corners[(i + 1) % corners.Count];
                if (VectorGeo.Distance(start, end) > 1e-6)
                    perimeter.Sections.Add(new LineSection(start, end));
            }
            return perimeter;
        }

        /// <summary>
        /// Cuts away everything beyond the free slab edge that lies r from the column face on the
        /// side of the edge's outward normal; halfExtent is the column half size in that
        /// direction.
        /// </summary>
        protected Perimeter TrimAtEdge(Perimeter perimeter, Vector2D normal, double halfExtent, double r)
        {
            // The part on the left of the trim line is removed, so the line runs with the normal
            // on its left.
            var point = normal * (halfExtent + r);
            var direction = new Vector2D(normal.Y, -normal.X);
            return TrimPerimeterOnEdge(perimeter, point, direction);
        }

        /// <summary>
        /// Outward normal of the edge: EdgeX (parallel to X) gives +Y or -Y, EdgeY gives +X or -X.
        /// </summary>
        protected static Vector2D EdgeNormal(IEdgeModel edge, bool isEdgeX)
        {
            double sign = edge.Direction == EMathDirection.Positive ? 1 : -1;
            return isEdgeX ? new Vector2D(0, sign) : new Vector2D(sign, 0);
        }
    }
}
