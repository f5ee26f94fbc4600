/*
 * Builds the three-sided control perimeter for a rectangular column on one slab edge, as straight
 * segments offset ls from the column faces, with the column centred at the origin. CreatePerimeter
 * accepts only a rectangular model with EdgeType Edge and exactly one of EdgeX or EdgeY set, and
 * it picks a builder from that edge's direction. Only the top-edge shape is built from the
 * dimensions; the bottom builder rotates it 180 degrees. The left and right builders first swap
 * the model's X and Y data so the free edge reads as EdgeX, build the top shape, restore the
 * model, and then rotate the result.
 */
using RalroTia.Contracts;
using System;
using System.Windows.Media;
using SellaVia.Common;
using SellaVia.Math;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_RectangularEdge_AS3600 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularEdge_AS3600() : base()
        {

        }
        /// <summary>
        /// EdgeX Positive is top, EdgeX Negative is bottom, EdgeY Negative is left and EdgeY
        /// Positive is right. A model with both edges set, or with neither set, matches no test and
        /// gets null.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            if (!(model is IColumnRectangleModel modelRec &&
                modelRec.EdgeType == EColumnLocation.Edge))
            { return null; };

            if (modelRec.EdgeX != null && modelRec.EdgeY == null &&
                modelRec.EdgeX.Direction == EMathDirection.Positive)
            { return CreatePerimeter_EdgeTop(modelRec, ls); }

            if (modelRec.EdgeX != null && modelRec.EdgeY == null &&
                modelRec.EdgeX.Direction == EMathDirection.Negative)
            { return CreatePerimeter_EdgeBottom(modelRec, ls); }

            if (modelRec.EdgeY != null && modelRec.EdgeX == null &&
                modelRec.EdgeY.Direction == EMathDirection.Negative)
            { return CreatePerimeter_EdgeLeft(modelRec, ls); }

            if (modelRec.EdgeY != null && modelRec.EdgeX == null &&
                modelRec.EdgeY.Direction == EMathDirection.Positive)
            { return CreatePerimeter_EdgeRight(modelRec, ls); }

            return null;
        }
        /// <summary>
        /// Draws the bottom side and both vertical sides and leaves the top open. The bottom side
        /// runs from -(x/2 + ls) to x/2 + ls. The vertical sides rise from -(y/2 + ls) only to y/2
        /// + EdgeX.r, which is the edge distance past the top face.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop(IColumnRectangleModel model, double ls)
        {
            var perimeter = new Perimeter();
            double columnHalfX = model.x / 2;
            double columnHalfY = model.y / 2;
            double edgeX_cover = model.EdgeX.r;
            // Within 0.0001 of x1, or of y1, a side is one line; otherwise it is split around a
            // centred gap of width x - x1, or y - y1.
            bool xucXich = Math.Abs(model.x - model.x1) < 0.0001;
            bool yucXich = Math.Abs(model.y - model.y1) < 0.0001;
            LineSection section;
            if (xucXich)
            {
                double y = -(columnHalfY + ls);
                section = new LineSection(-columnHalfX - ls, y, columnHalfX + ls, y);
                perimeter.Sections.Add(section);
            }
            else
            {
                double xGo = model.x1 / 2;
                double y = -(columnHalfY + ls);
                section = new LineSection(-columnHalfX - ls, y, -columnHalfX + xGo, y);
                perimeter.Sections.Add(section);
                section = new LineSection(columnHalfX - xGo, y, columnHalfX + ls, y);
                perimeter.Sections.Add(section);
            }

            if (yucXich)
            {
                double x = -(columnHalfX + ls);
                section = new LineSection(x, -columnHalfY - ls, x, columnHalfY + edgeX_cover);
                perimeter.Sections.Add(section);
                // Negating x copies the left side to the right, and both sides keep the same Y
                // extents.
                x = -x;
                section = new LineSection(x, -columnHalfY - ls, x, columnHalfY + edgeX_cover);
                perimeter.Sections.Add(section);
            }
            else
            {
                // Example: y = 500, y1 = 100, ls = 50 and EdgeX.r = 30 give, on each vertical
                // side, segments from -300 to -200 and from 200 to 280.
                double yGo = model.y1 / 2;
                double x = -(columnHalfX + ls);
                section = new LineSection(x, -columnHalfY - ls, x, -columnHalfY + yGo);
                perimeter.Sections.Add(section);
                section = new LineSection(x, columnHalfY - yGo, x, columnHalfY + edgeX_cover);
                perimeter.Sections.Add(section);
                x = -x;
                section = new LineSection(x, -columnHalfY - ls, x, -columnHalfY + yGo);
                perimeter.Sections.Add(section);
                section = new LineSection(x, columnHalfY - yGo, x, columnHalfY + edgeX_cover);
                perimeter.Sections.Add(section);
            }
            return perimeter;
        }
        /// <summary>
        /// Matrix(-1, 0, 0, -1, 0, 0) maps (x, y) to (-x, -y), a 180 degree turn that moves the
        /// open side from top to bottom. A rotation keeps the turning sense, so arcs need no start
        /// and end swap.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeBottom(IColumnRectangleModel model, double ls)
        {
            var perimeter = CreatePerimeter_EdgeTop(model, ls);
            var matrix = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection line)
                {
                    // The results are not assigned, so the loop relies on TransformVector2D
                    // updating each vector it is given.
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
        private IPerimeter CreatePerimeter_EdgeLeft(IColumnRectangleModel model, double ls)
        {
            // The model is changed in place: the Y edge moves to EdgeX, and x and x1 trade places
            // with y and y1, so the top builder sees the free edge as its top. temp and temp1 hold
            // the original x and x1 so that everything can be restored after the call.
            var edgeY = model.EdgeY;
            model.EdgeX = edgeY;
            model.EdgeY = null;
            double temp = model.x;
            double temp1 = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = temp;
            model.y1 = temp1;
            var perimeter = CreatePerimeter_EdgeTop(model, ls);
            model.EdgeX = null;
            model.EdgeY = edgeY;
            // model.x now holds the original y, so y and y1 are put back from it before x and x1
            // are restored from the temporaries.
            model.y = model.x;
            model.y1 = model.x1;
            model.x = temp;
            model.x1 = temp1;
            // Matrix.Rotate takes degrees; in WPF's row-vector convention 90 degrees maps (x, y)
            // to (-y, x), turning the open top to face left. The X extent after the turn comes
            // from the swapped y, which is the original x. The sine and cosine are computed in
            // floating point, so coordinates may carry tiny rounding.
            var matrix = Matrix.Identity;
            matrix.Rotate(90);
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
        private IPerimeter CreatePerimeter_EdgeRight(IColumnRectangleModel model, double ls)
        {
            var edgeY = model.EdgeY;
            model.EdgeX = edgeY;
            model.EdgeY = null;
            double temp = model.x;
            double temp1 = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = temp;
            model.y1 = temp1;
            var perimeter = CreatePerimeter_EdgeTop(model, ls);
            model.EdgeX = null;
            model.EdgeY = edgeY;
            model.y = model.x;
            model.y1 = model.x1;
            model.x = temp;
            model.x1 = temp1;
            var matrix = Matrix.Identity;
            matrix.Rotate(90);
            // In WPF, A * B applies A first, so a 180 degree turn followed by 90 degrees gives 270
            // degrees. That maps (x, y) to (y, -x), so the open side faces right.
            matrix = new Matrix(-1, 0, 0, -1, 0, 0) * matrix;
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
