/*
 * Builds the offset perimeter around a circular column at a corner: two straight pieces along the
 * corner's edges joined by an arc of radius Radius + ls about the origin. CreatePerimeter picks
 * one of four corners from the directions of EdgeX and EdgeY. It returns null for other models,
 * non-corner columns or a missing edge. Only the top-left shape is built directly, square or
 * slanted depending on the edge angles, and the other three corners reflect or turn that result
 * with a matrix. The two reflected cases negate the model's edge angles for the duration of the
 * build and swap the arc ends afterwards.
 */
using RalroTia.Contracts;
using System;
using System.Windows.Media;
using SellaVia.Math;
using ts = SellaVia.Math.Extensions;
using hdmath = SellaVia.Math;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Strategy implementation for calculating the perimeter of a circular column.
    /// </summary>
    internal class PerimeterStrategy_CircularCorner_AS3600 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_CircularCorner_AS3600():base()
        {
        }

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var columnModel = model as IColumnCircleModel;
            if (columnModel == null || columnModel.EdgeType != EColumnLocation.Corner)
                return null;

            if (columnModel.EdgeX != null && columnModel.EdgeY != null && columnModel.EdgeX.Direction == EMathDirection.Positive && columnModel.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_CornerTopLeft(columnModel, ls);
            }
            else if (columnModel.EdgeX != null && columnModel.EdgeY != null && columnModel.EdgeX.Direction == EMathDirection.Positive && columnModel.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_CornerTopRight(columnModel, ls);
            }
            else if (columnModel.EdgeY != null && columnModel.EdgeX != null && columnModel.EdgeX.Direction == EMathDirection.Negative && columnModel.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_CornerBottomLeft(columnModel, ls);
            }
            else if (columnModel.EdgeY != null && columnModel.EdgeX != null && columnModel.EdgeX.Direction == EMathDirection.Negative && columnModel.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_CornerBottomRight(columnModel, ls);
            }

            return null;
        }

        /// <summary>
        /// Edge angles up to 0.1 in magnitude count as square and use fixed axis-aligned lines; any
        /// larger angle goes to the slanted construction.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnCircleModel model, double ls)
        {
            // 微小面積 且方正
            if (Math.Abs(model.EdgeX.Angle) > 0.1 || Math.Abs(model.EdgeY.Angle) > 0.1)
            {
                return CreatePerimeter_SlantingCornerTopLeft(model, ls);
            }

            var perimeter = new Perimeter();

            // top
            double r = model.Radius;
            ILineSection tsec;
            // Example: r = 200, ls = 50 and EdgeY.r = 100 give a line at y = -250 running from x =
            // -300 to 0, which ends on the arc's circle.
            double topY = -(r + ls);
            tsec = new LineSection(-r - model.EdgeY.r, topY, 0, topY);
            perimeter.Sections.Add(tsec);

            // arc

            IArcSection arcSection = new ArcSection(0, 0, r + ls, 270, 0);
            perimeter.Sections.Add(arcSection);

            // right
            double rightX = r + ls;
            // Starts at (r + ls, 0), also on the arc's circle, and runs up to r + EdgeX.r. With
            // EdgeX.r = 80 the line runs from (250, 0) to (250, 280).
            tsec = new LineSection(rightX, 0, rightX, r + model.EdgeX.r);
            perimeter.Sections.Add(tsec);

            return perimeter;
        }

        private IPerimeter CreatePerimeter_SlantingCornerTopLeft(IColumnCircleModel model, double ls)
        {
            // 微小面積 且歪斜
            Perimeter perimeter = new Perimeter();

            double r = model.Radius;
            var cp = new Vector2D();
            
            // Left
            var sp = new Vector2D(-r-Math.Abs(model.EdgeY.r), 0); // 平行Y軸的線
            // The left edge begins as a vertical line at x = -r - |EdgeY.r| and is turned about
            // its start point by EdgeY.Angle.
            var ep = new Vector2D(-r-Math.Abs(model.EdgeY.r), 100);
            ep.RotateAt(model.EdgeY.Angle, sp);

            var edgeLDir = new hdmath.UnitVector2D(ep - sp);
            // Foot of the perpendicular from the centre onto the edge line.
            var plumbPointOnLeft = hdmath.VectorGeo.GetPlumbPointOnLine(sp, ep, cp);
            
            // leftEdgeDir ends up equal to the negated foot point. Adding it to any point on the
            // edge line shifts that point onto the parallel line through the centre.
            var leftEdgeDir = new Vector2D(plumbPointOnLeft);
            leftEdgeDir.Normalize();
            leftEdgeDir.Negate();
            leftEdgeDir *= plumbPointOnLeft.Length;

            // leftV lies on the edge, r + ls back from the foot, and topV equals -edgeLDir·(r +
            // ls), on the arc's circle. At angle 0 with r = 200, ls = 50 and EdgeY.r = 100, the
            // foot is (-300, 0), leftV is (-300, -250) and topV is (0, -250), the same line as the
            // square case.
            Vector2D leftV = plumbPointOnLeft - (Vector2D)edgeLDir * (ls + r);
            Vector2D topV = leftV + leftEdgeDir;
            ILineSection leftSec = new LineSection(leftV.X, leftV.Y, topV.X, topV.Y);
            perimeter.Sections.Add(leftSec);

            // Top
            var sp1 = new Vector2D(0, r + Math.Abs(model.EdgeX.r)); // 平行X軸的線
            // The top edge begins as a horizontal line at y = r + |EdgeX.r| and is turned by
            // EdgeX.Angle.
            var ep1 = new Vector2D(100, r + Math.Abs(model.EdgeX.r));
            ep1.RotateAt(model.EdgeX.Angle, sp1);

            var edgeTDir = new hdmath.UnitVector2D(ep1 - sp1);
            var plumbPointOnTop = hdmath.VectorGeo.GetPlumbPointOnLine(sp1, ep1, cp);

            var topEdgeDir = new Vector2D(plumbPointOnTop);
            topEdgeDir.Normalize();
            topEdgeDir.Negate();
            topEdgeDir *= plumbPointOnTop.Length;

            // Here the step goes forward along the edge, so at angle 0 the segment runs from (r +
            // ls, r + |EdgeX.r|) down to (r + ls, 0) on the circle.
            leftV = plumbPointOnTop + (Vector2D)edgeTDir * (ls + r);
            topV = leftV + topEdgeDir;
            ILineSection topSec = new LineSection(leftV.X, leftV.Y, topV.X, topV.Y);
            perimeter.Sections.Add(topSec);

            // Both lines end on the circle of radius r + ls, so the arc takes the angles of those
            // end points; it is added after the two lines.
            IArcSection arcSection = new ArcSection(0, 0, r + ls, leftSec.EndVector.Angle, topSec.EndVector.Angle);
            perimeter.Sections.Add(arcSection);

            return perimeter;
        }

        private IPerimeter CreatePerimeter_CornerTopRight(IColumnCircleModel model, double ls)
        {
            // A mirror reverses the sense of rotation, so the angles are negated before building
            // and the mirrored edges come out at their real angles. They are negated back right
            // after, so the caller's model keeps its values.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls) as Perimeter;
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // With Matrix(m11, m12, m21, m22, offsetX, offsetY), this maps x to -x, reflecting the
            // top-left shape across the Y axis.
            Matrix matrix = new Matrix(-1, 0, 0, 1, 0, 0);
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection slineSec = section as ILineSection;
                    ts.TransformVector2D(matrix, (Vector2D)slineSec.DirectionVector);
                    ts.TransformVector2D(matrix, slineSec.StartVector);
                    ts.TransformVector2D(matrix, slineSec.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection aSec = section as IArcSection;

                    ts.TransformVector2D(matrix, aSec.CenterVector);
                    ts.TransformVector2D(matrix, aSec.StartVector);
                    ts.TransformVector2D(matrix, aSec.EndVector);

                    // 反轉走向 變成逆時針
                    double tempX = aSec.StartVector.X;
                    double tempY = aSec.StartVector.Y;

                    aSec.StartVector.X = aSec.EndVector.X;
                    aSec.StartVector.Y = aSec.EndVector.Y;

                    aSec.EndVector.X = tempX;
                    aSec.EndVector.Y = tempY;
                }
            }

            return perimeter;
        }

        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnCircleModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls) as Perimeter;
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            // Maps y to -y, a reflection across the X axis, so the same angle negation around the
            // build and the same arc-end swap as the top-right case are needed.
            Matrix matrix = new Matrix(1, 0, 0, -1, 0, 0);
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection slineSec = section as ILineSection;
                    ts.TransformVector2D(matrix, (Vector2D)slineSec.DirectionVector);
                    ts.TransformVector2D(matrix, slineSec.StartVector);
                    ts.TransformVector2D(matrix, slineSec.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection aSec = section as IArcSection;

                    ts.TransformVector2D(matrix, aSec.CenterVector);
                    ts.TransformVector2D(matrix, aSec.StartVector);
                    ts.TransformVector2D(matrix, aSec.EndVector);

                    // 反轉走向 變成逆時針
                    double tempX = aSec.StartVector.X;
                    double tempY = aSec.StartVector.Y;

                    aSec.StartVector.X = aSec.EndVector.X;
                    aSec.StartVector.Y = aSec.EndVector.Y;

                    aSec.EndVector.X = tempX;
                    aSec.EndVector.Y = tempY;
                }
            }

            return perimeter;
        }

        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnCircleModel model, double ls)
        {

            // The matrix below negates both axes, a half turn that keeps the sense of rotation.
            // Neither the edge angles nor the arc ends need changing.
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls) as Perimeter;
            Matrix matrix = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection slineSec = section as ILineSection;

                    ts.TransformVector2D(matrix, (Vector2D)slineSec.DirectionVector);
                    ts.TransformVector2D(matrix, slineSec.StartVector);
                    ts.TransformVector2D(matrix, slineSec.EndVector);
                    
                }
                else if (section is IArcSection)
                {
                    IArcSection aSec = section as IArcSection;

                    ts.TransformVector2D(matrix, aSec.CenterVector);
                    ts.TransformVector2D(matrix, aSec.StartVector);
                    ts.TransformVector2D(matrix, aSec.EndVector);
                }
            }

            return perimeter;
        }
    }
}
