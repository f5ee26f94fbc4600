/*
 * Builds the anchor-rail positions and directions for a cruciform layout around a rectangular
 * column at a reentrant slab corner, plus gap points. Every corner is computed in the top-left
 * frame: CreatePositionAndDirection picks the corner from the signs of the two edge directions,
 * and the other three corners call the top-left builder and then mirror or half-turn the result
 * with a WPF matrix. The top-left builder first rejects geometry that cannot fit, then stores the
 * spans m_x_sr0 and m_y_sr0 and the outside-secondary-rail flag in fields that the four side
 * builders read, so those fields must be set before any side runs. Each side builder appends main,
 * constructive and secondary rails to one shared list, which is sorted at the end.
 */
using SellaVia.Math;

using RalroTia.Contracts;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// PositionDirectionStrategy_RectangularReentrantCorner_Cruciform 定义了 矩形锚钉布置 下 凹角布置出的 十字形锚钉布置策略。
    /// </summary>
    internal class PositionDirectionStrategy_RectangularReentrantCorner_Cruciform : PositionDirectionStrategy_Rectangular_Base
    {
        //柱侧轨道中距
        private readonly double m_sr0;

        //轨道的长度
        private readonly double m_sr;

        private int m_n_mr_x;

        private int m_n_mr_y;
        
        /// <summary>
        /// Span x + 2·sr0 written by the top-left pass and read by Top and Bottom, so it only holds
        /// a valid value after that pass has run.
        /// </summary>
        private double m_x_sr0;

        /// <summary>
        /// Span y + 2·sr0, written the same way and read by Right and Left.
        /// </summary>
        private double m_y_sr0;

        //secondary rail on outside
        private bool m_secondaryRailonOutSide;

        /// <summary>
        /// The model must also implement IEC2ArrangementModel: sr0 and sr are read once here, and
        /// with any other model the as-cast yields null and the member access throws.
        /// </summary>
        public PositionDirectionStrategy_RectangularReentrantCorner_Cruciform(IArrangementModel model) : base(model)
        {
            m_sr0 = (model as IEC2ArrangementModel).sr0;
            m_sr = (model as IEC2ArrangementModel).sr;
        }

        /// <summary>
        /// 生成布置列表。
        /// </summary>
        /// <returns></returns>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // Only reentrant-corner columns are handled; any other edge type, or no model, yields
            // null rather than an empty list.
            if (m_model == null || m_model.EdgeType != EColumnLocation.ReentrantCorner)
                return null;

            //左上角
            if (m_model.EdgeX != null && m_model.EdgeY != null
                && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                // Edge X positive with edge Y negative is the reference top-left case; the other
                // three sign pairs are mapped onto it, and if either edge is null no branch
                // matches and null is returned.
                return CreatePositionAndDirection_CornerTopLeft();
            }
            else if (m_model.EdgeX != null && m_model.EdgeY != null
                && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerTopRight();
            }
            else if (m_model.EdgeY != null && m_model.EdgeX != null 
                && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerBottomLeft();
            }
            else if (m_model.EdgeY != null && m_model.EdgeX != null
                    && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerBottomRight();
            }
            else
                return null;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            // m_model must implement IColumnRectangleModel to supply x, y, x1, y1 and dm.
            var model = m_model as IColumnRectangleModel;
            var list = new List<IPositionAndDirection>();

            // No layout when EdgeX.r + y + sr or EdgeY.r + x + sr falls below 0.75·dm, with a 1e-4
            // tolerance; for dm=100 each sum must reach 75.
            if (model.EdgeX.r + model.y + m_sr < 0.75 * model.dm - 0.0001
                || model.EdgeY.r + model.x + m_sr < 0.75 * model.dm - 0.0001)
            {
                return null;
            }

            // The column side plus sr0 on each end, so the top and bottom rails run from x/2+sr0
            // to -(x/2+sr0).
            m_x_sr0 = model.x + 2 * m_sr0;
            m_n_mr_x = MathPlus.RoundDown<int>((m_x_sr0 - 0.1) / (1.5 * model.dm)) + 2;

            m_y_sr0 = model.y + 2 * m_sr0;
            m_n_mr_y = Math.Max(1, MathPlus.RoundDown<int>((m_y_sr0 - 0.1) / (1.5 * model.dm)));

            // 2√2·sr > 2·dm, i.e. sr·√2 > dm, decides whether the extra secondary rails 0.75·dm
            // beyond the span ends are added on the right side and in Left_Case1; sr=80, dm=100
            // gives 226.3 > 200.001, so true.
            m_secondaryRailonOutSide = Math.Sqrt(8 * Math.Pow(m_sr, 2)) > model.dm * 2 + 0.001;

            //左侧
            CreatePositionAndDirection_Left(model, list);

            //上侧
            CreatePositionAndDirection_Top(model, list);

            //右侧
            CreatePositionAndDirection_Right(model, list);

            //下侧
            CreatePositionAndDirection_Bottom(model, list);

            //起始点
            CreateGrapPoint(list);

            // Sorted once all four sides and the gap points are in.
            list?.Sort();

            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // Edge angles are negated only around the top-left pass and restored right after it,
            // before the null check, so the shared model ends with its original angles whether or
            // not a layout is returned.
            m_model.EdgeX.Angle *= (-1);
            m_model.EdgeY.Angle *= (-1);
            var list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= (-1);
            m_model.EdgeY.Angle *= (-1);

            // WPF Matrix(m11, m12, m21, m22, offsetX, offsetY): this one negates x only, mirroring
            // the top-left result across the y axis.
            var rMatrix = new Matrix(-1, 0, 0, 1, 0, 0);

            if (list == null)
            {
                return null;
            }

            foreach (var item in list)
            {
                // Both the position and the direction of each item go through the mirror; the
                // direction is cast to Vector2D for the transform.
                rMatrix.TransformVector2D(item.Position);
                rMatrix.TransformVector2D((Vector2D)item.Direction);
            }

            // Sorted again once the coordinates have been mirrored.
            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            // As for the top-right corner, the angles are negated around the top-left pass and
            // restored before any return.
            m_model.EdgeX.Angle *= (-1);
            m_model.EdgeY.Angle *= (-1);
            var list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= (-1);
            m_model.EdgeY.Angle *= (-1);

            // Negates y only, mirroring across the x axis.
            var rMatrix = new Matrix(1, 0, 0, -1, 0, 0);

            if (list == null)
            {
                return null;
            }

            foreach (var item in list)
            {
                rMatrix.TransformVector2D(item.Position);
                rMatrix.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {

            // No angle negation here, unlike the two mirrored corners: the matrix below negates
            // both axes, a half-turn about the origin.
            var list = CreatePositionAndDirection_CornerTopLeft();
            var rMatrix = new Matrix(-1, 0, 0, -1, 0, 0);

            if (list == null)
            {
                return null;
            }

            foreach (var item in list)
            {
                rMatrix.TransformVector2D(item.Position);
                rMatrix.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }
        
        /// <summary>
        /// Adds gap points on the column outline: always the corner (-x/2, y/2) pointing 135°, then
        /// four more on each pair of faces where x1 or y1 differs from x or y, then any points
        /// derived from slab openings.
        /// </summary>
        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            var model = m_model as IColumnRectangleModel;
            var x_2 = model.x / 2;
            var y_2 = model.y / 2;
            // Size differences between x and x1 and between y and y1; a difference under 1e-4
            // counts as none.
            var dx = Math.Abs(model.x - model.x1);
            var dy = Math.Abs(model.y - model.y1);
            var hasDx = dx > 0.0001;
            var hasDy = dy > 0.0001;

            var gp = new PositionAndDirection(new Vector2D(-x_2, y_2), 135);
            gp.IsTypeOf = EPositionAndDirection.GapPoint;
            list.Add(gp);

            if (hasDx)
            {
                // Four points at ±dx/2 on the top (90°) and bottom (270°) faces; x=400, x1=300
                // puts them at x=±50.
                gp = new PositionAndDirection(new Vector2D(-dx / 2, y_2), 90);
                gp.IsTypeOf = EPositionAndDirection.GapPoint;
                list.Add(gp);

                gp = new PositionAndDirection(new Vector2D(dx / 2, y_2), 90);
                gp.IsTypeOf = EPositionAndDirection.GapPoint;
                list.Add(gp);

                gp = new PositionAndDirection(new Vector2D(-dx / 2, -y_2), 270);
                gp.IsTypeOf = EPositionAndDirection.GapPoint;
                list.Add(gp);

                gp = new PositionAndDirection(new Vector2D(dx / 2, -y_2), 270);
                gp.IsTypeOf = EPositionAndDirection.GapPoint;
                list.Add(gp);
            }

            if (hasDy)
            {
                // Four points at ±dy/2 on the left (180°) and right (0°) faces.
                gp = new PositionAndDirection(new Vector2D(-x_2, -dy / 2), 180);
                gp.IsTypeOf = EPositionAndDirection.GapPoint;
                list.Add(gp);

                gp = new PositionAndDirection(new Vector2D(-x_2, dy / 2), 180);
                gp.IsTypeOf = EPositionAndDirection.GapPoint;
                list.Add(gp);

                gp = new PositionAndDirection(new Vector2D(x_2, -dy / 2), 0);
                gp.IsTypeOf = EPositionAndDirection.GapPoint;
                list.Add(gp);

                gp = new PositionAndDirection(new Vector2D(x_2, dy / 2), 0);
                gp.IsTypeOf = EPositionAndDirection.GapPoint;
                list.Add(gp);
            }

            //对于筏板开孔，添加起始点。
            if (m_model.Openings.Count > 0)
            {
                // Derived from m_model.Openings and appended only when it yields any items.
                var pList = CreatePositionAndDirectionFromOpenings();

                if (pList.Count() > 0)
                    list.AddRange(pList);
            }

        }
        
        /// <summary>
        /// Right side, rails pointing 0°: secondary rails at x/2+sr on both ends of the ±(y/2+sr0)
        /// span, main rails on the face x/2 between them, and outer secondaries 0.75·dm beyond each
        /// end when m_secondaryRailonOutSide is set.
        /// </summary>
        private void CreatePositionAndDirection_Right(IColumnRectangleModel model, List<IPositionAndDirection> list)
        {
            var x_2 = model.x / 2;
            var y_2 = model.y / 2 + m_sr0;

            var mo = 0.00001;
            var dy = model.y1 / 2;
            // Only when y1 differs from y are the rails split into main and constructive.
            var isClose = Math.Abs(model.y - model.y1) > 0.0001;
            // n_mr interior rails divide the 2·y_2 span into n_mr+1 equal gaps of at most 1.5·dm:
            // y=300, sr0=50, dm=100 gives span 400, floor(399.9/150)=2 rails, gap 133.33, rails at
            // y=-66.67 and 66.67. The 0.1 keeps an exact multiple such as 450 at 2 rails instead
            // of 3.
            var n_mr = Math.Max(0, MathPlus.RoundDown<int>((m_y_sr0 - 0.1) / (1.5 * model.dm)));
            var ly_mr = m_y_sr0 / (n_mr + 1);
            var d_sr_x = model.x / 2 + m_sr;


            var distance = new Vector2D(d_sr_x, -y_2 - 0.75 * model.dm);
            if (m_secondaryRailonOutSide)
            {
                list.Add(new PositionAndDirection(distance, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail });
            }

            distance = new Vector2D(d_sr_x, -y_2);
            list.Add(new PositionAndDirection(distance, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            for (int i = 0; i < n_mr; i++)
            {
                distance = new Vector2D(x_2, -y_2 + ly_mr * (i + 1));
                if (isClose)
                {
                    // A rail stays main only within y1/2 of either end of the ±y_2 span (tolerance
                    // mo); rails in the middle band become constructive rails when further rails
                    // are allowed and are dropped otherwise.
                    if ((distance.Y <= 0 + mo && distance.Y <= -y_2 + dy + mo) ||
                        (distance.Y >= 0 - mo && distance.Y >= y_2 - dy - mo))
                    {
                        list.Add(new PositionAndDirection(distance, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(distance, 0) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(distance, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            // Upper-end secondary rail, matching the lower one at -y_2.
            distance = new Vector2D(d_sr_x, y_2);
            list.Add(new PositionAndDirection(distance, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            distance = new Vector2D(d_sr_x, y_2 + 0.75 * model.dm);
            if (m_secondaryRailonOutSide)
            {
                list.Add(new PositionAndDirection(distance, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail });
            }
        }

        /// <summary>
        /// Top face, rails pointing 90°, laid from x/2+sr0 leftwards; when the span is cut, the
        /// last rail lands at -x/2 - EdgeY.r + 0.75·dm, i.e. 0.75·dm inside the edge.
        /// </summary>
        private void CreatePositionAndDirection_Top(IColumnRectangleModel model, List<IPositionAndDirection> list)
        {
            var x_2 = model.x / 2;
            var y_2 = model.y / 2;
            // (m_x_sr0 - x)/2 equals sr0, so the first rail sits sr0 beyond the right end of the
            // face.
            var dx_1 = x_2 + (m_x_sr0 - model.x) / 2;
            var mo = 0.00001;
            var dx = model.x1 / 2;

            var isClose = Math.Abs(model.x - model.x1) > 0.0001;

            // Cut only when EdgeY.r < 0.75·dm + sr0.
            var x_sr0 = Math.Min(m_x_sr0, m_x_sr0 + (model.EdgeY.r - 0.75 * model.dm - m_sr0));
            // n_mr counts both ends, so the spacing x_sr0/(n_mr-1) is at most 1.5·dm: x=400,
            // sr0=50, dm=100 and a large EdgeY.r give 500, floor(499.9/150)+2 = 5 rails at 250,
            // 125, 0, -125, -250.
            var n_mr = MathPlus.RoundDown<int>((x_sr0 - 0.1) / (1.5 * model.dm)) + 2;
            var lx_mr = x_sr0 / (n_mr - 1);

            // Spacing under 0.75·dm keeps only the first rail at dx_1.
            if (lx_mr < 0.75 * model.dm)
            {
                n_mr = 1;
            }

            // No top rails at all when EdgeY.r + x + sr0 is below 0.75·dm.
            if (model.EdgeY.r + model.x + m_sr0 < 0.75 * model.dm - mo)
            {
                n_mr = 0;
            }

            for (int i = 0; i < n_mr; i++)
            {
                var distance = new Vector2D(dx_1 - lx_mr * i, y_2);
                if(isClose)
                {
                    // For x1 different from x, rails with |X| of at least (x - x1)/2 are main:
                    // with x=400, x1=300 the rail at 0 becomes constructive, or is dropped when
                    // further rails are not allowed.
                    if ((distance.X <= 0 + mo && distance.X <= -x_2 + dx + mo) ||
                        (distance.X >= 0 - mo && distance.X >= x_2 - dx - mo))
                    {
                        list.Add(new PositionAndDirection(distance, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(distance, 90) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(distance, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            // One secondary rail left of the column, at x = -x/2 - sr0 - 0.75·dm and y = y/2 + sr
            // (d_sr_x holds a y coordinate here), only when EdgeY.r is at least 1.5·dm + sr0.
            if (model.EdgeY.r - 0.75 * model.dm - m_sr0 >= 0.75 * model.dm - mo)
            {
                var d_sr_x = model.y / 2 + m_sr;
                var distance = new Vector2D(-x_2 - m_sr0 - 0.75 * model.dm, d_sr_x);
                list.Add(new PositionAndDirection(distance, 90) { IsTypeOf = EPositionAndDirection.SecondaryRail });
            }
        }
        
        /// <summary>
        /// Left face, rails pointing 180°. With EdgeX.r at least sr0 the layout with secondary
        /// rails in Left_Case1 is used; otherwise only main or constructive rails on x = -x/2,
        /// running up from -(y/2+sr0).
        /// </summary>
        private void CreatePositionAndDirection_Left(IColumnRectangleModel model,List<IPositionAndDirection> list)
        {
            if (model.EdgeX.r >= m_sr0)
            {
                CreatePositionAndDirection_Left_Case1(model, list);
                return;
            }

            var x_2 = model.x / 2;
            var y_2 = model.y / 2 + m_sr0;
            var mo = 0.00001;
            var dy = model.y1 / 2;
            var isClose = Math.Abs(model.y - model.y1) > 0.0001;

            // EdgeX.r < sr0 here, so the span is always cut and the top rail lands at y/2 +
            // EdgeX.r - 0.75·dm: y=300, sr0=50, dm=100, EdgeX.r=20 give 295, floor(294.9/150)+2 =
            // 3 rails spaced 147.5 at -200, -52.5, 95.
            var y_sr0 = Math.Min(m_y_sr0, m_y_sr0 + (model.EdgeX.r - 0.75 * model.dm - m_sr0));

            var n_mr = MathPlus.RoundDown<int>((y_sr0 - 0.1) / (1.5 * model.dm)) + 2;
            var ly_mr = y_sr0 / (n_mr - 1);

            // Spacing under 0.75·dm leaves only the bottom rail at -y_2.
            if(ly_mr < 0.75 * model.dm)
            {
                n_mr = 1;
            }

            // No left rails when EdgeX.r + y + sr0 is below 0.75·dm.
            if(model.EdgeX.r + model.y + m_sr0 < 0.75 * model.dm - mo)
            {
                n_mr = 0;
            }

            for (int i = 0; i < n_mr; i++)
            {
                var distance = new Vector2D(-x_2, -y_2 + ly_mr * i);
                if(isClose)
                {
                    // Same split as on the right side: main within y1/2 of either end of ±y_2,
                    // otherwise constructive if allowed.
                    if ((distance.Y <= 0 + mo && distance.Y <= -y_2 + dy + mo) ||
                        (distance.Y >= 0 - mo && distance.Y >= y_2 - dy - mo))
                    {
                        list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                }
                
            }

        }

        /// <summary>
        /// Left side when EdgeX.r ≥ sr0: secondary rails at x = -x/2 - sr at both ends of the span,
        /// interior main rails on the face, and possibly one more secondary sr above the top end.
        /// </summary>
        private void CreatePositionAndDirection_Left_Case1(IColumnRectangleModel model, List<IPositionAndDirection> list)
        {
            var x_2 = model.x / 2;
            var y_2 = model.y / 2 + m_sr0;
            var mo = 0.00001;
            var dy = model.y1 / 2;
            var isClose = Math.Abs(model.y - model.y1) > 0.0001;

            var d_sr_x = -x_2;
            d_sr_x -= m_sr;

            // Cut only when EdgeX.r < 0.75·dm + sr0, which keeps the top end 0.75·dm inside the
            // edge at y/2 + EdgeX.r.
            var y_sr0 = Math.Min(m_y_sr0, m_y_sr0 + (model.EdgeX.r - 0.75 * model.dm - m_sr0));
            // Interior rails only, so the span gets n_mr+1 equal gaps: y=300, sr0=50, dm=100,
            // EdgeX.r=200 give span 400, 2 rails at -66.67 and 66.67, ends at -200 and 200.
            var n_mr = MathPlus.RoundDown<int>((y_sr0 - 0.1) / (1.5 * model.dm));

            var ly_mr = y_sr0 / (n_mr + 1);


            var distance = new Vector2D(d_sr_x, -y_2 - 0.75 * model.dm);
            if (m_secondaryRailonOutSide)
            {
                list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail });
            }

            distance = new Vector2D(d_sr_x, -y_2);
            list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            for (int i = 0; i < n_mr; i++)
            {
                distance = new Vector2D(-x_2, -y_2 + ly_mr * (i + 1));
                if (isClose)
                {
                    if ((distance.Y <= 0 + mo && distance.Y <= -y_2 + dy + mo) ||
                        (distance.Y >= 0 - mo && distance.Y >= y_2 - dy - mo))
                    {
                        list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            // -y_2 + ly_mr·(n_mr+1) equals -y_2 + y_sr0, the top end of the span.
            distance = new Vector2D(d_sr_x, -y_2 + ly_mr * (n_mr + 1));
            list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            // The extra secondary rail sr higher is added only if it stays 0.75·dm below y/2 +
            // EdgeX.r: with sr=80 and the example above, asY=280 leaves 70 and is skipped, while
            // EdgeX.r=300 leaves 170 and adds it.
            var asY = -y_2 + ly_mr * (n_mr + 1) + m_sr;
            if(model.EdgeX.r + model.y / 2 - asY >= 0.75 * model.dm - 0.0001)
            {
                distance = new Vector2D(d_sr_x, asY);
                list.Add(new PositionAndDirection(distance, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail });
            }
        }


        /// <summary>
        /// Bottom face, rails pointing 270°, on the same grid as an uncut top side, from x/2+sr0
        /// leftwards to -(x/2+sr0).
        /// </summary>
        private void CreatePositionAndDirection_Bottom(IColumnRectangleModel model, List<IPositionAndDirection> list)
        {
            var x_2 = model.x / 2;
            var y_2 = model.y / 2;
            var dx_1 = x_2 + (m_x_sr0 - model.x) / 2;
            var mo = 0.00001;
            var dx = model.x1 / 2;
            var isClose = Math.Abs(model.x - model.x1) > 0.0001;

            // x=400, sr0=50, dm=100 give 5 rails at 250, 125, 0, -125, -250.
            var n_mr = MathPlus.RoundDown<int>((m_x_sr0 - 0.1) / (1.5 * model.dm)) + 2;
            var lx_mr = m_x_sr0 / (n_mr - 1);
            // Matches the case in which Left skips Left_Case1; then the leftmost bottom rail at
            // -(x/2+sr0) is dropped and two secondary rails take its corner.
            var leftAsPositive = model.EdgeX.r < m_sr0;

            if(leftAsPositive)
            {
                // Decremented after lx_mr is computed, so the remaining rails keep their spacing;
                // the example keeps 250 down to -125.
                n_mr--;
            }

            for (int i = 0; i < n_mr; i++)
            {
                var distance = new Vector2D(dx_1 - lx_mr * i, -y_2);
                if(isClose)
                {
                    // Same main/constructive rule as the top side.
                    if ((distance.X <= 0 + mo && distance.X <= -x_2 + dx + mo) ||
                        (distance.X >= 0 - mo && distance.X >= x_2 - dx - mo))
                    {
                        list.Add(new PositionAndDirection(distance, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(distance, 270) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(distance, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            if(leftAsPositive)
            {
                // Secondary rails at y = -(y/2+sr) (d_sr_x holds a y coordinate), at x = -x/2 -
                // sr0 and 0.75·dm further left: -250 and -325 in the example.
                var d_sr_x = -(model.y / 2 + m_sr);
                var distance = new Vector2D(-x_2 - m_sr0, d_sr_x);
                list.Add(new PositionAndDirection(distance, 270) { IsTypeOf = EPositionAndDirection.SecondaryRail });

                distance = new Vector2D(-x_2 - m_sr0 - 0.75 * model.dm, d_sr_x);
                list.Add(new PositionAndDirection(distance, 270) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            }
        }

    }
}
