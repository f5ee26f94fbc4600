/*
 * Produces the positions and directions of radial rails and related accessories around a circular
 * corner column. CreatePositionAndDirection checks that the model is a corner, then picks one of
 * four corners from the signs of the EdgeX and EdgeY directions. Only the top-left case is
 * computed directly. It fans rails over a quarter turn and adds a gap point, edge avoidance points
 * and entries from openings. It then sorts the list and empties it if fewer than two rails remain.
 * The other three corners call it and mirror or rotate the result with a WPF Matrix; two of them
 * negate both edge angles on the shared model around that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using RalroTia.Contracts;
using SellaVia.Math;
using SellaVia.Drawing;

namespace RalroTia.Arrangement
{
    class PositionDirectionStrategy_CircularCorner_Radial : PositionDirectionStrategy_Circular_Base
    {
        #region Constructor

        public PositionDirectionStrategy_CircularCorner_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Returns null, not an empty list, when the model is missing, is not a corner, lacks
        /// either edge, or has a pair of directions matched by none of the branches below, so
        /// callers must handle both null and empty results.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            //模型为空或不是角柱时，终止下方代码执行，返回null
            if (m_model == null || m_model.EdgeType != EColumnLocation.Corner)
            {
                return null;
            }
            //Top/Bot and Left/right

            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                // EdgeX positive with EdgeY negative counts as the top-left corner; the other
                // three sign pairs map to the remaining corners.
                return CreatePositionAndDirection_CornerTopLeft();
            }
            else if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerTopRight();
            }
            else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerBottomLeft();
            }
            else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerBottomRight();
            }

            return null;
        }

        #region Private Methods

        #region TopLeft

        /// <summary>
        /// 主体思想为求径向抗剪钉轨序列的端点，特判其他配件的布置情况
        /// </summary>
        /// <returns></returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            // Radius, dm, sr0_Factor and the edge offsets r are all read through this
            // circular-column view of the model.
            IColumnCircleModel model = m_model as IColumnCircleModel; ;

            List<IPositionAndDirection> m_info = new List<IPositionAndDirection>();
            double limit = 0.00001;
            // i_1 = (R + sr0_Factor·dm)·sin(2·m_angle°) − R; e.g. R=200, sr0_Factor·dm=100 and
            // m_angle=45 give sin 90°=1 and i_1=100, so each edge needs 500 + edge.r ≥ 0.75·dm −
            // limit, otherwise the corner is too tight and an empty list is returned before any
            // rail is placed.
            double i_1 = (model.Radius + model.sr0_Factor * model.dm) * Math.Sin(m_angle * 2 / 180 * Math.PI) - model.Radius;
            if (2 * model.Radius + model.EdgeX.r + i_1 < 0.75 * model.dm - limit || 2 * model.Radius + model.EdgeY.r + i_1 < 0.75 * model.dm - limit)
            {
                return m_info;
            }

            double radius = model.Radius;
            // e is the angular step between neighbouring rails: m_secondaryRailCount secondary
            // rails sit between main rails m_angle apart, so m_angle=45 with 2 secondary rails
            // gives e=15 and max_num=round(90/15)=6 steps over the quarter turn.
            double e = m_angle / (m_secondaryRailCount + 1);

            int max_num = Convert.ToInt32(90 / e);
            double r = 0.75 * model.dm;
            // limit_top (EdgeY) and limit_left (EdgeX) are true when the column radius plus that
            // edge's offset exceeds r=0.75·dm, allowing for the 1e-5 tolerance.
            bool limit_top = radius + model.EdgeY.r + limit > r;
            bool limit_left = radius + model.EdgeX.r + limit > r;
            PositionAndDirection p = null;
            int bottom_border = 0;
            int top_border = max_num;

            // A false flag drops one whole main-rail interval at its end of the fan: bottom_border
            // skips indices 0..multiple−1 (the 270° end), top_border stops multiple steps short of
            // max_num (the 0° end); with e=15 and multiple=3, both false leave only i=3, which is
            // 315°.
            if (!limit_top || !limit_left)
            {
                int multiple = m_secondaryRailCount + 1;
                if (!limit_top)
                {
                    bottom_border = multiple;
                }

                if (!limit_left)
                {
                    top_border = max_num - multiple;
                }
            }

            #region 放置抗剪钉轨序列
            //放置抗剪钉轨
            for (int i = bottom_border; i <= top_border; i++)
            {
                // Angles run from 270° to 360°, wrapped to 0 by the modulo: e=15 gives 270, 285,
                // …, 345, 0. An angle within 0.01 of a multiple of m_angle marks a main rail, so
                // for m_angle=45 the angles 270, 315 and 0 are main and the rest secondary.
                double sNum = (e * i + 270) % 360;
                Vector2D o_sr = new Vector2D(radius, 0);
                o_sr.Rotate(sNum);
                IPositionAndDirection info = new PositionAndDirection(o_sr, sNum)
                {
                    IsTypeOf = ((sNum % m_angle) < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail
                };

                m_info.Add(info);
            }
            //放置支持悬挑

            p = new PositionAndDirection(new Vector2D(-model.Radius / Math.Sqrt(2), model.Radius / Math.Sqrt(2)), 135)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };
            // The gap point lies on the circle at 135°, diametrically opposite the middle of the
            // rail fan at 315°.
            m_info.Add(p);

            #endregion 放置抗剪钉轨序列

            #region 指定抗剪钉轨两侧避退距离

            //水平方向
            double limit_n1 = radius;
            double dis = 1.5;
            int num = 0;
            double limit_n = limit_n1;
            // When radius + EdgeY.r − r exceeds r, num points are spaced evenly no more than
            // 1.5·dm apart along y=−R, facing 270°. E.g. R=200, EdgeY.r=300, dm=20: length 485,
            // num=floor(485/30)+1=17, dis_short≈28.5, so x runs from −28.5 to −485. These entries
            // keep the default IsTypeOf.
            if (limit_n + model.EdgeY.r - r + limit > r)
            {
                num = MathPlus.RoundDown<int>((limit_n + model.EdgeY.r - r - limit) / (dis * model.dm)) + 1;
                double dis_short = (limit_n + model.EdgeY.r - r) / num;
                for (int i = 1; i <= num; i++)
                {
                    //上
                    Vector2D o_panel = new Vector2D(0, -model.Radius);
                    o_panel.X -= i * dis_short;
                    m_info.Add(new PositionAndDirection(o_panel, 270));
                }
            }
            else if (!limit_top)
            {
                //筛选所有主抗剪钉轨
                var m_info_sr = from s in m_info
                                where s.IsTypeOf == EPositionAndDirection.MainRail
                                orderby ((Vector2D)s.Direction).Angle
                                select s;
                //选择角度最小的主抗剪钉轨
                IPositionAndDirection first_sr = m_info_sr.FirstOrDefault();
                //该抗剪钉轨端部坐标
                Vector2D g = first_sr.Position + (Vector2D)first_sr.Direction * model.sr0_Factor * model.dm;
                //边界位置坐标
                Vector2D w = new Vector2D(0, -model.Radius);
                // In the short case w marks the boundary along the EdgeY side. A SubCategory 1
                // secondary rail is added there only when g, the end of the lowest-angle main rail
                // sr0_Factor·dm along its direction, satisfies g.X ≥ w.X.
                w.X -= radius + model.EdgeY.r - r;
                if (g.X >= w.X)
                {
                    m_info.Add(new PositionAndDirection(w, 270)
                    {
                        IsTypeOf = EPositionAndDirection.SecondaryRail,
                        SubCategory = 1
                    });
                }
            }

            //竖直
            limit_n = limit_n1;
            // Same spacing rule on the EdgeX side: points at x=R climb in y from dis_short up to
            // radius + EdgeX.r − r, facing 0°.
            if (limit_n + model.EdgeX.r - r + limit > r)
            {
                num = MathPlus.RoundDown<int>((limit_n + model.EdgeX.r - r - limit) / (dis * model.dm)) + 1;
                double dis_short = (limit_n + model.EdgeX.r - r) / num;
                for (int i = 1; i <= num; i++)
                {
                    //右

                    Vector2D o_panel = new Vector2D(model.Radius, 0);
                    o_panel += new Vector2D();
                    o_panel.Y += i * dis_short;
                    m_info.Add(new PositionAndDirection(o_panel, 0));
                }
            }
            else if (!limit_left)
            {
                //筛选所有主抗剪钉轨
                var m_info_sr = from s in m_info
                                where s.IsTypeOf == EPositionAndDirection.MainRail
                                orderby ((Vector2D)s.Direction).Angle
                                select s;
                //选择角度最大的主抗剪钉轨
                IPositionAndDirection first_sr = m_info_sr.LastOrDefault();
                //该抗剪钉轨端部坐标
                Vector2D g = first_sr.Position + (Vector2D)first_sr.Direction * model.sr0_Factor * model.dm;
                //边界位置坐标
                Vector2D w = new Vector2D(model.Radius, 0);
                // Mirror of the EdgeY short case, using the highest-angle main rail and requiring
                // g.Y ≤ w.Y.
                w.Y += radius + model.EdgeX.r - r;
                if (g.Y <= w.Y)
                {
                    m_info.Add(new PositionAndDirection(w, 0)
                    {
                        IsTypeOf = EPositionAndDirection.SecondaryRail,
                        SubCategory = 1,
                    });
                }
            }

            #endregion 指定抗剪钉轨两侧避退距离

            #region 判断开洞边界是否需要布置抗剪钉轨
            // Entries built by the base class around openings are appended before the sort and the
            // final count. Any of them typed as main or secondary rails count toward the two-rail
            // minimum.
            if (m_model.Openings.Count > 0)
            {
                //在开洞周围确认抗剪钉轨布置的情况
                List<IPositionAndDirection> m_info_i = CreatePositionAndDirectionFromOpenings();

                if (m_info_i.Count() > 0)
                {
                    m_info.AddRange(m_info_i);
                }
            }

            #endregion 判断开洞边界是否需要布置抗剪钉轨

            //排序
            m_info.Sort();
            //如果主抗剪钉轨和二级抗剪钉轨的数量太少，则不能布置(返回长度设为0)
            if (
                m_info.Count(n => n.IsTypeOf == EPositionAndDirection.MainRail || n.IsTypeOf == EPositionAndDirection.SecondaryRail) < 2)
            {
                //返回长度设为0
                m_info.Clear();
            }

            // An empty list here means no valid layout; this method never returns null.
            return m_info;
        }

        #endregion TopLeft

        #region TopRight

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // Both edge angles are negated on the shared model only for the duration of the
            // top-left call and restored right after it, so the model is left as it was.
            m_model.EdgeX.Angle = -1 * m_model.EdgeX.Angle;
            m_model.EdgeY.Angle = -1 * m_model.EdgeY.Angle;
            List<IPositionAndDirection> tempAccessory = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle = -1 * m_model.EdgeX.Angle;
            m_model.EdgeY.Angle = -1 * m_model.EdgeY.Angle;

            // Matrix(-1,0,0,1,0,0) maps (x, y) to (−x, y). It is applied to every position and
            // direction, and the list is then re-sorted because mirroring changes the order.
            Matrix rotationMatrix = new Matrix(-1, 0, 0, 1, 0, 0);

            if (tempAccessory == null)
            {
                return null;
            }

            foreach (var accessory in tempAccessory)
            {
                rotationMatrix.TransformVector2D(accessory.Position);
                rotationMatrix.TransformVector2D((Vector2D)accessory.Direction);
            }
            tempAccessory.Sort();
            return tempAccessory;
        }

        #endregion TopRight

        #region BottomLeft

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            // Same temporary angle flip as the top-right case, but the mirror below maps (x, y) to
            // (x, −y).
            m_model.EdgeX.Angle = -1 * m_model.EdgeX.Angle;
            m_model.EdgeY.Angle = -1 * m_model.EdgeY.Angle;
            List<IPositionAndDirection> tempAccessory = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle = -1 * m_model.EdgeX.Angle;
            m_model.EdgeY.Angle = -1 * m_model.EdgeY.Angle;

            Matrix rotationMatrix = new Matrix(1, 0, 0, -1, 0, 0);

            if (tempAccessory == null)
            {
                return null;
            }

            foreach (var accessory in tempAccessory)
            {
                rotationMatrix.TransformVector2D(accessory.Position);
                rotationMatrix.TransformVector2D((Vector2D)accessory.Direction);
            }
            tempAccessory.Sort();
            return tempAccessory;
        }

        #endregion BottomLeft

        #region BottomRight

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            // No angle flip here. The matrix maps (x, y) to (−x, −y), a 180° turn that keeps
            // orientation, unlike the single-axis mirrors.
            List<IPositionAndDirection> tempAccessory = CreatePositionAndDirection_CornerTopLeft();

            Matrix rotationMatrix = new Matrix(-1, 0, 0, -1, 0, 0);

            if (tempAccessory == null)
            {
                return null;
            }

            foreach (var accessory in tempAccessory)
            {
                rotationMatrix.TransformVector2D(accessory.Position);
                rotationMatrix.TransformVector2D((Vector2D)accessory.Direction);
            }
            tempAccessory.Sort();
            return tempAccessory;
        }

        #endregion BottomRight

        #endregion Private Methods
    }
}
