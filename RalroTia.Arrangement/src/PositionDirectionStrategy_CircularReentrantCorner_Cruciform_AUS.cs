/*
 * Builds the anchor positions and directions around a circular column at a reentrant corner by
 * computing one corner layout and mirroring it for the other three corners.
 * CreatePositionAndDirection picks the corner from the signs of the two edge directions. The other
 * three corners call the top-left builder, pass each position and direction through a reflection
 * or half-turn matrix, and then re-sort the list. The bottom-left and top-right variants negate
 * both edge angles on the shared model before that call and negate them back afterwards, which
 * leaves the angles as they were.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    class PositionDirectionStrategy_CircularReentrantCorner_Cruciform_AUS : PositionDirectionStrategy_Base_Cruciform_AUS
    {
        public PositionDirectionStrategy_CircularReentrantCorner_Cruciform_AUS(IArrangementModel model) : base(model)
        {

        }


        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.EdgeType != EColumnLocation.ReentrantCorner)
                return null;
            // X positive with Y negative selects top-left, which is the layout built directly; the
            // other three sign pairs are mirrored from it, and a missing edge falls through to
            // null.
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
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

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * -1;
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * -1;
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * -1;
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * -1;
            // In WPF's Matrix(M11, M12, M21, M22, OffsetX, OffsetY) order this maps (x, y) to (x,
            // -y), a reflection across the x-axis, so a point at (30, L1) goes to (30, -L1).
            Matrix matrix = new Matrix(1, 0,
                                        0, -1,
                                        0, 0);

            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();

            // (-1, 0, 0, -1) maps (x, y) to (-x, -y), a half turn about the origin that carries
            // the top-left layout into the opposite corner.
            Matrix matrix = new Matrix(-1, 0,
                                        0, -1,
                                        0, 0);

            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }


            /// <summary>
            /// With h = Radius and L_star = Radius + kd, the rows and columns sit at L1 = h -
            /// L_star·(1 - cos(asin(0.6·h / L_star))); for Radius 100 and kd 25, asin(0.48) ≈
            /// 0.5006, cos ≈ 0.8773, betaCot ≈ 15.34 and L1 ≈ 84.66.
            /// </summary>
            private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            double L1, L_star;
            double h = (m_model as IColumnCircleModel).Radius;
            int sb = arrangementModel.nx;
            int dg = arrangementModel.ny;
            double s = arrangementModel.srX;
            double nhomBienChe = 0.6;
            L_star = (m_model as IColumnCircleModel).Radius + m_model.kd;

            // Math.Asin returns NaN when 0.6·h exceeds L_star, which happens only when kd is below
            // -0.4·Radius; every coordinate built from L1 is then NaN.
            double cong = Math.Asin((h * nhomBienChe) / L_star);

            double dong = Math.Cos(cong);

            double bot = (1 - dong);

            double betaCot = L_star * bot;

            L1 = h - betaCot;

            // f1 and f2 centre the rows and columns on the origin: for sb = 3 and s = 50, f1 = 50
            // and the loop places x at 50, 0 and -50.
            double f1 = (double)((sb - 1) * s) / 2;

            double f2 = (double)((dg - 1)) * arrangementModel.srY / 2;

            double front = -m_model.ColumnBounds.Width / 2 - m_model.EdgeY.r + arrangementModel.MinRaildistanceToEdge;
            double front2 = m_model.ColumnBounds.Height / 2 + m_model.EdgeX.r - arrangementModel.MinRaildistanceToEdge;
            
            for (int i = 0; i < sb; i++)
            {
                double temp = f1 - s * i;

                // Upper-row points with x below front, and left-column points with y above front2,
                // lie between the edge and the column; they are kept only when the matching max
                // anchor count exceeds 1, and they then carry that count and
                // IsBetweenEdgeAndColumn.
                if (temp >= front)
                    list.Add(new PositionAndDirection(new Vector2D(temp, L1), 90) { });
                else  if (arrangementModel.maxAnchorCountToEdgeX > 1)
                    list.Add(new PositionAndDirection(new Vector2D(temp, L1), 90) { maxAnchorCount = arrangementModel.maxAnchorCountToEdgeX, IsBetweenEdgeAndColumn = true });
                // The lower row at -L1 facing 270 has no threshold, so it always gets sb entries.
                list.Add(new PositionAndDirection(new Vector2D(f1 - s * i, -L1), 270) { });

            }

            // Radius - betaCot equals L1, so the side columns sit at x = ±L1, the same offset as
            // the rows.
            f1 = ((m_model as IColumnCircleModel).Radius - betaCot);

            for (int i = 0; i < dg; i++)
            {
                double temp = f2 - arrangementModel.srY * i;
                list.Add(new PositionAndDirection(new Vector2D(f1, temp), 0));
                if (temp <= front2)
                    list.Add(new PositionAndDirection(new Vector2D(-f1, temp), 180) { });
                else if(arrangementModel.maxAnchorCountToEdgeY > 1)
                    list.Add(new PositionAndDirection(new Vector2D(-f1, temp), 180) { maxAnchorCount = arrangementModel.maxAnchorCountToEdgeY, IsBetweenEdgeAndColumn = true });
            }
            CreateGrapPoint(list);
            list.Sort();

            return list;

            
        }
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {

            m_model.EdgeX.Angle = m_model.EdgeX.Angle * -1;
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * -1;
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * -1;
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * -1;
            Matrix matrix = new Matrix(-1, 0,
                                        0, 1,
                                        0, 0);
            
            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;

        }
       

        /// <summary>
        /// Adds one gap point built from (Radius, 0) rotated by 135 and given direction 135, then
        /// appends the points derived from the model's openings.
        /// </summary>
        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {

            Vector2D vector = new Vector2D((m_model as IColumnCircleModel).Radius, 0);
            vector.Rotate(135);
            PositionAndDirection item = new PositionAndDirection(vector, 135) { IsTypeOf = EPositionAndDirection.GapPoint };
            
           
            list.Add(item);
            if (m_model.Openings.Count > 0)
            {
                    List<IPositionAndDirection> tempList = CreatePositionAndDirectionFromOpenings();
                    if (tempList.Count() > 0)
                        list.AddRange(tempList);

                }

        }
    }
}
