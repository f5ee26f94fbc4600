/*
 * Builds the control perimeter for a circular column at a reentrant corner with walls at top and
 * left, overriding that case of the rectangular reentrant-corner strategy. From corner point N it
 * finds the tangents to the circle of radius Radius + ls, picks for each side a tangent or an
 * axis-parallel line, joins them with two arcs meeting at angle 0, and passes the result to
 * CutOutTheCorner.
 */
using RalroTia.Contracts;
using SellaVia.Math;
using System;

using Extensions = SellaVia.Math.Extensions;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_CircularReentrantCorner_AS3600 : PerimeterStrategy_RectangularReentrantCorner
    {
        public PerimeterStrategy_CircularReentrantCorner_AS3600(): base() { }

        protected override IPerimeter CreatePerimeter_CornerTopLeft(IGeometryModel model, double ls) {

            if (!(model is IColumnCircleModel cModel))
                return null;

            // EdgeX and EdgeY must both be set, as they are read directly here.
            var N = new Vector2D(-cModel.Radius, cModel.Radius);
            N.Translate(-cModel.EdgeY.r, cModel.EdgeX.r);
            var B = new Vector2D();
            Vector2D A = null, S =  null;
            // A and S stay null when no tangent is found; if origin B lies right of A→S they are
            // swapped, so S serves the first side and A the second.
            VectorGeo.TangentToCircle(N, B, cModel.Radius + ls, ref A, ref S);
            double P1_angle =  180, P2_angle = 90;
            if (A != null && S != null && VectorGeo.IsPointOnRightSide(B, A, S)) {
                var temp = A;
                A = S;
                S = temp;
            }

            IPerimeter p = new Perimeter();
            double r = cModel.d / 2;

            LineSection ls2;
            // && binds tighter than ||, so a null S alone forces the vertical line at x = -(r +
            // ls).
            if (-ls + cModel.EdgeY.r <= 0 && N.Y >= 0 || S == null) {
                var dist = -(r + ls);
                ls2 = new LineSection(dist, N.Y, dist, 0);
            }
            else if ((N - S).AngleMod360 > 180) {
                P1_angle = 270;
                ls2 = new LineSection(N.X, -(r + ls), 0, -(r + ls));
            }
            else {
                ls2 = new LineSection(N.X, N.Y, S.X, S.Y);
                P1_angle = S.Angle;
            }
            p.Sections.Add(ls2);
            var as2 = new ArcSection(0, 0, r + ls, P1_angle, 0);
            p.Sections.Add(as2);

            if (ls - cModel.EdgeX.r >= 0 && N.X < 0 || A == null) {
                var dist = r + ls;
                ls2 = new LineSection(N.X, dist, 0, dist);
            }
            else if ((N - A).AngleMod360 < 90) {
                ls2 = new LineSection(r + ls, 0, r + ls, N.Y);
                P2_angle = 0;
            }
            else {
                ls2 = new LineSection(N.X, N.Y, A.X, A.Y);
                P2_angle = A.Angle;
            }
            as2 = new ArcSection(0, 0, r + ls, 0, P2_angle);
            p.Sections.Add(as2);
            p.Sections.Add(ls2);

            // The corner passed on is (-r - EdgeY.r, r + EdgeX.r) with size 2·ls + |EdgeX.r| +
            // |EdgeY.r|.
            CutOutTheCorner(ref p, new Vector2D(-r - cModel.EdgeY.r, r + cModel.EdgeX.r), 2 * ls + Math.Abs(cModel.EdgeX.r) + Math.Abs(cModel.EdgeY.r));

            return p;
        }
    }
}
