/*
 * Builds the outline of a round-ended column that sits on one edge, as a list of line and arc
 * sections offset outward by ls. CreatePerimeter picks one of four sides from which edge model is
 * set and its direction. Only the top side is built directly, by one of three builders chosen by
 * the column's proportions and the edge angle. Bottom, left and right reuse the top builder: left
 * and right first swap the model's x/y sizes and edge models for the call, then restore them. The
 * finished sections are then turned about the origin. Outlines are cut against the edge line or
 * the stepped sides through the base class's trim methods.
 */
using FentaVan.Extensions;
using SellaVia.Math;
using System;
using System.Windows.Media;

using RalroTia.Contracts;
using SellaVia.Common;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 圆端柱周长绘制策略-边节点
    /// </summary>
    class PerimeterStrategy_OvalEdge : PerimeterStrategy_Base
    {
        /// <summary>
        /// Holds no state of its own, so one instance can build outlines for any number of models.
        /// </summary>
        public PerimeterStrategy_OvalEdge() : base()
        {
        }

        /// <summary>
        /// Returns null when the model is not an oval column, is not on an edge, has both or
        /// neither of EdgeX and EdgeY set, or has a direction not listed here. EdgeX means the edge
        /// runs along x: Positive gives top and Negative gives bottom. EdgeY means the edge runs
        /// along y: Negative gives left and Positive gives right.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            IColumnOvalModel m = model as IColumnOvalModel;
            if (m is null || m.EdgeType != EColumnLocation.Edge) return null;
            if (m.EdgeX != null && m.EdgeY == null && m.EdgeX.Direction == EMathDirection.Positive) return CreatePerimeter_EdgeTop(m, ls);
            else if (m.EdgeX != null && m.EdgeY == null && m.EdgeX.Direction == EMathDirection.Negative) return CreatePerimeter_EdgeBottom(m, ls);
            else if (m.EdgeY != null && m.EdgeX == null && m.EdgeY.Direction == EMathDirection.Negative) return CreatePerimeter_EdgeLeft(m, ls);
            else if (m.EdgeY != null && m.EdgeX == null && m.EdgeY.Direction == EMathDirection.Positive) return CreatePerimeter_EdgeRight(m, ls);
            else return null;
        }

        /// <summary>
        /// 创建刀把圆端柱边柱-EdgeTop
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <returns></returns>
        private IPerimeter CreatePerimeter_EdgeTop(IColumnOvalModel model, double ls)
        {
            IColumnOvalModel m = model;
            if (m is null) return null;
            // When the column is taller than wide (y > x), the two end arcs stack along y and the
            // sign of the edge angle picks the builder. Otherwise the arcs sit side by side along
            // x.
            if (m.y > m.x)
            {
                if (model.EdgeX.Angle < 0)
                {
                    return CreatePerimeter_EdgeTop_B_GT_A_ALFA_LT_NULL(model, ls);
                }
                else
                {
                    return CreatePerimeter_EdgeTop_B_GT_A_ALFA_GE_NULL(model, ls);
                }
            }
            else
            {
                return CreatePerimeter_EdgeTop_A_GE_B(model, ls);
            }
        }

        /// <summary>
        /// 创建刀把圆端柱边柱-EdgeTop
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <returns></returns>
        private IPerimeter CreatePerimeter_EdgeTop_A_GE_B(IColumnOvalModel model, double ls)
        {
            IColumnOvalModel m = model;
            if (m is null) return null;
            Perimeter p = new Perimeter();

            double a = m.x / 2;
            double b = m.y / 2;
            // The lower straight side is drawn whole only when x and x1 agree within 0.0001. When
            // they differ, only a stub of length Dx1 is drawn at each end and TrimBladeColumnX
            // cuts the rest.
            bool isStraight = Math.Abs(m.x - m.x1) < 0.0001;
            double Dy = Math.Abs(m.y - m.y1);
            bool HasLine = false;
            // The two end arcs are centred at (±Dy1, 0). For x=800 and y=400, Dy1 is 200.
            double y, x1 = m.x, y1 = m.y, Dx1 = (m.x1 - m.y) / 2, Dy1 = Math.Abs(m.x - m.y) / 2;
            if (y1 > x1)
            {
                x1 = m.y;
                y1 = m.x;
                Dx1 = (m.y1 - m.x) / 2;
            }
            // Offset radius of the end arcs is half the smaller size plus ls. For y=400 and ls=25
            // this gives 225.
            y = y1 / 2 + ls;
            Vector2D P11 = null;
            Vector2D P12 = null;
            // The edge line starts as a horizontal line at height b + |r| above the origin. It is
            // then tilted about its left point by the edge angle; the second point at x=100 only
            // sets the direction.
            Vector2D P21 = new Vector2D(0, b + Math.Abs(model.EdgeX.r));
            Vector2D P22 = new Vector2D(100, b + Math.Abs(model.EdgeX.r));
            P22.RotateAt(model.EdgeX.Angle, P21);
            if (model.EdgeX.Angle != 0)
            {
                // Probe point 0.001 beyond the far arc centre. If the tilted edge line leaves this
                // point on its left, the line would cut into the outline.
                Vector2D P_Set = model.EdgeX.Angle < 0 ? new Vector2D(Dy1 + 0.001, 0) : new Vector2D(-Dy1 - 0.001, 0);

                // In that case the real edge line is kept in P11/P12 for the final trim. The
                // working line is pushed past the probe point by its perpendicular distance plus
                // 1000, so the legs are built against a line clear of the outline. Example: with
                // the probe 200 from the line, the line moves 1200 along that perpendicular.
                if (VectorGeo.IsPointOnRightSide(P21, P22, P_Set) == false)
                {
                    HasLine = true;
                    P11 = P21;
                    P12 = P22;
                    Vector2D t_P_Plumb1 = VectorGeo.GetPlumbPointOnLine(P21, P22, P_Set);
                    Vector2D t_P_Vector1 = P_Set - t_P_Plumb1;

                    double lenth = t_P_Vector1.Length + 1000;
                    t_P_Vector1.Normalize();
                    t_P_Vector1 *= lenth;
                    P21 += t_P_Vector1;
                    P22 += t_P_Vector1;

                }
            }
            // Left leg point: half the smaller size along the reversed edge angle, moved onto the
            // left arc centre, then pushed out by ls. With angle 0 and the numbers above, this is
            // (-200,0) shifted to (-400,0), then to (-425,0).
            Vector2D t_tef_0_LT = new Vector2D(y1 / 2, 0);
            t_tef_0_LT.Rotate(model.EdgeX.Angle);
            t_tef_0_LT.Negate();
            t_tef_0_LT.X -= Dy1;
            Vector2D t_0_vector_LT = new Vector2D(ls, 0);
            t_0_vector_LT.Rotate(model.EdgeX.Angle);
            t_0_vector_LT.Negate();
            Vector2D t_tef_1_LT = t_tef_0_LT + t_0_vector_LT;

            // The leg runs from the foot of the perpendicular on the edge line down to the offset
            // arc point. Each leg stays perpendicular to the edge line whatever the tilt.
            Vector2D t_result_p_LT = VectorGeo.GetPlumbPointOnLine(P21, P22, t_tef_1_LT);

            LineSection t_section;
            ArcSection t_section_arc;
            t_section = new LineSection(t_result_p_LT.X, t_result_p_LT.Y, t_tef_1_LT.X, t_tef_1_LT.Y);
            p.Sections.Add(t_section);
            // The left arc sweeps from the leg direction to 270, the bottom of the arc where the
            // lower straight side begins.
            t_section_arc = new ArcSection(-Dy1, 0, y, t_0_vector_LT.Angle, 270);
            p.Sections.Add(t_section_arc);
            if (isStraight)
            {
                t_section = new LineSection(new Vector2D(-Dy1, -y), new Vector2D(Dy1, -y));
                p.Sections.Add(t_section);
            }
            else
            {
                t_section = new LineSection(new Vector2D(Dy1 - Dx1, -y), new Vector2D(Dy1, -y));
                p.Sections.Add(t_section);
                t_section = new LineSection(new Vector2D(-Dy1, -y), new Vector2D(-Dy1 + Dx1, -y));
                p.Sections.Add(t_section);
            }

            Vector2D t_tef_0_R = new Vector2D(y1 / 2, 0);
            t_tef_0_R.Rotate(model.EdgeX.Angle);
            t_tef_0_R.X += Dy1;
            // Negating the ls vector in place turns it back along the edge angle for the right
            // leg. The same object is reused, so this order is required.
            t_0_vector_LT.Negate();
            Vector2D t_tef_1_R = t_tef_0_R + t_0_vector_LT;

            Vector2D t_result_p_R = VectorGeo.GetPlumbPointOnLine(P21, P22, t_tef_1_R);
            t_section = new LineSection(t_result_p_R.X, t_result_p_R.Y, t_tef_1_R.X, t_tef_1_R.Y);
            p.Sections.Add(t_section);
            // The right arc sweeps from 270 back up to the leg direction, mirroring the left arc.
            t_section_arc = new ArcSection(Dy1, 0, y, 270, t_0_vector_LT.Angle);
            p.Sections.Add(t_section_arc);
            if (HasLine)
            {
                // The outline is trimmed against the real edge line saved before the shift, not
                // the shifted working line.
                p = TrimPerimeterOnEdge(p, P11, P12 - P11);
            }
            if (!isStraight)
                p = TrimBladeColumnX(model, ls, p);
            return p;
        }


        /// <summary>
        ///  创建刀把圆端柱边柱-EdgeTop
        ///  排除几个特殊的比如角柱的情况
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <returns></returns>
        private IPerimeter CreatePerimeter_EdgeTop_B_GT_A_ALFA_GE_NULL(IColumnOvalModel model, double ls)
        {
            IColumnOvalModel m = model;
            if (m is null) return null;
            Perimeter p = new Perimeter();
            double a = m.x / 2;
            double b = m.y / 2;
            // DX is not used below. IsStraight compares y with y1, because here the straight sides
            // run along y.
            double DX = Math.Abs(m.x - m.x1);
            bool IsStraight = Math.Abs(m.y - m.y1) < 0.0001;

            // Here the arc centres are (0, ±DY2), and R is half the smaller size plus ls. For
            // x=400, y=800 and ls=25: DY2 = 200 and R = 225.
            double x2 = m.y, y2 = m.x, DY2 = Math.Abs(m.x - m.y) / 2, Dx2 = (m.y1 - m.x) / 2;
            if (y2 > x2)
            {
                x2 = m.y;
                y2 = m.x;
                Dx2 = (m.y1 - m.x) / 2;
            }
            double R = y2 / 2 + ls;


            Vector2D P11 = new Vector2D(0, b + Math.Abs(model.EdgeX.r));
            Vector2D P12 = new Vector2D(100, b + Math.Abs(model.EdgeX.r));
            P12.RotateAt(model.EdgeX.Angle, P11);

            //指开偏移钢筋
            Vector2D t_tef_0_LT = new Vector2D(y2 / 2, 0);
            t_tef_0_LT.Rotate(model.EdgeX.Angle);
            t_tef_0_LT.Negate();
            // Left leg point lies on the lower arc (centre (0,-DY2)) along the reversed edge
            // angle. The arc then sweeps from that direction to 0.
            t_tef_0_LT.Y -= DY2;
            Vector2D t_0_vector_LT = new Vector2D(ls, 0);
            t_0_vector_LT.Rotate(model.EdgeX.Angle);
            t_0_vector_LT.Negate();
            Vector2D t_tef_1_LT = t_tef_0_LT + t_0_vector_LT;

            Vector2D t_result_p_LT = VectorGeo.GetPlumbPointOnLine(P11, P12, t_tef_1_LT);
            LineSection t_section;
            ArcSection t_section_arc;
            t_section = new LineSection(t_result_p_LT.X, t_result_p_LT.Y, t_tef_1_LT.X, t_tef_1_LT.Y);
            p.Sections.Add(t_section);
            t_section_arc = new ArcSection(0, -DY2, R, t_0_vector_LT.Angle, 0);
            p.Sections.Add(t_section_arc);
            Vector2D t_tef_0_R = new Vector2D(y2 / 2, 0);
            t_tef_0_R.Rotate(model.EdgeX.Angle);
            t_tef_0_R.Y += DY2;
            t_0_vector_LT.Negate();
            Vector2D t_tef_1_R = t_tef_0_R + t_0_vector_LT;

            Vector2D t_result_p_R = VectorGeo.GetPlumbPointOnLine(P11, P12, t_tef_1_R);
            // With a real tilt, the right side is built as a vertical line at x=R, the upper arc
            // from 0 to the leg direction, and a leg up to the edge line. With no tilt, the right
            // leg point is (R, DY2), and one vertical line from its foot down to (R, -DY2) covers
            // both leg and straight side.
            if (Math.Abs(model.EdgeX.Angle) > 0.001)
            {
                t_section = new LineSection(R, -DY2, R, DY2);
                p.Sections.Add(t_section);
                t_section_arc = new ArcSection(0, DY2, R, 0, t_0_vector_LT.Angle);
                p.Sections.Add(t_section_arc);

                t_section = new LineSection(t_result_p_R.X, t_result_p_R.Y, t_tef_1_R.X, t_tef_1_R.Y);
                p.Sections.Add(t_section);
            }
            else
            {
                t_section = new LineSection(t_result_p_R.X, t_result_p_R.Y, t_result_p_R.X, -DY2);
                p.Sections.Add(t_section);
            }
            if (!IsStraight)
                p = TrimBladeColumnY(model, ls, p);
            return p;
        }



        /// <summary>
        /// 创建刀把圆端柱EdgeTop
        /// 排除几个特殊的比如角柱的情况
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <returns></returns>
        private IPerimeter CreatePerimeter_EdgeTop_B_GT_A_ALFA_LT_NULL(IColumnOvalModel model, double ls)
        {
            IColumnOvalModel m = model;
            if (m is null) return null;
            Perimeter p = new Perimeter();
            double a = m.x / 2;
            double b = m.y / 2;
            double Dx = Math.Abs(m.x - m.x1);
            double Dy = Math.Abs(m.y - m.y1);
            // Only R and Dy2 are used below. With a negative angle, the left leg starts on the
            // upper arc (centre (0,Dy2)), so the construction mirrors the non-negative builder.
            double x2 = m.y, y2 = m.x, Dy2 = Math.Abs(m.x - m.y) / 2, Dx2 = (m.y1 - m.x) / 2;
            if (y2 > x2)
            {
                x2 = m.y;
                y2 = m.x;
                Dx2 = (m.y1 - m.x) / 2;
            }
            double R = y2 / 2 + ls;

            Vector2D P11 = new Vector2D(0, b + Math.Abs(model.EdgeX.r));
            Vector2D P12 = new Vector2D(100, b + Math.Abs(model.EdgeX.r));
            P12.RotateAt(model.EdgeX.Angle, P11);

            Vector2D t_tef_0_L = new Vector2D(y2 / 2, 0);
            t_tef_0_L.Rotate(model.EdgeX.Angle);
            t_tef_0_L.Negate();
            t_tef_0_L.Y += Dy2;
            Vector2D t_0_vector_L = new Vector2D(ls, 0);
            t_0_vector_L.Rotate(model.EdgeX.Angle);
            t_0_vector_L.Negate();
            Vector2D t_tef_1_L = t_tef_0_L + t_0_vector_L;

            Vector2D t_result_p_L = VectorGeo.GetPlumbPointOnLine(P11, P12, t_tef_1_L);
            LineSection t_section;
            ArcSection t_section_arc;
            t_section = new LineSection(t_result_p_L.X, t_result_p_L.Y, t_tef_1_L.X, t_tef_1_L.Y);
            p.Sections.Add(t_section);
            // This arc is skipped when the tilt is within 0.001 of zero, where its sweep would be
            // empty.
            if (Math.Abs(model.EdgeX.Angle) > 0.001)
            {
                t_section_arc = new ArcSection(0, Dy2, R, t_0_vector_L.Angle, 180);
                p.Sections.Add(t_section_arc);
            }

            t_section = new LineSection(-R, Dy2, -R, -Dy2);
            p.Sections.Add(t_section);

            // The lower arc ends at the edge angle itself. The right leg point is taken along that
            // angle from (0,-Dy2), so the arc meets the leg.
            t_section_arc = new ArcSection(0, -Dy2, R, 180, model.EdgeX.Angle);
            p.Sections.Add(t_section_arc);

            Vector2D t_tef_0_R = new Vector2D(y2 / 2, 0);
            t_tef_0_R.Rotate(model.EdgeX.Angle);
            t_tef_0_R.Y -= Dy2;

            t_0_vector_L.Negate();
            Vector2D t_tef_1_R = t_tef_0_R + t_0_vector_L;

            Vector2D t_result_p_R = VectorGeo.GetPlumbPointOnLine(P11, P12, t_tef_1_R);

            t_section = new LineSection(t_result_p_R.X, t_result_p_R.Y, t_tef_1_R.X, t_tef_1_R.Y);
            p.Sections.Add(t_section);
            // The stepped sides are trimmed only when y and y1 differ by at least 0.0001.
            if (Dy >= 0.0001)
                p = TrimBladeColumnY(model, ls, p);
            return p;
        }

        /// <summary>
        /// 创建刀把圆端柱EdgeBottom
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <returns></returns>
        private IPerimeter CreatePerimeter_EdgeBottom(IColumnOvalModel model, double ls)
        {
            // The bottom outline is the top outline turned half a turn about the origin.
            IPerimeter p0 = CreatePerimeter_EdgeTop(model, ls);
            // Matrix (-1,0,0,-1) maps (x,y) to (-x,-y). For example, (-425,0) becomes (425,0).
            Matrix matrix = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var item in p0.Sections)
            {
                if (item is ILineSection)
                {
                    ILineSection t_section = item as ILineSection;
                    // Each line section has its direction, start and end passed through the
                    // matrix, and each arc its centre, start and end. The same Perimeter object is
                    // returned rather than a new one.
                    matrix.TransformVector2D((Vector2D)t_section.DirectionVector);

                    matrix.TransformVector2D(t_section.StartVector);
                    matrix.TransformVector2D(t_section.EndVector);
                }
                else if (item is IArcSection)
                {
                    IArcSection t_section = item as IArcSection;
                    matrix.TransformVector2D(t_section.CenterVector);

                    matrix.TransformVector2D(t_section.StartVector);
                    matrix.TransformVector2D(t_section.EndVector);
                }
            }
            return p0;
        }

        /// <summary>
        /// 创建刀把圆端柱EdgeLeft
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <returns></returns>
        private IPerimeter CreatePerimeter_EdgeLeft(IColumnOvalModel model, double ls)
        {
            // The y-edge is moved into EdgeX and the x/y sizes are swapped for this call, so the
            // top builder can handle a left edge as if it were a top edge.
            IEdgeModel edgeY = model.EdgeY;
            model.EdgeX = edgeY;
            model.EdgeY = null;
            double x = model.x;
            double x1 = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = x;
            model.y1 = x1;
            IPerimeter p0 = CreatePerimeter_EdgeTop(model, ls);
            model.EdgeX = null;
            model.EdgeY = edgeY;
            // The restore order matters: y and y1 are read back from x and x1, which still hold
            // the swapped values, before x and x1 are reset from the saved locals.
            model.y = model.x;
            model.y1 = model.x1;
            model.x = x;
            model.x1 = x1;

            Matrix matrix = Matrix.Identity;
            // A quarter turn about the origin moves the outline built as a top edge onto the left
            // side.
            matrix.Rotate(90);
            foreach (var item in p0.Sections)
            {
                if (item is ILineSection)
                {
                    ILineSection t_section = item as ILineSection;
                    matrix.TransformVector2D((Vector2D)t_section.DirectionVector);

                    matrix.TransformVector2D(t_section.StartVector);
                    matrix.TransformVector2D(t_section.EndVector);
                }
                else if (item is IArcSection)
                {
                    IArcSection t_section = item as IArcSection;
                    matrix.TransformVector2D(t_section.CenterVector);

                    matrix.TransformVector2D(t_section.StartVector);
                    matrix.TransformVector2D(t_section.EndVector);
                }
            }
            return p0;
        }

        /// <summary>
        /// 创建刀把圆端柱EdgeRight
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <returns></returns>
        private IPerimeter CreatePerimeter_EdgeRight(IColumnOvalModel model, double ls)
        {
            // Same swap and restore as the left case. Only the final turn differs.
            IEdgeModel edgeY = model.EdgeY;
            model.EdgeX = edgeY;
            model.EdgeY = null;
            double x = model.x;
            double x1 = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = x;
            model.y1 = x1;
            IPerimeter p0 = CreatePerimeter_EdgeTop(model, ls);
            model.EdgeX = null;
            model.EdgeY = edgeY;
            model.y = model.x;
            model.y1 = model.x1;
            model.x = x;
            model.x1 = x1;

            Matrix matrix = Matrix.Identity;
            matrix.Rotate(90);
            // The quarter turn combined with a half turn gives a net three-quarter turn. Both turn
            // about the origin, so the order of the product does not change the result.
            matrix = new Matrix(-1, 0, 0, -1, 0, 0) * matrix;
            foreach (var item in p0.Sections)
            {
                if (item is ILineSection)
                {
                    ILineSection t_section = item as ILineSection;
                    matrix.TransformVector2D((Vector2D)t_section.DirectionVector);

                    matrix.TransformVector2D(t_section.StartVector);
                    matrix.TransformVector2D(t_section.EndVector);
                }
                else if (item is IArcSection)
                {
                    IArcSection t_section = item as IArcSection;
                    matrix.TransformVector2D(t_section.CenterVector);

                    matrix.TransformVector2D(t_section.StartVector);
                    matrix.TransformVector2D(t_section.EndVector);
                }
            }
            return p0;
        }

        /// <summary>
        /// 修剪刀把圆端柱x方向周长，D、E方向
        /// </summary>
        /// <param name="model"> 选择的柱的类型</param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <param name="perimeter"> 周长</param>
        private Perimeter TrimBladeColumnX(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            // Cuts the outline's upper and lower straight sides between the points ±Dx, where Dx
            // is half the difference between x and x1. Each cut sits at height Dy + ls, the same
            // height as the offset straight sides. Example: x=800, x1=600, y=400, ls=25 gives the
            // points (-100,225) and (100,225), then (100,-225) and (-100,-225).
            Vector2D O = new Vector2D();
            double Dx = Math.Abs(model.x - model.x1) / 2;
            double Dy = model.y / 2;

            Vector2D Ptop = new Vector2D(0 - Dx, Dy + ls);
            Vector2D Pbottom = new Vector2D(Dx, Dy + ls);
            perimeter = Trim(perimeter, O, Ptop, Pbottom);
            // Negating both points moves the cut to the opposite side, with the point order
            // reversed. Trim is then run a second time on the already trimmed outline.
            Ptop.Negate();
            Pbottom.Negate();
            perimeter = Trim(perimeter, O, Ptop, Pbottom);
            return perimeter;
        }


        /// <summary>
        ///修剪刀把圆端柱y方向周长，d、e方向
        /// </summary>
        /// <param name="model"> 选择的柱的类型</param>
        /// <param name="ls">保护层厚度,沿周长增加的大小</param>
        /// <param name="perimeter"> 周长</param>
        private Perimeter TrimBladeColumnY(IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            // Same as TrimBladeColumnX but for the left and right sides. The points lie at x =
            // ±(x/2 + ls), between y = ±Dy, where Dy is half the difference between y and y1.
            Vector2D O = new Vector2D();
            double Dy = Math.Abs(model.y - model.y1) / 2;
            double Dx = model.x / 2;

            Vector2D Ptop = new Vector2D(0 - Dx - ls, -Dy);
            Vector2D Pbottom = new Vector2D(-Dx - ls, Dy);
            perimeter = Trim(perimeter, O, Ptop, Pbottom);
            // Negation moves the cut to the right side at x = x/2 + ls, again with the point order
            // reversed.
            Ptop.Negate();
            Pbottom.Negate();
            perimeter = Trim(perimeter, O, Ptop, Pbottom);
            return perimeter;
        }
    }
}
