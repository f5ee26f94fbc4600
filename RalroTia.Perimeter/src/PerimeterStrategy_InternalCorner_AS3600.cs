/*
 * Builds the control perimeter for a column in a wall corner as two straight legs offset by ls
 * from a square of side LengthOfInfluence centred on the origin. CreatePerimeter picks one of four
 * corners from the direction pair of EdgeX and EdgeY; only the top-left shape is built directly,
 * and the other three copy it through a WPF matrix that mirrors or turns every section vertex. Two
 * derived cases negate edge angles on the caller's model while the shape is built and negate them
 * back afterwards.
 */
using RalroTia.Contracts;
using System;
using SellaVia.Math;

using Extensions = SellaVia.Math.Extensions;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_InternalCorner_AS3600 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_InternalCorner_AS3600(): base() { }

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // Returns null unless the model is of type WallCorner with both edges set and one of the
            // four direction pairs handled here.
            if (!(model is IColumnInternalCornerModel cModel) || cModel.EdgeType != EColumnLocation.WallCorner)
                return null;

            // EdgeX Positive with EdgeY Negative gives top-left, both Positive top-right, both
            // Negative bottom-left, and EdgeX Negative with EdgeY Positive bottom-right; both
            // edges are null-checked first, so a missing edge gives null.
            if (cModel.EdgeX != null && cModel.EdgeY != null && cModel.EdgeX.Direction == EMathDirection.Positive && cModel.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_CornerTopLeft(cModel, ls);

            if (cModel.EdgeX != null && cModel.EdgeY != null && cModel.EdgeX.Direction == EMathDirection.Positive && cModel.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_CornerTopRight(cModel, ls);

            if (cModel.EdgeY != null && cModel.EdgeX != null && cModel.EdgeX.Direction == EMathDirection.Negative && cModel.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_CornerBottomLeft(cModel, ls);

            if (cModel.EdgeY != null && cModel.EdgeX != null && cModel.EdgeX.Direction == EMathDirection.Negative && cModel.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_CornerBottomRight(cModel, ls);

            return null;
        }

        /// <summary>
        /// With LengthOfInfluence 400, ls 100 and ReducedLengthOfInfluence 300, rx = ry = 200; the
        /// first leg runs along y = -300 from x = -100 to 300 and the second along x = 300 from y =
        /// -300 to 100, meeting at (rx + ls, -ry - ls).
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnInternalCornerModel model, double ls) {

            Perimeter p = new Perimeter();

            double rx = model.LengthOfInfluence / 2;
            double ry = model.LengthOfInfluence / 2;

            LineSection ls2;

            double dist = -(ry + ls);
            ls2 = new LineSection(rx - model.ReducedLengthOfInfluence, dist, rx + ls, dist);
            p.Sections.Add(ls2);

            dist = rx + ls;
            ls2 = new LineSection(dist, -ry - ls, dist, -ry + model.ReducedLengthOfInfluence);
            p.Sections.Add(ls2);

            return p;
        }

        private IPerimeter CreatePerimeter_CornerTopRight(IColumnInternalCornerModel model, double ls) {

            // Both edge angles are negated only around the inner call; negating a double twice
            // gives the same value back, so the model ends as it started.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            var p = CreatePerimeter_CornerTopLeft(model, ls);

            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // The matrix (-1, 0, 0, 1) mirrors across the y axis, mapping (x, y) to (-x, y).
            System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);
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
                    // A mirror reverses an arc's turning sense, so after transforming, its start
                    // and end points are exchanged.
                    var swap = @as.StartVector.X;
                    var swapy = @as.StartVector.Y;
                    @as.StartVector.X = @as.EndVector.X;
                    @as.StartVector.Y = @as.EndVector.Y;
                    @as.EndVector.X = swap;
                    @as.EndVector.Y = swapy;
                }
            }
            return p;
        }

        /// <summary>
        /// Only EdgeX's angle is negated around the call, and the matrix (1, 0, 0, -1) maps (x, y)
        /// to (x, -y), so arc ends are swapped as in the top-right case.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnInternalCornerModel model, double ls) {

            model.EdgeX.Angle *= -1;

            var p = CreatePerimeter_CornerTopLeft(model, ls);

            model.EdgeX.Angle *= -1;

            System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);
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
                    var swap = @as.StartVector.X;
                    var swapy = @as.StartVector.Y;
                    @as.StartVector.X = @as.EndVector.X;
                    @as.StartVector.Y = @as.EndVector.Y;
                    @as.EndVector.X = swap;
                    @as.EndVector.Y = swapy;
                }
            }
            return p;
        }

        /// <summary>
        /// No angles change here; the matrix (-1, 0, 0, -1) turns the shape 180 degrees, and since
        /// a rotation keeps the turning sense, arc ends are not swapped.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnInternalCornerModel model, double ls) {

            var p = CreatePerimeter_CornerTopLeft(model, ls);

            System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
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
