/*
 * Builds the control perimeter around a rectangular column at a slab corner, as straight line
 * sections offset ls from the column faces, with the column centred at the origin. CreatePerimeter
 * accepts only a rectangular model whose EdgeType is Corner, and it picks one of four builders
 * from the directions of EdgeX and EdgeY. Only the top-left shape is computed from the dimensions.
 * The other three builders create that shape and then reflect or rotate every section, so a change
 * to the shape itself belongs in the top-left builder.
 */
using RalroTia.Contracts;
using System;
using SellaVia.Math;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_RectangularCorner_AS3600 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularCorner_AS3600() : base()
        {

        }
        /// <summary>
        /// Every branch needs both EdgeX and EdgeY, so a corner model missing either one gets null,
        /// just as a non-corner model does. EdgeX Positive means top and EdgeX Negative means
        /// bottom; EdgeY Negative means left and EdgeY Positive means right.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            if (!(model is IColumnRectangleModel modelRec &&
                modelRec.EdgeType == EColumnLocation.Corner))
            { return null; };

            if (modelRec.EdgeX != null && modelRec.EdgeY != null &&
                modelRec.EdgeX.Direction == EMathDirection.Positive &&
                modelRec.EdgeY.Direction == EMathDirection.Negative)
            { return CreatePerimeter_CornerTopLeft(modelRec, ls); }

            if (modelRec.EdgeX != null && modelRec.EdgeY != null &&
                modelRec.EdgeX.Direction == EMathDirection.Positive &&
                modelRec.EdgeY.Direction == EMathDirection.Positive)
            { return CreatePerimeter_CornerTopRight(modelRec, ls); }

            if (modelRec.EdgeY != null && modelRec.EdgeX != null &&
                modelRec.EdgeX.Direction == EMathDirection.Negative &&
                modelRec.EdgeY.Direction == EMathDirection.Negative)
            { return CreatePerimeter_CornerBottomLeft(modelRec, ls); }

            if (modelRec.EdgeY != null && modelRec.EdgeX != null &&
                modelRec.EdgeX.Direction == EMathDirection.Negative &&
                modelRec.EdgeY.Direction == EMathDirection.Positive)
            { return CreatePerimeter_CornerBottomRight(modelRec, ls); }

            return null;
        }
        /// <summary>
        /// Draws only the bottom side at y = -(y/2 + ls) and the right side at x = x/2 + ls,
        /// leaving the top and left open. Toward the open sides each line does not extend by ls:
        /// the bottom line stops EdgeY.r past the left face and the right line stops EdgeX.r past
        /// the top face.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnRectangleModel model, double ls)
        {
            var perimeter = new Perimeter();
            double columnHalfX = model.x / 2;
            double columnHalfY = model.y / 2;
            double edgeY_cover = model.EdgeY.r;
            double edgeX_cover = model.EdgeX.r;
            // When x and x1 match within 0.0001 the side is one unbroken line; otherwise it is
            // split around a gap of width x - x1 centred on the axis, and the same test on y and
            // y1 applies to the right side.
            bool xucXich = Math.Abs(model.x - model.x1) < 0.0001;
            bool yucXich = Math.Abs(model.y - model.y1) < 0.0001;
            LineSection section;
            if (xucXich)
            {
                double y = -(columnHalfY + ls);
                section = new LineSection(-columnHalfX - edgeY_cover, y, columnHalfX + ls, y);
                perimeter.Sections.Add(section);
            }
            else
            {
                // Example: x = 600, x1 = 200, ls = 50 and EdgeY.r = 40 give segments from -340 to
                // -200 and from 200 to 350.
                double xGo = model.x1 / 2;
                double y = -(columnHalfY + ls);
                section = new LineSection(-columnHalfX - edgeY_cover, y, -columnHalfX + xGo, y);
                perimeter.Sections.Add(section);
                section = new LineSection(columnHalfX - xGo, y, columnHalfX + ls, y);
                perimeter.Sections.Add(section);
            }

            if (yucXich)
            {
                double x = columnHalfX + ls;
                section = new LineSection(x, -columnHalfY - ls, x, columnHalfY + edgeX_cover);
                perimeter.Sections.Add(section);
            }
            else
            {
                double yGo = model.y1 / 2;
                double x = columnHalfX + ls;
                section = new LineSection(x, -columnHalfY - ls, x, -columnHalfY + yGo);
                perimeter.Sections.Add(section);
                section = new LineSection(x, columnHalfY - yGo, x, columnHalfY + edgeX_cover);
                perimeter.Sections.Add(section);
            }
            return perimeter;
        }
        /// <summary>
        /// Reflects the top-left shape across the Y axis so that the open sides face top and right.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopRight(IColumnRectangleModel model, double ls)
        {
            // The caller's edge angles are negated only around the build and negated back right
            // after it, so the model is left with its values as given.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);

            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            // Matrix(m11, m12, m21, m22, dx, dy) with these values maps (x, y) to (-x, y) and adds
            // no offset.
            var matrix = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection line)
                {
                    // The results are not assigned, so this loop relies on TransformVector2D
                    // updating the vector it receives.
                    Extensions.TransformVector2D(matrix, (Vector2D)line.DirectionVector);
                    Extensions.TransformVector2D(matrix, line.StartVector);
                    Extensions.TransformVector2D(matrix, line.EndVector);
                }
                else if (section is IArcSection arc)
                {
                    Extensions.TransformVector2D(matrix, arc.CenterVector);
                    Extensions.TransformVector2D(matrix, arc.StartVector);
                    Extensions.TransformVector2D(matrix, arc.EndVector);
                    // A reflection reverses the turning sense, so start and end are swapped to
                    // keep each arc running the same way round.
                    double tempX = arc.StartVector.X;
                    double tmepY = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = tempX;
                    arc.EndVector.Y = tmepY;
                }
            }
            return perimeter;
        }
        /// <summary>
        /// Reflects across the X axis, mapping (x, y) to (x, -y), so that the open sides face
        /// bottom and left.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnRectangleModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);

            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var matrix = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection line)
                {
                    Extensions.TransformVector2D(matrix, (Vector2D)line.DirectionVector);
                    Extensions.TransformVector2D(matrix, line.StartVector);
                    Extensions.TransformVector2D(matrix, line.EndVector);
                }
                else if (section is IArcSection arc)
                {
                    Extensions.TransformVector2D(matrix, arc.CenterVector);
                    Extensions.TransformVector2D(matrix, arc.StartVector);
                    Extensions.TransformVector2D(matrix, arc.EndVector);
                    double tempX = arc.StartVector.X;
                    double tmepY = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = tempX;
                    arc.EndVector.Y = tmepY;
                }
            }
            return perimeter;
        }
        /// <summary>
        /// Rotates the top-left shape by 180 degrees, mapping (x, y) to (-x, -y), so that the open
        /// sides face bottom and right. A rotation keeps the turning sense, so arcs keep their
        /// start and end and the angles are not negated.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnRectangleModel model, double ls)
        {
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            var matrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection line)
                {
                    Extensions.TransformVector2D(matrix, (Vector2D)line.DirectionVector);
                    Extensions.TransformVector2D(matrix, line.StartVector);
                    Extensions.TransformVector2D(matrix, line.EndVector);
                }
                else if (section is IArcSection arc)
                {
                    Extensions.TransformVector2D(matrix, arc.CenterVector);
                    Extensions.TransformVector2D(matrix, arc.StartVector);
                    Extensions.TransformVector2D(matrix, arc.EndVector);
                }
            }
            return perimeter;
        }
    }
}
