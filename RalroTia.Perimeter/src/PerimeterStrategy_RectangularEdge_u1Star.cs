/*
 * Builds an open reduced control perimeter for a rectangular column at a slab edge, made of line
 * and arc sections offset by ls from the column outline. CreatePerimeter checks the model type and
 * which single edge reference is set, then picks one of four builders. Only
 * CreatePerimeter_EdgeTop computes geometry. The bottom, left and right cases call it and then
 * turn the resulting sections about the origin with a WPF Matrix. The left and right cases change
 * the model's x/x1, y/y1 and edge references while the call runs and restore them afterwards.
 */
using System;
using System.Windows.Media;

using SellaVia.Math;

using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 此类沿矩形柱的板边布置周边降低环线
    /// </summary>
    internal class PerimeterStrategy_RectangularEdge_u1Star : PerimeterStrategy_Base
    {
        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        public PerimeterStrategy_RectangularEdge_u1Star()
        {
        }

        #endregion // Constructors

        #region Methods Of The Class

        /// <summary>
        /// 实际生成周边降低环线的类
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // Any model that is not a rectangular column, or whose inner edge type is not Edge,
            // yields null rather than an exception.
            IColumnRectangleModel rectModel = model as IColumnRectangleModel;
            if (rectModel == null || rectModel.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;

            // Exactly one of EdgeX and EdgeY must be set, and its direction picks the case. EdgeX
            // Positive gives the base shape and EdgeX Negative the 180-degree turn. EdgeY Negative
            // and EdgeY Positive give the two rotated shapes.
            if (rectModel.InnerPerimeterAdditionalProperties.EdgeX != null 
                && rectModel.InnerPerimeterAdditionalProperties.EdgeY == null
                && rectModel.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_EdgeTop(rectModel, ls);
            }
            if (rectModel.InnerPerimeterAdditionalProperties.EdgeX != null
                && rectModel.InnerPerimeterAdditionalProperties.EdgeY == null
                && rectModel.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                return CreatePerimeter_EdgeBottom(rectModel, ls);
            }
            if (rectModel.InnerPerimeterAdditionalProperties.EdgeY != null
                && rectModel.InnerPerimeterAdditionalProperties.EdgeX == null
                && rectModel.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {

                return CreatePerimeter_EdgeLeft(rectModel, ls);
            }
            if (rectModel.InnerPerimeterAdditionalProperties.EdgeY != null
                && rectModel.InnerPerimeterAdditionalProperties.EdgeX == null
                && rectModel.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePerimeter_EdgeRight(rectModel, ls);
            }

            // Reached when both edges or neither edge is set, or when the direction is neither
            // Positive nor Negative; callers then get null.
            return null;
        }

        /// <summary>
        /// 生成周边降低环线
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        private IPerimeter CreatePerimeter_EdgeTop(IColumnRectangleModel model, double ls)
        {
            Perimeter perimeter = new Perimeter();

            double u1Star;
            // u1Star is the length kept on each side line. Example: x = 0.3, y = 0.5, dm = 0.2
            // takes this branch and gives min(min(0.5, 1.2), 0.6) / 2 = 0.25. With x = 0.5 and y =
            // 0.3 the else branch gives min(0.3, 0.6) / 2 = 0.15.
            if (model.y >= model.x)
            {
                u1Star = Math.Min(Math.Min(model.y, 4.0 * model.x), 3.0 * model.dm) / 2.0;
            }
            else
            {
                u1Star = Math.Min(model.y, 3.0 * model.dm) / 2.0;
            }

            // Coordinates are centred on the column, so its corners sit at (±xp, ±yp).
            double xp = model.x / 2.0;
            double yp = model.y / 2.0;

            // 周长 Line Section 1
            LineSection section;
            // When x1 equals x within 0.0001, a single line spans the full width at y = -(yp +
            // ls). Otherwise two pieces of length x1/2 are kept at the ends, leaving a gap of x -
            // x1 in the middle. Example: x = 0.4 and x1 = 0.3 give pieces from -0.2 to -0.05 and
            // from 0.05 to 0.2.
            if (Math.Abs(model.x - model.x1) < 0.0001)
            {
                double coord = -(yp + ls);
                section = new LineSection(-xp, coord, xp, coord);
                perimeter.Sections.Add(section);
            }
            else
            {
                double xm = model.x1 / 2.0;
                double coord = -(yp + ls);

                // 区段 left
                section = new LineSection(-xp, coord, -xp + xm, coord);
                perimeter.Sections.Add(section);

                // 区段 right
                section = new LineSection(xp - xm, coord, xp, coord);
                perimeter.Sections.Add(section);
            }

            // 周长 Line Section 2
            double xpp = -(xp + ls);
            // Side lines run at x = ±(xp + ls), starting at the corner level -yp and rising by
            // u1Star. Nothing is drawn on the +y side, so the perimeter stays open.
            section = new LineSection(xpp, -yp, xpp, -yp + u1Star);
            perimeter.Sections.Add(section);

            // 周长 Line Section 3
            xpp = -xpp;
            section = new LineSection(xpp, -yp, xpp, -yp + u1Star);
            perimeter.Sections.Add(section);

            // Close
            if (ls > 0.0001)
            {
                // Quarter arcs of radius ls, centred on the two -y corners, join each side line to
                // the bottom line. For ls at or below 0.0001 they are left out, and the lines then
                // meet at the corners directly.
                ArcSection arcSection = new ArcSection(-xp, -yp, ls, 180.0, 270.0);
                perimeter.Sections.Add(arcSection);
                arcSection = new ArcSection(xp, -yp, ls, -90.0, 0.0);
                perimeter.Sections.Add(arcSection);
            }

            // Final step
            return perimeter;
        }

        /// <summary>
        /// 生成周边降低环线（Edge 为下部）
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        private IPerimeter CreatePerimeter_EdgeBottom(IColumnRectangleModel model, double ls)
        {
            // The base shape is built first, and then the vectors of its sections are passed
            // through the matrix; no new perimeter is made.
            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            // This matrix negates both coordinates, a 180-degree turn about the column centre,
            // which moves the open shape from the -y side to the +y side. Example: a start point
            // (-0.2, -0.35) becomes (0.2, 0.35).
            Matrix mat = new Matrix(-1.0, 0.0, 0.0, -1.0, 0.0, 0.0);
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    // The direction, start and end vectors are all transformed, so a line's
                    // orientation matches its new end points. For arcs the centre takes the place
                    // of the direction.
                    mat.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    mat.TransformVector2D(lineSection.StartVector);
                    mat.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    mat.TransformVector2D(arcSection.CenterVector);
                    mat.TransformVector2D(arcSection.StartVector);
                    mat.TransformVector2D(arcSection.EndVector);
                }
            }
            return perimeter;
        }

        /// <summary>
        /// 生成周边降低环线（Edge 为左侧）
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        private IPerimeter CreatePerimeter_EdgeLeft(IColumnRectangleModel model, double ls)
        {
            // The model is changed so that CreatePerimeter_EdgeTop sees the y edge as an x edge
            // and the y measures as x measures. The edge and the sizes are put back right after
            // the call.
            IEdgeModel edgeY = model.InnerPerimeterAdditionalProperties.EdgeY;
            model.InnerPerimeterAdditionalProperties.EdgeX = edgeY;
            model.InnerPerimeterAdditionalProperties.EdgeY = null;

            double tempxMeasure = model.x;
            double tempx1Measure = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = tempxMeasure;
            model.y1 = tempx1Measure;

            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            model.InnerPerimeterAdditionalProperties.EdgeX = null;
            model.InnerPerimeterAdditionalProperties.EdgeY = edgeY;

            // Order matters here: model.x still holds the original y, so it must be copied back
            // into y before x is restored from the saved value.
            model.y = model.x;
            model.y1 = model.x1;
            model.x = tempxMeasure;
            model.x1 = tempx1Measure;

            // rotate
            Matrix mat = Matrix.Identity;
            // A 90-degree rotation turns the shape, built along the swapped axes, back onto the
            // real column axes.
            mat.Rotate(90.0);
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    mat.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    mat.TransformVector2D(lineSection.StartVector);
                    mat.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    mat.TransformVector2D(arcSection.CenterVector);
                    mat.TransformVector2D(arcSection.StartVector);
                    mat.TransformVector2D(arcSection.EndVector);
                }
            }

            return perimeter;
        }

        /// <summary>
        /// 生成周边降低环线（Edge 为右侧）
        /// </summary>
        /// <param name="model">几何模型</param>
        /// <param name="ls">相对荷载作用外边界的距离</param>
        /// <returns>生成的周边降低环线</returns>
        private IPerimeter CreatePerimeter_EdgeRight(IColumnRectangleModel model, double ls)
        {
            IEdgeModel edgeY = model.InnerPerimeterAdditionalProperties.EdgeY;
            model.InnerPerimeterAdditionalProperties.EdgeX = edgeY;
            model.InnerPerimeterAdditionalProperties.EdgeY = null;

            double tempxMeasure = model.x;
            double tempx1Measure = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = tempxMeasure;
            model.y1 = tempx1Measure;

            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            model.InnerPerimeterAdditionalProperties.EdgeX = null;
            model.InnerPerimeterAdditionalProperties.EdgeY = edgeY;

            model.y = model.x;
            model.y1 = model.x1;
            model.x = tempxMeasure;
            model.x1 = tempx1Measure;

            // rotate
            Matrix mat = Matrix.Identity;
            mat.Rotate(90.0);
            // Combining the 90-degree rotation with the 180-degree turn of the bottom case gives a
            // 270-degree rotation, so this result is the left case's shape turned half around.
            mat = new Matrix(-1.0, 0.0, 0.0, -1.0, 0.0, 0.0) * mat;
            foreach (ISection section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    mat.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    mat.TransformVector2D(lineSection.StartVector);
                    mat.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    mat.TransformVector2D(arcSection.CenterVector);
                    mat.TransformVector2D(arcSection.StartVector);
                    mat.TransformVector2D(arcSection.EndVector);
                }
            }

            return perimeter;
        }

        #endregion // Methods Of The Class
    }
}
