/*
 * Builds a perimeter outline around an oval column standing at a corner, offset outward by ls.
 * CreatePerimeter picks one of four corners from the signs of the X and Y edge directions. The
 * top-left builder draws one straight segment and one arc, and the other three corners reuse it
 * and then mirror or rotate every section. Wherever x differs from x1 or y differs from y1, the
 * outline is then cut through the base class Trim, first along X and then along Y.
 */
using System;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Perimeter {
    internal class PerimeterStrategy_OvalCorner_u1Star : PerimeterStrategy_Base {
        public PerimeterStrategy_OvalCorner_u1Star() { }

        /// <summary>
        /// Returns null when the model is not an IColumnOvalModel, is not at a corner, lacks either
        /// edge, or has a direction pair other than the four listed.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls) {
            // 转换为椭圆柱模型
            var oval = model as IColumnOvalModel;
            if (oval == null || oval.EdgeType != EColumnLocation.Corner) return null;
            if (oval.EdgeX != null && oval.EdgeY != null && oval.EdgeX.Direction == EMathDirection.Positive && oval.EdgeY.Direction == EMathDirection.Negative) //左上
                return CreatePerimeter_CornerTopLeft(oval, ls);
            if (oval.EdgeX != null && oval.EdgeY != null && oval.EdgeX.Direction == EMathDirection.Positive && oval.EdgeY.Direction == EMathDirection.Positive) //右上
                return CreatePerimeter_CornerTopRight(oval, ls);
            if (oval.EdgeY != null && oval.EdgeX != null && oval.EdgeX.Direction == EMathDirection.Negative && oval.EdgeY.Direction == EMathDirection.Negative) //左下
                return CreatePerimeter_CornerBottomLeft(oval, ls);
            if (oval.EdgeY != null && oval.EdgeX != null && oval.EdgeX.Direction == EMathDirection.Negative && oval.EdgeY.Direction == EMathDirection.Positive) //右下
                return CreatePerimeter_CornerBottomRight(oval, ls);
            return null;
        }

        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnOvalModel model, double ls) {
            Perimeter prm = new Perimeter();

            // b is the smaller side of the column bounds, l_2 the larger.
            double l_2 = Math.Max(model.ColumnBounds.Width, model.ColumnBounds.Height);
            double b = Math.Min(model.ColumnBounds.Width, model.ColumnBounds.Height);
            // Straight length, capped at 3*dm. Example: an 800 by 400 bound with dm 25 gives
            // min(400, 1200, 75) = 75.
            double Ls1 = Math.Min(Math.Min(l_2 - b, 3 * b), 3 * model.dm);
            // Arc length, capped at 3*dm. With b 400 and dm 25 this is min(392.7, 75) = 75.
            double LuStar = Math.Min(Math.PI / 4 * (b + 4 * model.dm), 3 * model.dm);
            // Differences below 0.0001 count as zero, and the matching trim is skipped.
            bool directionXValid = Math.Abs(model.x - model.x1) >= 0.0001;
            bool directionYValid = Math.Abs(model.y - model.y1) >= 0.0001;

            // 按椭圆长、短轴
            double v1;
            double v2;
            double Rb;

            v1 = model.x;
            v2 = model.y;
            // Rb is half the difference between x and y, so the arc centre sits on the X axis, Rb
            // from the origin.
            Rb = Math.Abs(model.x - model.y) / 2;

            // The swap leaves v1 as the larger of x and y and v2 as the smaller. Rb is symmetric,
            // so it is unchanged.
            if (v2 > v1) {
                v1 = model.y;
                v2 = model.x;
                Rb = Math.Abs(model.x - model.y) / 2;
            }

            // b1 is half the smaller dimension, so b1 + ls is the offset distance from the column
            // side.
            double b1 = v2 / 2 ; //纵向半位移

            {
                // Horizontal segment, ls beyond the column side, ending at x = Rb. That point is
                // also where the arc at 270 degrees starts, so the two sections join.
                double y2 = -(b1 + ls);
                var section = new LineSection(Rb - Ls1 / 2, y2, Rb, y2);
                prm.Sections.Add(section);
            }

            {
                // Converts arc length LuStar into degrees on a circle of diameter b + 4*dm. With
                // LuStar 75 and b + 4*dm = 500 this is about 17.19 degrees, so the arc runs from
                // 270 to about 323.6 degrees.
                double v5 = LuStar * 360 / (Math.PI * (b + 4 * model.dm));
                var arcSec = new ArcSection(Rb, 0, b1 + ls, 270, 315 + v5 / 2);
                prm.Sections.Add(arcSec);
            }

            // The outline is built with x as the longer axis. When y is longer, it is reflected to
            // lie along the other axis.
            if (model.y > model.x) {
                var mat = System.Windows.Media.Matrix.Identity;
                mat.Rotate(90);
                // Rotating by 90 and then flipping Y maps (x, y) to (-y, -x), a reflection across
                // the line y = -x.
                mat *= new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);

                foreach (var sec in prm.Sections)
                {
                    if (sec is ILineSection)
                    {
                        var line = sec as LineSection;

                        mat.TransformVector2D((Vector2D)line.DirectionVector);
                        mat.TransformVector2D((Vector2D)line.StartVector);
                        mat.TransformVector2D((Vector2D)line.EndVector);
                    }
                    else if (sec is IArcSection)
                    {
                        var arc = sec as ArcSection;

                        mat.TransformVector2D((Vector2D)arc.CenterVector);
                        mat.TransformVector2D((Vector2D)arc.StartVector);
                        mat.TransformVector2D((Vector2D)arc.EndVector);
                        // A reflection reverses the direction of travel, so swapping start and end
                        // keeps each arc running the same way it did before the reflection.
                        var x = arc.StartVector.X;
                        var y = arc.StartVector.Y;
                        arc.StartVector.X = arc.EndVector.X;
                        arc.StartVector.Y = arc.EndVector.Y;
                        arc.EndVector.X = x;
                        arc.EndVector.Y = y;
                    }
                }
            }

            // The X trim runs first, and the Y trim receives its result.
            if (directionXValid) {
                prm = TrimBladeColumnX(model, ls, prm);
            }
            if (directionYValid) {
                prm = TrimBladeColumnY(model, ls, prm);
            }
            return prm;
        }

        private IPerimeter CreatePerimeter_CornerTopRight(IColumnOvalModel model, double ls) {
            // The edge angles are negated only for the length of the top-left call and restored
            // right after it. Only the two mirrored corners do this; the rotated bottom-right
            // corner does not.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            // Mirrors across the Y axis, (x, y) to (-x, y). Arc ends are swapped below for the
            // same reason as in the top-left case.
            var mat = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);

            foreach (var sec in perimeter.Sections)
            {
                if (sec is ILineSection)
                {
                    var line = sec as ILineSection;

                    mat.TransformVector2D((Vector2D)line.DirectionVector);
                    mat.TransformVector2D((Vector2D)line.StartVector);
                    mat.TransformVector2D((Vector2D)line.EndVector);
                }
                else if (sec is IArcSection)
                {
                    var arc = sec as IArcSection;

                    mat.TransformVector2D((Vector2D)arc.CenterVector);
                    mat.TransformVector2D((Vector2D)arc.StartVector);
                    mat.TransformVector2D((Vector2D)arc.EndVector);
                    var x = arc.StartVector.X;
                    var y = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = x;
                    arc.EndVector.Y = y;
                }
            }
            return perimeter;
        }

        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnOvalModel model, double ls) {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            // Mirrors across the X axis, (x, y) to (x, -y). Arc ends are then swapped.
            var mat = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);

            foreach (var sec in perimeter.Sections)
            {
                if (sec is ILineSection)
                {
                    var line = sec as ILineSection;

                    mat.TransformVector2D((Vector2D)line.DirectionVector);
                    mat.TransformVector2D(line.StartVector);
                    mat.TransformVector2D(line.EndVector);
                }
                else if (sec is IArcSection)
                {
                    var arc = sec as IArcSection;

                    mat.TransformVector2D(arc.CenterVector);
                    mat.TransformVector2D(arc.StartVector);
                    mat.TransformVector2D(arc.EndVector);
                    var x = arc.StartVector.X;
                    var y = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = x;
                    arc.EndVector.Y = y;
                }
            }
            return perimeter;
        }

        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnOvalModel model, double ls) {
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            // A 180 degree rotation, (x, y) to (-x, -y). It keeps the direction of travel, so arc
            // ends are not swapped here.
            var mat = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);

            foreach (var sec in perimeter.Sections)
            {
                if (sec is ILineSection)
                {
                    var line = sec as ILineSection;

                    mat.TransformVector2D((Vector2D)line.DirectionVector);
                    mat.TransformVector2D(line.StartVector);
                    mat.TransformVector2D(line.EndVector);
                }
                else if (sec is IArcSection)
                {
                    var arc = sec as IArcSection;

                    mat.TransformVector2D(arc.CenterVector);
                    mat.TransformVector2D(arc.StartVector);
                    mat.TransformVector2D(arc.EndVector);
                }
            }
            return perimeter;
        }

        private Perimeter TrimBladeColumnX(IColumnRectangleModel model, double ls, Perimeter perimeter) {
            var pointC = new Vector2D();
            // a is half the gap between x and x1, and it sets the half-width of the cut line.
            double a = Math.Abs(model.x - model.x1) / 2;
            double b = model.y / 2;
            // 定义垂直切视线
            var pointE1 = new Vector2D(-a, b + ls); // E点
            var pointD1 = new Vector2D(a, b + ls);  // D点
            // After negation, E lies at (a, -(b+ls)) and D at (-a, -(b+ls)). Example: x 600, x1
            // 400, y 300 and ls 50 give E (100, -200) and D (-100, -200).
            pointE1.Negate(); // 为切视线定向
            pointD1.Negate(); // 为切视线定向
            // The cut line and the origin C are handed to the base class Trim, which returns the
            // perimeter that is used from here on.
            perimeter = Trim(perimeter, pointC, pointE1, pointD1);
            return perimeter;
        }

        private Perimeter TrimBladeColumnY(IColumnRectangleModel model, double ls, Perimeter perimeter) {
            var pointC = new Vector2D();
            // a is half the gap between y and y1. The cut line is vertical, at a distance of x/2 +
            // ls from the origin.
            double a = Math.Abs(model.y - model.y1) / 2;
            double b = model.x / 2;
            // 定义垂直切视线
            var pointE1 = new Vector2D(-b - ls, -a); // E点
            var pointD1 = new Vector2D(-b - ls, a);  // D点
            // After negation, E lies at (b+ls, a) and D at (b+ls, -a).
            pointE1.Negate(); // 为切视线定向
            pointD1.Negate(); // 为切视线定向
            perimeter = Trim(perimeter, pointC, pointE1, pointD1);
            return perimeter;
        }
    }
}
