/*
 * Builds the outline around a corner oval column, pushed out by the distance ls, as a chain of
 * line and arc sections. CreatePerimeter accepts only an oval model at a corner with both edges
 * set, and picks one of four builders from the pair of edge directions. The top-left builder draws
 * the outline with the longer side along X, reflects it back when the model is taller than wide,
 * and then trims it where x differs from x1 or y from y1. The other three call that builder and
 * then mirror or rotate its sections with a matrix. Two of them negate both edge angles on the
 * model for the length of that call and restore them afterwards.
 */
using SellaVia.Math;
using System;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Holds no fields; every input comes from the model and ls passed to CreatePerimeter.
    /// </summary>
    internal class PerimeterStrategy_OvalCorner : PerimeterStrategy_Base
    {
        public PerimeterStrategy_OvalCorner()
        {
        }

        #region Create Perimeter

        /// <summary>
        /// Returns null for anything this strategy cannot build, so callers must check the result
        /// before using it.
        /// </summary>
        public override RalroTia.Contracts.IPerimeter CreatePerimeter(
            RalroTia.Contracts.IGeometryModel model, double ls)
        {
            RalroTia.Contracts.IColumnOvalModel m = model as
                RalroTia.Contracts.IColumnOvalModel;
            // A model that is not an oval column, or an oval that is not at a corner, is rejected
            // before any edge is read.
            if (m == null || m.EdgeType !=
                RalroTia.Contracts.EColumnLocation.Corner)
            {
                return null;
            }
            // Both edges must be present; if either is null, none of the four tests matches and
            // the method falls through to the final null.
            if (m.EdgeX != null && m.EdgeY != null &&
                m.EdgeX.Direction ==
                RalroTia.Contracts.EMathDirection.Positive &&
                m.EdgeY.Direction ==
                RalroTia.Contracts.EMathDirection.Negative)
            {
                return CreatePerimeter_CornerTopLeft(m, ls);
            }
            // The four cases are told apart only by the direction pair (X, Y): Positive/Negative, Positive/Positive,
            // Negative/Negative and Negative/Positive.
            if (m.EdgeX != null && m.EdgeY != null &&
                m.EdgeX.Direction ==
                RalroTia.Contracts.EMathDirection.Positive &&
                m.EdgeY.Direction ==
                RalroTia.Contracts.EMathDirection.Positive)
            {
                return CreatePerimeter_CornerTopRight(m, ls);
            }
            if (m.EdgeY != null && m.EdgeX != null &&
                m.EdgeX.Direction ==
                RalroTia.Contracts.EMathDirection.Negative &&
                m.EdgeY.Direction ==
                RalroTia.Contracts.EMathDirection.Negative)
            {
                return CreatePerimeter_CornerBottomLeft(m, ls);
            }
            if (m.EdgeY != null && m.EdgeX != null &&
                m.EdgeX.Direction ==
                RalroTia.Contracts.EMathDirection.Negative &&
                m.EdgeY.Direction ==
                RalroTia.Contracts.EMathDirection.Positive)
            {
                return CreatePerimeter_CornerBottomRight(m, ls);
            }
            // Reached when an edge is null or the direction pair matches none of the four cases.
            return null;
        }

        /// <summary>
        /// Works in a normalised frame where x is the larger dimension. For a model with y &gt; x,
        /// it builds the outline for the swapped sizes and reflects the result afterwards.
        /// </summary>
        private RalroTia.Contracts.IPerimeter CreatePerimeter_CornerTopLeft(
           RalroTia.Contracts.IColumnOvalModel model, double ls)
        {
            Perimeter perimeter = new Perimeter();
            // The 0.0001 tolerance keeps rounding noise from triggering a trim; only a real gap
            // between x and x1 (or y and y1) does.
            bool trimX = Math.Abs(model.x - model.x1) >= 0.0001;
            bool trimY = Math.Abs(model.y - model.y1) >= 0.0001;
            double x = model.x;
            double y = model.y;
            // Half the difference between the sides, for example x = 800 and y = 400 give offset
            // 200. It equals halfX - halfY once x is the larger side.
            double offset = Math.Abs(model.x - model.y) / 2;
            double edgeRadiusX = model.EdgeX.r;
            double edgeRadiusY = model.EdgeY.r;
            // The edge radii are swapped together with the sizes, so each radius stays with the
            // line it extends.
            if (y > x)
            {
                x = model.y;
                y = model.x;
                offset = Math.Abs(model.x - model.y) / 2;
                edgeRadiusX = model.EdgeY.r;
                edgeRadiusY = model.EdgeX.r;
            }
            double halfX = x / 2;
            double halfY = y / 2;
            // Bottom line at y = -(halfY + ls), reaching edgeRadiusY past the left end. With x =
            // 800, y = 400, ls = 50 and edgeRadiusY = 100, it runs from (-500, -250) to (200,
            // -250).
            RalroTia.Contracts.LineSection lineSection =
                new RalroTia.Contracts.LineSection(-halfX - edgeRadiusY,
                -(halfY + ls), offset, -(halfY + ls));
            perimeter.Sections.Add(lineSection);
            // Because offset + halfY + ls equals halfX + ls, the arc about (offset, 0) with radius
            // halfY + ls joins the bottom line's end to the next line's start. In the example, 200
            // + 250 = 450.
            RalroTia.Contracts.ArcSection arcSection = new
                RalroTia.Contracts.ArcSection(offset, 0, halfY + ls, -90, 0);
            perimeter.Sections.Add(arcSection);
            // Right-hand line at x = halfX + ls, rising from the arc's end to halfY + edgeRadiusX.
            lineSection = new RalroTia.Contracts.LineSection(halfX +
                ls, 0, halfX + ls, halfY + edgeRadiusX);
            perimeter.Sections.Add(lineSection);
            // Rotating by 90 and then flipping Y sends (x, y) to (-y, -x). That reflection
            // exchanges the axes and maps the outline built for swapped sizes back onto the real
            // model.
            if (model.y > model.x)
            {
                var matrix = Matrix.Identity;
                matrix.Rotate(90);
                matrix *= new Matrix(1, 0, 0, -1, 0, 0);
                foreach (var section in perimeter.Sections)
                {
                    if (section is RalroTia.Contracts.ILineSection)
                    {
                        lineSection = section as RalroTia.Contracts.LineSection;
                        // The transform results are not assigned, so the section's own vector
                        // objects are transformed in place.
                        matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                        matrix.TransformVector2D(lineSection.StartVector);
                        matrix.TransformVector2D(lineSection.EndVector);
                    }
                    else if (section is RalroTia.Contracts.IArcSection)
                    {
                        arcSection = section as RalroTia.Contracts.ArcSection;
                        matrix.TransformVector2D(arcSection.CenterVector);
                        matrix.TransformVector2D(arcSection.StartVector);
                        matrix.TransformVector2D(arcSection.EndVector);
                        {
                            // A reflection reverses the direction an arc turns, so its start and
                            // end points are exchanged after the transform.
                            var x_start = arcSection.StartVector.X;
                            var y_start = arcSection.StartVector.Y;
                            arcSection.StartVector.X = arcSection.EndVector.X;
                            arcSection.StartVector.Y = arcSection.EndVector.Y;
                            arcSection.EndVector.X = x_start;
                            arcSection.EndVector.Y = y_start;
                        }
                    }
                }
            }
            // Trimming runs after the orientation is restored, and it reads the model's own x, x1,
            // y and y1 rather than the swapped sizes.
            if (trimX)
            {
                perimeter = TrimBladeColumnX(model, ls, perimeter);
            }
            if (trimY)
            {
                perimeter = TrimBladeColumnY(model, ls, perimeter);
            }
            return perimeter;
        }

        /// <summary>
        /// Mirrors the top-left outline across the Y axis, which sends x to -x. Negating each angle
        /// twice restores the exact value, so the model is unchanged once the method returns.
        /// </summary>
        private RalroTia.Contracts.IPerimeter CreatePerimeter_CornerTopRight(
           RalroTia.Contracts.IColumnOvalModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            // This matrix is a reflection, so arc endpoints are swapped below for the same reason
            // as in the top-left builder.
            var matrix = new Matrix(-1, 0, 0, 1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is RalroTia.Contracts.ILineSection)
                {
                    var lineSection = section as RalroTia.Contracts.ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is RalroTia.Contracts.IArcSection)
                {
                    var arcSection = section as RalroTia.Contracts.IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);
                    {
                        var x_start = arcSection.StartVector.X;
                        var y_start = arcSection.StartVector.Y;
                        arcSection.StartVector.X = arcSection.EndVector.X;
                        arcSection.StartVector.Y = arcSection.EndVector.Y;
                        arcSection.EndVector.X = x_start;
                        arcSection.EndVector.Y = y_start;
                    }
                }
            }
            return perimeter;
        }

        /// <summary>
        /// Same pattern as the top-right builder, but the matrix mirrors across the X axis, sending
        /// y to -y.
        /// </summary>
        private RalroTia.Contracts.IPerimeter CreatePerimeter_CornerBottomLeft(
           RalroTia.Contracts.IColumnOvalModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var matrix = new Matrix(1, 0, 0, -1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is RalroTia.Contracts.ILineSection)
                {
                    var lineSection = section as RalroTia.Contracts.ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is RalroTia.Contracts.IArcSection)
                {
                    var arcSection = section as RalroTia.Contracts.IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);
                    {
                        var x_start = arcSection.StartVector.X;
                        var y_start = arcSection.StartVector.Y;
                        arcSection.StartVector.X = arcSection.EndVector.X;
                        arcSection.StartVector.Y = arcSection.EndVector.Y;
                        arcSection.EndVector.X = x_start;
                        arcSection.EndVector.Y = y_start;
                    }
                }
            }
            return perimeter;
        }

        /// <summary>
        /// Leaves the edge angles untouched. The matrix is a 180-degree rotation, which keeps the
        /// direction arcs turn, so no start and end swap is needed.
        /// </summary>
        private RalroTia.Contracts.IPerimeter CreatePerimeter_CornerBottomRight(
           RalroTia.Contracts.IColumnOvalModel model, double ls)
        {
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            var matrix = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is RalroTia.Contracts.ILineSection)
                {
                    var lineSection = section as RalroTia.Contracts.ILineSection;
                    matrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    matrix.TransformVector2D(lineSection.StartVector);
                    matrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is RalroTia.Contracts.IArcSection)
                {
                    var arcSection = section as RalroTia.Contracts.IArcSection;
                    matrix.TransformVector2D(arcSection.CenterVector);
                    matrix.TransformVector2D(arcSection.StartVector);
                    matrix.TransformVector2D(arcSection.EndVector);
                }
            }
            return perimeter;
        }

        /// <summary>
        /// Passes Trim an origin and two points on the line y = -(model.y / 2 + ls), centred on the
        /// Y axis and spaced |x - x1| apart. With x = 800, x1 = 600, y = 400 and ls = 50, the
        /// points are (100, -250) and (-100, -250) after negation.
        /// </summary>
        private Perimeter TrimBladeColumnX(
            RalroTia.Contracts.IColumnRectangleModel model,
            double ls, Perimeter perimeter)
        {
            var pt_inc = new Vector2D();
            var dx = Math.Abs(model.x - model.x1) / 2;
            var dy = model.y / 2;
            var pt_inc_1 = new Vector2D(-dx, dy + ls);
            var pt_inc_2 = new Vector2D(dx, dy + ls);
            pt_inc_1.Negate();
            pt_inc_2.Negate();
            perimeter = Trim(perimeter, pt_inc, pt_inc_1, pt_inc_2);
            return perimeter;
        }

        /// <summary>
        /// The counterpart for Y, with points on the line x = model.x / 2 + ls, spaced |y - y1|
        /// apart. With x = 800, y = 400, y1 = 300 and ls = 50, the points are (450, 50) and (450,
        /// -50) after negation.
        /// </summary>
        private Perimeter TrimBladeColumnY(
            RalroTia.Contracts.IColumnRectangleModel model,
            double ls, Perimeter perimeter)
        {
            var pt_inc = new Vector2D();
            var dx = Math.Abs(model.y - model.y1) / 2;
            var dy = model.x / 2;
            var pt_inc_1 = new Vector2D(-dy - ls, -dx);
            var pt_inc_2 = new Vector2D(-dy - ls, dx);
            pt_inc_1.Negate();
            pt_inc_2.Negate();
            perimeter = Trim(perimeter, pt_inc, pt_inc_1, pt_inc_2);
            return perimeter;
        }

        #endregion
    }
}
