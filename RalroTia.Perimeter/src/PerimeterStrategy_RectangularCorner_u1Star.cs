/*
 * Builds a short L-shaped outline around one corner of a rectangular column, offset outward by ls,
 * choosing the corner from the directions of both edges. Only the top-left builder computes
 * geometry. The other three corners reuse its result and map it with a mirror in x, a mirror in y
 * or a half turn. The two mirrors also exchange each arc's start and end after mapping, while the
 * half turn leaves them in place.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_RectangularCorner_u1Star : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularCorner_u1Star()
        {

        }

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var modelNoNull = model as IColumnRectangleModel;

            // Returns null unless the model is of type Corner with both edges set and a
            // direction pair that matches one of the four corners.
            if (modelNoNull is null || modelNoNull.EdgeType != EColumnLocation.Corner)
                return null;

            // Each branch needs both edges. X Positive with Y Negative is top-left, X Positive
            // with Y Positive is top-right, X Negative with Y Negative is bottom-left, and X
            // Negative with Y Positive is bottom-right.
            if (modelNoNull.EdgeX != null &&
                modelNoNull.EdgeY != null &&
                modelNoNull.EdgeX.Direction == EMathDirection.Positive &&
                modelNoNull.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_CornerTopLeft(modelNoNull, ls);
            else if (modelNoNull.EdgeX != null &&
                modelNoNull.EdgeY != null &&
                modelNoNull.EdgeX.Direction == EMathDirection.Positive &&
                modelNoNull.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_CornerTopRight(modelNoNull, ls);
            else if (modelNoNull.EdgeY != null &&
                modelNoNull.EdgeX != null &&
                modelNoNull.EdgeX.Direction == EMathDirection.Negative &&
                modelNoNull.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_CornerBottomLeft(modelNoNull, ls);
            else if (modelNoNull.EdgeY != null &&
                modelNoNull.EdgeX != null &&
                modelNoNull.EdgeX.Direction == EMathDirection.Negative &&
                modelNoNull.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_CornerBottomRight(modelNoNull, ls);

            return null;
        }

        /// <summary>
        /// Builds a bottom line, an optional corner arc and a vertical line around the corner at
        /// (x/2, -y/2). With x = 400, y = 300, dm = 120 and ls = 30, lateral = 360 and normal =
        /// 300, so the bottom runs from (20, -180) to (200, -180), the arc of radius 30 is centred
        /// at (200, -150), and the vertical rises at x = 230 from -150 to 0.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnRectangleModel model, double ls)
        {
            var perimeter = new Perimeter();

            var A = Math.Max(model.x, model.y);
            var B = Math.Min(model.x, model.y);
            // The longer side's length is capped by the longer side itself, four times the shorter
            // side and 3·dm. The shorter side's length is capped by the shorter side and 3·dm.
            var la_t_H = Math.Min(Math.Min(A, 4 * B), 3 * model.dm);
            var la0_t_B = Math.Min(B, 3 * model.dm);
            // The capped longer-side length goes along x when x >= y and along y otherwise. Each
            // line then takes half of its length.
            var lateral = model.x >= model.y ? la_t_H : la0_t_B;
            var normal = model.x >= model.y ? la0_t_B : la_t_H;

            var dw = lateral / 2;
            var dh = normal / 2;
            var x = model.x / 2;
            var y = model.y / 2;

            var verticalBottom = (x + ls);

            var bottom = new LineSection(x - dw, -(y + ls), x, -(y + ls));
            perimeter.Sections.Add(bottom);

            // When ls is 0.0001 or less, no arc is added and the two lines meet directly at the
            // corner.
            if (ls > 0.0001)
            {
                var right = new ArcSection(x, -y, ls, -90, 0);
                perimeter.Sections.Add(right);
            }

            var left = new LineSection(verticalBottom, -y, verticalBottom, -y + dh);
            perimeter.Sections.Add(left);

            return perimeter;
        }
        /// <summary>
        /// Negates both edge angles around the top-left build and negates them back afterwards,
        /// then mirrors the result in x with (-1, 0, 0, 1).
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopRight(IColumnRectangleModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var matrix = new Matrix(-1, 0, 0, 1, 0, 0);

            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    var lineSection = section as ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    var arcSection = section as IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);

                    // After the mirror, each arc's start and end vectors are exchanged coordinate
                    // by coordinate, using temp and temp1 to hold the old start.
                    var temp = arcSection.StartVector.X;
                    var temp1 = arcSection.StartVector.Y;
                    arcSection.StartVector.X = arcSection.EndVector.X;
                    arcSection.StartVector.Y = arcSection.EndVector.Y;
                    arcSection.EndVector.X = temp;
                    arcSection.EndVector.Y = temp1;
                }
            }

            return perimeter;
        }
        /// <summary>
        /// Uses the same angle negation and restore as the top-right builder, but mirrors in y with
        /// (1, 0, 0, -1) and likewise exchanges each arc's start and end.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnRectangleModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var matrix = new Matrix(1, 0, 0, -1, 0, 0);

            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    var lineSection = section as ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    var arcSection = section as IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);

                    var temp = arcSection.StartVector.X;
                    var temp1 = arcSection.StartVector.Y;
                    arcSection.StartVector.X = arcSection.EndVector.X;
                    arcSection.StartVector.Y = arcSection.EndVector.Y;
                    arcSection.EndVector.X = temp;
                    arcSection.EndVector.Y = temp1;
                }
            }
            return perimeter;
        }
        /// <summary>
        /// Turns the top-left shape by a half turn without touching the edge angles. Because this
        /// is a rotation, arc start and end keep their order.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnRectangleModel model, double ls)
        {
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            var matrix = new Matrix(-1, 0, 0, -1, 0, 0);

            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    var lineSection = section as ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    var arcSection = section as IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);
                }
            }

            return perimeter;
        }
    }
}
