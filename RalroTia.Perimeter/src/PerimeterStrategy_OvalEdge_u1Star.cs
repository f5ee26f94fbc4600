/*
 * Builds offset outline sections for an oval column that lies on a single edge, choosing one of
 * four edge orientations from the model's edge data. Every orientation comes from the top-edge
 * builder. Bottom turns its result by a half turn. Left and right first swap the model's x/y
 * dimensions and edge fields, build the top shape, restore the model and then rotate by 90° or
 * 270°. The top builder branches on which side of the oval is longer, and when x differs from x1
 * it passes its result to TrimBladeColumnX, which calls the base Trim against lines offset by ls
 * above and below the origin.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_OvalEdge_u1Star : PerimeterStrategy_Base
    {
        public PerimeterStrategy_OvalEdge_u1Star()
        {

        }

        /// <summary>
        /// Returns null unless the model is an oval column of type Edge with exactly one of
        /// EdgeX or EdgeY set. A corner, with both edges set, or an edge with no direction match
        /// also gives null.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // The cast yields null for any model that is not an IColumnOvalModel, and the first
            // check turns that into a null result.
            var modelNoNull = model as IColumnOvalModel;
            
            if (modelNoNull is null ||
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;

            // Each branch needs exactly one of EdgeX/EdgeY to be non-null, so corner data (both
            // set) or neither set falls through to the final null. EdgeX picks top (Positive) or
            // bottom (Negative), and EdgeY picks left (Negative) or right (Positive).
            if (modelNoNull.InnerPerimeterAdditionalProperties.EdgeX != null &&
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeY == null &&
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
                return CreatePerimeter_EdgeTop(modelNoNull, ls);
            else if (modelNoNull.InnerPerimeterAdditionalProperties.EdgeX != null &&
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeY == null &&
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
                return CreatePerimeter_EdgeBottom(modelNoNull, ls);
            else if (modelNoNull.InnerPerimeterAdditionalProperties.EdgeY != null &&
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeX == null &&
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_EdgeLeft(modelNoNull, ls);
            else if (modelNoNull.InnerPerimeterAdditionalProperties.EdgeY != null &&
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeX == null &&
                modelNoNull.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_EdgeRight(modelNoNull, ls);

            return null;
        }


        private IPerimeter CreatePerimeter_EdgeTop(IColumnOvalModel model, double ls)
        {
            var modelNoNull = model;

            if (modelNoNull is null)
                return null;

            // Chooses the layout by comparing the model's y with x: a strictly larger y uses the
            // B_GT_A layout, and equal sides go to A_GE_B.
            if (modelNoNull.y > modelNoNull.x)
                return CreatePerimeter_EdgeTop_B_GT_A(model, ls);
            else
                return CreatePerimeter_EdgeTop_A_GE_B(model, ls);
        }
        /// <summary>
        /// Builds two arcs of radius y/2 + ls centred at (∓x4, 0), x4 being half the x–y
        /// difference, joined by a straight run at height -(y/2 + ls). With x = 500, y = 300 and ls
        /// = 20, the centres are at ±100, the radius is 170 and the run lies at -170.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop_A_GE_B(IColumnOvalModel model, double ls)
        {
            var modelNoNull = model;

            if (modelNoNull is null)
                return null;

            var perimeter = new Perimeter();

            // 1. Data preparation
            var dm = model.dm;
            
            // t_blade is the smaller side of ColumnBounds, and la caps the arc length at 3·dm.
            var t_blade = Math.Min(model.ColumnBounds.Width, model.ColumnBounds.Height);
            var learc = 3 * dm;
            var la = Math.Min(0.7853981633974483d * (t_blade + 4 * dm), learc);

            // Converts the length la into degrees on a circle of diameter t_blade + 4·dm and
            // halves it. With dm = 10 and t_blade = 200, d = 240, la = 30 and beta =
            // 30·360/(π·240)/2 ≈ 7.16°, which widens each arc past its 225° or 315° mark.
            var beta = la * 360 / (Math.PI * (t_blade + 4 * dm)) / 2;

            var y2 = modelNoNull.y / 2;

            var xbot = -y2;
            // x and x1 within 0.0001 of each other count as equal; that selects one continuous
            // bottom line instead of two pieces and skips trimming.
            var isAlphaZero = Math.Abs(modelNoNull.x - modelNoNull.x1) < 0.0001;

            var y = modelNoNull.y;
            // dy is half of x1 minus y. It is the length of each of the two line pieces laid
            // inward from the ends x = ±x4 when x and x1 differ.
            var dy = (modelNoNull.x1 - y) / 2;
            var x4 = Math.Abs(model.x - model.y) / 2;
            var baseDx = y2 + ls;

            // 2. Code design                        
            var arc3_1 = new ArcSection(-x4, 0, baseDx, 225 - beta, 270);
            // Sections are added in the order left arc, bottom line(s), right arc, and the bottom,
            // left and right transforms keep this order.
            perimeter.Sections.Add(arc3_1);

            if (isAlphaZero)
            {
                var sec = new LineSection(new Vector2D(-x4, xbot - ls), new Vector2D(x4, xbot - ls));
                perimeter.Sections.Add(sec);
            }
            else
            {
                // The right piece is added before the left one, so in this branch the section list
                // does not run strictly left to right.
                var sec1_1 = new LineSection(new Vector2D(x4 - dy, xbot - ls), new Vector2D(x4, xbot - ls));
                perimeter.Sections.Add(sec1_1);
                var sec2_1 = new LineSection(new Vector2D(-x4, xbot - ls), new Vector2D(-x4 + dy, xbot - ls));
                perimeter.Sections.Add(sec2_1);
            }

            var arc4_1 = new ArcSection(x4, 0, baseDx, 270, 315+beta);
            perimeter.Sections.Add(arc4_1);

            // Trimming runs only in the two-piece case. It reads x, x1 and y, which the left and
            // right builders have already swapped before calling here.
            if (isAlphaZero == false)
                perimeter = TrimBladeColumnX(model, ls, perimeter);

            return perimeter;
        }
        /// <summary>
        /// Builds a half circle of radius x/2 + ls centred at (0, -x4), from 180° to 0°, with a
        /// vertical line of length la2 rising at each end. With x = 200, y = 300 and ls = 20, x4 =
        /// 50, so the ends sit at (∓120, -50).
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop_B_GT_A(IColumnOvalModel model, double ls)
        {
            var modelNoNull = model;

            if (modelNoNull is null)
                return null;

            var perimeter = new Perimeter();

            // 1. Data preparation
            var dm = model.dm;

            var t_blade = Math.Min(model.ColumnBounds.Width, model.ColumnBounds.Height);
            var t_H = Math.Max(model.ColumnBounds.Width, model.ColumnBounds.Height);

            var lrarc = 3 * dm;
            // la2 is half the smallest of t_H - t_blade, 3·t_blade and 3·dm.
            var la2 = Math.Min(Math.Min(t_H - t_blade, 3 * t_blade), lrarc) / 2;

            var x2 = modelNoNull.x / 2;

            var x = modelNoNull.x;
            var x4 = Math.Abs(model.x - model.y) / 2;
            var baseDx = x2 + ls;

            // p11 becomes (-x/2, -x4) and p12 becomes (-ls, 0). Together they give the left foot
            // p13 = (-x/2 - ls, -x4), and p14 sits la2 above it.
            var p11 = new Vector2D(x / 2, 0);
            p11.Negate();
            p11.Y -= x4;
            var p12 = new Vector2D(ls, 0);
            p12.Negate();
            var p13 = p11 + p12;
            var p14 = p13 + new Vector2D(0, la2);


            var p15 = new Vector2D(x / 2, 0);
            p15.Y -= x4;
            // p12 is negated again to (ls, 0) and reused, so this step must stay after p13 is
            // computed. The right foot p16 is then (x/2 + ls, -x4).
            p12.Negate();
            var p16 = p15 + p12;
            var p17 = p16 + new Vector2D(0, la2);

            var sec1_1 = new LineSection(p14.X, p14.Y, p13.X, p13.Y);
            perimeter.Sections.Add(sec1_1);

            // Both end lines run from their upper point down to the foot, so they meet the arc at
            // p13 and p16.
            var arc1_1 = new ArcSection(0, -x4, baseDx, 180, 0);
            perimeter.Sections.Add(arc1_1);

            var sec2_1 = new LineSection(p17.X, p17.Y, p16.X, p16.Y);
            perimeter.Sections.Add(sec2_1);

            return perimeter;
        }
        
        /// <summary>
        /// Reuses the top-edge shape and applies the half-turn matrix (-1, 0, 0, -1) to each line's
        /// direction, start and end and to each arc's centre, start and end. A rotation keeps
        /// orientation, so arc start and end are not exchanged here.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeBottom(IColumnOvalModel model, double ls)
        {
            var perimeter = CreatePerimeter_EdgeTop(model, ls);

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

        /// <summary>
        /// Borrows the top-edge builder by writing EdgeY into EdgeX and swapping x with y and x1
        /// with y1, then puts them all back before transforming. The model is altered during the
        /// call, and with no try/finally an exception from the builder leaves it swapped.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeLeft(IColumnOvalModel model, double ls)
        {
            // save original values
            var edge = model.InnerPerimeterAdditionalProperties.EdgeY;
            model.InnerPerimeterAdditionalProperties.EdgeX = edge;
            model.InnerPerimeterAdditionalProperties.EdgeY = null;

            var x = model.x;
            var x1 = model.x1;

            // interchange X and Y values
            model.x = model.y;
            model.x1 = model.y1;
            model.y = x;
            model.y1 = x1;

            // create edge top perimeter
            var perimeter = CreatePerimeter_EdgeTop(model, ls);

            // retrieve original values
            model.InnerPerimeterAdditionalProperties.EdgeX = null;
            model.InnerPerimeterAdditionalProperties.EdgeY = edge;
            // y and y1 are restored from the still-swapped x and x1 before x and x1 get their
            // saved values back. Reversing these steps would lose the original y.
            model.y = model.x;
            model.y1 = model.x1;
            model.x = x;
            model.x1 = x1;

            var matrix = Matrix.Identity;
            // Matrix.Rotate takes degrees, so this turns the top shape by 90° onto the left side.
            matrix.Rotate(90);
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
        /// <summary>
        /// Uses the same swap and restore as the left builder, but turns the top shape by 270°
        /// instead of 90°.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeRight(IColumnOvalModel model, double ls)
        {
            // save original values
            var edge = model.InnerPerimeterAdditionalProperties.EdgeY;
            model.InnerPerimeterAdditionalProperties.EdgeX = edge;
            model.InnerPerimeterAdditionalProperties.EdgeY = null;

            var x = model.x;
            var x1 = model.x1;

            // interchange X and Y values
            model.x = model.y;
            model.x1 = model.y1;
            model.y = x;
            model.y1 = x1;

            // create edge top perimeter
            var perimeter = CreatePerimeter_EdgeTop(model, ls);

            // retrieve original values
            model.InnerPerimeterAdditionalProperties.EdgeX = null;
            model.InnerPerimeterAdditionalProperties.EdgeY = edge;
            model.y = model.x;
            model.y1 = model.x1;
            model.x = x;
            model.x1 = x1;

            var matrix = Matrix.Identity;
            matrix.Rotate(90);
            // Combining the half turn with the 90° rotation gives 270° in total. The two rotations
            // commute, so the order of the product does not change the result.
            matrix = new Matrix(-1, 0, 0, -1, 0, 0) * matrix;
            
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

        /// <summary>
        /// Calls Trim with the origin as c and the segment from (-h, y/2 + ls) to (h, y/2 + ls), h
        /// being half of |x - x1|. It then calls Trim again with the same segment negated through
        /// the origin.
        /// </summary>
        private Perimeter TrimBladeColumnX(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            var c = new Vector2D();

            var x = Math.Abs(model.x - model.x1) / 2;
            var y = model.y / 2;

            var p1 = new Vector2D(-x, y + ls);
            var p2 = new Vector2D(x, y + ls);

            perimeter = Trim(perimeter, c, p1, p2);

            p1.Negate();
            p2.Negate();

            perimeter = Trim(perimeter, c, p1, p2);

            return perimeter;
        }
        /// <summary>
        /// Follows the same pattern turned sideways: segments at x = -(x/2 + ls) and, after
        /// negation, at x/2 + ls, spanning ±|y - y1|/2.
        /// </summary>
        private Perimeter TrimBladeColumnY(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            var c = new Vector2D();

            var y = Math.Abs(model.y - model.y1) / 2;
            var x = model.x / 2;

            var p1 = new Vector2D(-x - ls, -y);
            var p2 = new Vector2D(-x - ls, y);

            perimeter = Trim(perimeter, c, p1, p2);

            p1.Negate();
            p2.Negate();

            perimeter = Trim(perimeter, c, p1, p2);

            return perimeter;
        }
    }
}
