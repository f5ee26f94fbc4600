/*
 * Produces radial rail positions and directions around a circular edge column, which has a single
 * free edge. CreatePositionAndDirection checks the edge type, then picks top, bottom, left or
 * right from which of EdgeX or EdgeY is set and its direction. Only the top case is computed. It
 * fans rails over a half turn and adds a gap point, avoidance points on both sides and entries
 * from openings, then empties the list if fewer than two rails remain. Bottom turns that result
 * 180°. Left and right temporarily move EdgeY into EdgeX on the shared model, call the top case,
 * restore both edges and rotate the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroTia.Contracts;
using SellaVia.Math;
using SellaVia.ViewModels;
using System.Windows.Media;
using SellaVia.CoordinateSystem;
using SellaVia.Drawing;

namespace RalroTia.Arrangement
{
    class PositionDirectionStrategy_CircularEdge_Radial:PositionDirectionStrategy_Circular_Base
    {
        #region Constructor

        public PositionDirectionStrategy_CircularEdge_Radial(IArrangementModel model, double angle, int secondaryRailCount):base(model, angle, secondaryRailCount)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Edge data for the dispatch comes from InnerPerimeterAdditionalProperties. The result is
        /// null when the model is missing, is not an edge column, has both or neither edge set, or
        /// has a direction not matched below.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            //模型为空或不是边柱时，终止下方代码执行，返回null
            if (m_model == null || m_model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
            {
                return null;
            }

            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null && m_model.InnerPerimeterAdditionalProperties.EdgeY == null && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeTop();
            }
            else if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null && m_model.InnerPerimeterAdditionalProperties.EdgeY == null && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_EdgeBottom();
            }
            else if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null && m_model.InnerPerimeterAdditionalProperties.EdgeX == null && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_EdgeLeft();
            }
            else if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null && m_model.InnerPerimeterAdditionalProperties.EdgeX == null && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeRight();
            }

            return null;
        }

        #region Private Methods
        #region EdgeTop
        /// <summary>
        /// 主体思想为求径向抗剪钉轨序列的端点，特判其他配件的布置情况
        /// </summary>
        /// <returns></returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeTop()
        {
            IColumnCircleModel model = m_model as IColumnCircleModel;

            List<IPositionAndDirection> m_info = new List<IPositionAndDirection>();
            double limit = 0.00001;
            // Same tightness test as the corner strategy, but on EdgeX alone: if 2R + EdgeX.r +
            // i_1 falls below 0.75·dm − limit, an empty list is returned.
            double i_1 = (model.Radius + model.sr0_Factor * model.dm) * Math.Sin(m_angle * 2 / 180 * Math.PI) - model.Radius;
            if (2 * model.Radius + model.EdgeX.r + i_1 < 0.75 * model.dm - limit)
            {
                return m_info;
            }

            double radius = model.Radius;
            double e = m_angle / (m_secondaryRailCount + 1);

            // The fan spans a half turn, so max_num = round(180/e); m_angle=45 with 2 secondary
            // rails gives e=15 and max_num=12.
            int max_num = Convert.ToInt32(180 / e);
            double r = 0.75 * model.dm;
            bool limit_top = radius + model.EdgeX.r + limit > r;
            int bottom_border = 0;
            int top_border = max_num;
            PositionAndDirection p = null;
            // With only one edge, a tight edge trims one main-rail interval from both ends of the
            // fan at once; multiple=3 narrows the loop to i=3..9.
            if (!limit_top)
            {
                int multiple = m_secondaryRailCount + 1;
                bottom_border = multiple;
                top_border = max_num - multiple;
            }

            #region 放置抗剪钉轨序列
            //放置抗剪钉轨
            for (int i = bottom_border; i <= top_border; i++)
            {
                // Angles go from 180° to 360°, wrapped to 0: e=15 gives 180, 195, …, 345, 0, or
                // 225..315 when trimmed. Multiples of m_angle within 0.01 become main rails.
                double sNum = (e * i + 180) % 360;
                Vector2D o_sr = new Vector2D(radius, 0);
                o_sr.Rotate(sNum);
                IPositionAndDirection info = new PositionAndDirection(o_sr, sNum)
                {
                    IsTypeOf = ((sNum % m_angle) < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail
                };

                m_info.Add(info);
            }
            //放置支持悬挑
            p = new PositionAndDirection(new Vector2D(0, model.Radius), 90)
            {
                IsTypeOf = EPositionAndDirection.GapPoint,
            };

            // The gap point at 90° lies opposite the middle of the fan at 270°.
            m_info.Add(p);
            #endregion 放置抗剪钉轨序列

            #region 指定抗剪钉轨两侧避退距离

            //指定抗剪钉轨两侧的偏移
            Vector2D x_1 = new Vector2D();
            double limit_n = radius;
            double dis = 1.5;
            int n = 0;
            // When radius + EdgeX.r − r exceeds r, n points per side are spaced evenly no more
            // than 1.5·dm apart, at x=−R facing 180° and at x=R facing 0°. E.g. R=200,
            // EdgeX.r=100, dm=20: length 285, n=floor(285/30)+1=10, dis_short=28.5. x_1 is a zero
            // offset.
            if (limit_n + model.EdgeX.r - r + limit > r)
            {
                n = MathPlus.RoundDown<int>((limit_n + model.EdgeX.r - r - limit) / (dis * model.dm)) + 1;
                double dis_short = (limit_n + model.EdgeX.r - r) / n;
                for (int i = 1; i <= n; i++)
                {
                    //左
                    Vector2D o_panel = new Vector2D(-model.Radius, 0);
                    o_panel += x_1;
                    o_panel.Y += i * dis_short;
                    m_info.Add(new PositionAndDirection(o_panel, 180));
                }
                for (int i = 1; i <= n; i++)
                {
                    //右
                    Vector2D o_panel = new Vector2D(model.Radius, 0);
                    o_panel += x_1;
                    o_panel.Y += i * dis_short;
                    m_info.Add(new PositionAndDirection(o_panel, 0));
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
                Vector2D w = new Vector2D(-radius, 0);
                w.Y += limit_n + model.EdgeX.r - r;
                if (g.Y <= w.Y)
                {
                    m_info.Add(new PositionAndDirection(w, 180)
                    {
                        IsTypeOf = EPositionAndDirection.SecondaryRail,
                        SubCategory = 1
                    });
                }
                // Both boundary points have the same y, and both tests compare it with the end of
                // the same lowest-angle main rail, so they are added together or not at all.
                w = new Vector2D(radius, 0);
                w.Y += limit_n + model.EdgeX.r - r;
                if (g.Y <= w.Y)
                {
                    m_info.Add(new PositionAndDirection(w, 0)
                    {
                        IsTypeOf = EPositionAndDirection.SecondaryRail,
                        SubCategory = 1
                    });
                }
            }
            #endregion 指定抗剪钉轨两侧避退距离

            #region 判断开洞边界是否需要布置抗剪钉轨
            // Entries built by the base class around openings are appended before the sort and the
            // two-rail check, so rails among them count toward the minimum.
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
                m_info.Count(n1 => n1.IsTypeOf == EPositionAndDirection.MainRail || n1.IsTypeOf == EPositionAndDirection.SecondaryRail) < 2)
            {
                //返回长度设为0
                m_info.Clear();
            }

            // Empty, never null, when no valid layout exists.
            return m_info;
        }

        #endregion EdgeTop

        #region EdgeBottom

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeBottom()
        {
            List<IPositionAndDirection> tempAccessory = CreatePositionAndDirection_EdgeTop();

            // The matrix maps (x, y) to (−x, −y), a 180° turn that takes the top layout to the
            // bottom edge. The list is re-sorted afterwards because the positions have changed.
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

        #endregion EdgeBottom

        #region EdgeLeft

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeLeft()
        {

            IColumnCircleModel model = m_model as IColumnCircleModel;

            // EdgeTop reads only EdgeX, so the left edge is moved into that slot and EdgeY cleared
            // for the call, then both are restored. The result is turned 90° (WPF Matrix.Rotate
            // takes degrees).
            IEdgeModel tempEdge = model.EdgeY;
            model.EdgeX = tempEdge;
            model.EdgeY = null;

            List<IPositionAndDirection> tempAccessory = CreatePositionAndDirection_EdgeTop();

            model.EdgeX = null;
            model.EdgeY = tempEdge;

            Matrix rotationMatrix = Matrix.Identity;
            rotationMatrix.Rotate(90);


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

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeRight()
        {
            IColumnCircleModel model = m_model as IColumnCircleModel;

            IEdgeModel tempEdge = model.EdgeY;
            // Same temporary swap of the right edge into the EdgeX slot as in the left case,
            // undone after the call.
            model.EdgeX = tempEdge;
            model.EdgeY = null;

            List<IPositionAndDirection> tempAccessory = CreatePositionAndDirection_EdgeTop();

            model.EdgeX = null;
            model.EdgeY = tempEdge;

            Matrix rotationMatrix = Matrix.Identity;
            rotationMatrix.Rotate(90);
            // Multiplying by the point reflection adds 180° to the 90° turn, so the right edge
            // gets a net 270° rotation, opposite to the left case.
            rotationMatrix = new Matrix(-1, 0, 0, -1, 0, 0) * rotationMatrix;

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
        #endregion EdgeRight

        #endregion Private Methods
    }
}
