/*
 * Builds an open control perimeter, offset ls from the face, around a circular column that sits on
 * one free edge. The shape is built in one frame with the edge on the +y side: two legs run toward
 * the edge and an arc of radius Radius + ls about the origin closes the far side, or a tilted
 * variant is used when the edge is slanted. The other three edge directions reuse that shape and
 * move every section vertex with a WPF matrix. The left and right cases briefly move EdgeY into
 * EdgeX on the caller's model.
 */
using RalroTia.Contracts;
using SellaVia.Math;
using System;

using Extensions = SellaVia.Math.Extensions;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_CircularEdge_AS3600 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_CircularEdge_AS3600(): base() { }

        /// <summary>
        /// Returns null unless the model is a circular column of type Edge with exactly
        /// one of EdgeX or EdgeY set; two edges, or a direction outside the four handled, also give
        /// null.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            if (!(model is IColumnCircleModel cModel) || cModel.EdgeType != EColumnLocation.Edge)
                return null;

            // The case is chosen by which edge is set and its direction; only EdgeX Positive is
            // built directly, and the other three are derived from it.
            if (cModel.EdgeX != null && cModel.EdgeY == null && cModel.EdgeX.Direction == EMathDirection.Positive)
                return CreatePerimeter_EdgeTop(cModel, ls);
            

            if (cModel.EdgeX != null && cModel.EdgeY == null && cModel.EdgeX.Direction == EMathDirection.Negative)
                return CreatePerimeter_EdgeBottom(cModel, ls);

            if (cModel.EdgeY != null && cModel.EdgeX == null && cModel.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_EdgeLeft(cModel, ls);

            if (cModel.EdgeY != null && cModel.EdgeX == null && cModel.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_EdgeRight(cModel, ls);

            return null;
        }

        /// <summary>
        /// With Radius 200, ls 100 and EdgeX.r 50, dist is -300, so the legs run from (-300, 0) to
        /// (-300, 250) and from (300, 0) to (300, 250), joined by the radius-300 arc between 180
        /// and 0 degrees.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop(IColumnCircleModel model, double ls) {

            // Only an absolute Angle above 0.1 counts as slanted.
            if (Math.Abs(model.EdgeX.Angle) > 0.1)
                return CreatePerimeter_SlantingEdgeTop(model, ls);

            Perimeter p = new Perimeter();

            var r = model.Radius;
            double dist = -(r + ls);

            LineSection ls2;
            ArcSection as2;

            ls2 = new LineSection(dist, 0, dist, r + model.EdgeX.r);
            p.Sections.Add(ls2);
            as2 = new ArcSection(0, 0, r + ls, 180, 0);
            p.Sections.Add(as2);

            dist = -dist;
            ls2 = new LineSection(dist, 0, dist, r + model.EdgeX.r);
            p.Sections.Add(ls2);

            return p;
        }

        /// <summary>
        /// C is on the edge at height Radius + |EdgeX.r|; W starts 100 along x from C and is turned
        /// about C by Angle, so C–W follows the slanted edge and WC is its unit direction.
        /// </summary>
        private IPerimeter CreatePerimeter_SlantingEdgeTop(IColumnCircleModel model, double ls) {

            Perimeter p = new Perimeter();

            var r = model.Radius;
            Vector2D E = new Vector2D();
            Vector2D C = new Vector2D(0, r + Math.Abs(model.EdgeX.r));
            Vector2D W = new Vector2D(100, r + Math.Abs(model.EdgeX.r));
            W.RotateAt(model.EdgeX.Angle, C);
            var WC = new UnitVector2D(W - C);
            var CO = VectorGeo.GetPlumbPointOnLine(C, W, E);
            // OX has CO's length and the reverse direction, so it equals -CO.
            var OX = new Vector2D(CO);
            OX.Normalize();
            OX.Negate();
            OX *= CO.Length;

            // P1 is CO moved Radius + ls along -WC, so P2 = P1 - CO = -WC·(Radius + ls) has length
            // Radius + ls and the leg ends on the arc's circle; the second leg does the same along
            // +WC.
            var P1 = CO - (Vector2D)WC * (ls + r);
            var P2 = P1 + OX;
            LineSection ls1 = new LineSection(P1.X, P1.Y, P2.X, P2.Y);
            p.Sections.Add(ls1);

            P1 = CO + (Vector2D)WC * (ls + r);
            P2 = P1 + OX;
            var ls2 = new LineSection(P1.X, P1.Y, P2.X, P2.Y);
            p.Sections.Add(ls2);

            // Sections here are ordered leg, leg, arc, unlike the straight case.
            var as2 = new ArcSection(0, 0, r + ls, ls1.EndVector.Angle, ls2.EndVector.Angle);
            p.Sections.Add(as2);

            return p;
        }

        private IPerimeter CreatePerimeter_EdgeBottom(IColumnCircleModel model, double ls) {

            var p = CreatePerimeter_EdgeTop(model, ls);

            // The matrix (-1, 0, 0, -1) maps (x, y) to (-x, -y), turning the top shape 180
            // degrees.
            System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var section in p.Sections) {
                if (section is ILineSection) {
                    var line = section as ILineSection;
                    // The return value of Extensions.TransformVector2D is not used, so the result
                    // rests on that call changing the section's own vectors.
                    Extensions.TransformVector2D(matrix, (Vector2D)line.DirectionVector);
                    Extensions.TransformVector2D(matrix, line.StartVector);
                    Extensions.TransformVector2D(matrix, line.EndVector);
                }
                else if (section is IArcSection) {
                    var @as = section as IArcSection;
                    Extensions.TransformVector2D(matrix, @as.CenterVector);
                    Extensions.TransformVector2D(matrix, @as.StartVector);
                    Extensions.TransformVector2D(matrix, @as.EndVector);
                }
            }
            return p;
        }

        private IPerimeter CreatePerimeter_EdgeLeft(IColumnCircleModel model, double ls) {

            // EdgeY is moved into EdgeX so the top-edge builder reads it, then put back before the
            // sections are turned; rotating 90 degrees maps (0, a) to (-a, 0), moving the edge
            // side from +y to -x.
            var edgeModel = model.EdgeY;
            model.EdgeX = edgeModel;
            model.EdgeY = null;

            var p = CreatePerimeter_EdgeTop(model, ls);

            model.EdgeX = null;
            model.EdgeY = edgeModel;

            System.Windows.Media.Matrix matrix = System.Windows.Media.Matrix.Identity;
            matrix.Rotate(90);

            foreach (var section in p.Sections) {
                if (section is ILineSection) {
                    var line = section as ILineSection;
                    Extensions.TransformVector2D(matrix, (Vector2D)line.DirectionVector);
                    Extensions.TransformVector2D(matrix, line.StartVector);
                    Extensions.TransformVector2D(matrix, line.EndVector);
                }
                else if (section is IArcSection) {
                    var @as = section as IArcSection;
                    Extensions.TransformVector2D(matrix, @as.CenterVector);
                    Extensions.TransformVector2D(matrix, @as.StartVector);
                    Extensions.TransformVector2D(matrix, @as.EndVector);
                }
            }

            return p;
        }

        private IPerimeter CreatePerimeter_EdgeRight(IColumnCircleModel model, double ls) {

            var edgeModel = model.EdgeY;
            model.EdgeX = edgeModel;
            model.EdgeY = null;

            var p = CreatePerimeter_EdgeTop(model, ls);

            model.EdgeX = null;
            model.EdgeY = edgeModel;

            System.Windows.Media.Matrix matrix = System.Windows.Media.Matrix.Identity;
            matrix.Rotate(90);
            // Adding the 180 degree turn makes 270 degrees in total, so (0, a) lands on (a, 0).
            matrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0) * matrix;
            foreach (var section in p.Sections) {
                if (section is ILineSection) {
                    var line = section as ILineSection;
                    Extensions.TransformVector2D(matrix, (Vector2D)line.DirectionVector);
                    Extensions.TransformVector2D(matrix, line.StartVector);
                    Extensions.TransformVector2D(matrix, line.EndVector);
                }
                else if (section is IArcSection) {
                    var @as = section as IArcSection;
                    Extensions.TransformVector2D(matrix, @as.CenterVector);
                    Extensions.TransformVector2D(matrix, @as.StartVector);
                    Extensions.TransformVector2D(matrix, @as.EndVector);
                }
            }

            return p;
        }
    }
}
