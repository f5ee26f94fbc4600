/*
 * Produces rail positions and directions for a circular column at a slab corner, keyed on the
 * directions of its two edges. The dispatcher picks one of four corners. Only the top-left layout
 * is built directly; the other three call it and then mirror or turn its result with a WPF matrix
 * before sorting again. The two mirrored corners negate both edge angles around that call and put
 * them back afterwards. Every corner comes back empty when the top-left build found fewer than two
 * main rails.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    internal class PositionDirectionStrategy_CircularCorner_Cruciform_AUS : PositionDirectionStrategy_Base_Cruciform_AUS
    {
        #region Constructors

        public PositionDirectionStrategy_CircularCorner_Cruciform_AUS(IArrangementModel model) : base(model)
        {

        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns null when there is no model, the column is not at a corner, either edge is
        /// missing, or the direction pair matches none of the four branches. EdgeX Positive with
        /// EdgeY Negative is the top-left case.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null)
                return null;

            if (m_model.EdgeType != EColumnLocation.Corner)
            {
                return null;
            }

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

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            // m_model must implement IColumnCircleModel, since column is used without a null
            // check.
            IColumnCircleModel column = m_model as IColumnCircleModel;

            // y1 is how far a chord of half-length 0.6·Radius lies inside a circle of radius
            // Radius + kd. With Radius 100 and kd 25, alpha is 125 and beta is 60, and asin(0.48)
            // has a cosine of 0.877, so y1 ≈ 15.3. A ratio beta/alpha above 1 (kd below
            // −0.4·Radius) makes Asin return NaN.
            double alpha = column.Radius + column.kd;
            double beta = 0.6 * column.Radius;
            double y1 = alpha * (1 - Math.Cos(Math.Asin(beta / alpha)));

            // x is the first of nx positions stepped down by srX, so the row is centred on
            // offsetX/2. With nx 3, srX 200 and offsetX 0 the positions are 200, 0 and −200.
            double x = (arrangementModel.nx - 1) * arrangementModel.srX / 2 + arrangementModel.offsetX / 2;
            double y = m_model.ColumnBounds.Height / 2 - y1;


            // The +y row, facing 90, lies between column and edge. It is added only when more than
            // one anchor fits there and carries that limit as maxAnchorCount.
            if (arrangementModel.maxAnchorCountToEdgeX > 1)
            {
                for (int i = 0; i < arrangementModel.nx; i++)
                {
                    list.Add(new PositionAndDirection(new Vector2D(x - arrangementModel.srX * i, y), 90) { maxAnchorCount = arrangementModel.maxAnchorCountToEdgeX, IsBetweenEdgeAndColumn = true });
                }
            }

            for (int i = 0; i < arrangementModel.nx; i++)
            {
                list.Add(new PositionAndDirection(new Vector2D(x - arrangementModel.srX * i, -y), 270));
            }


            x = m_model.ColumnBounds.Width / 2;
            // Vertical rows are centred on −offsetY/2 and sit at ±(Width/2 − y1).
            y = (arrangementModel.ny - 1) * arrangementModel.srY / 2 - arrangementModel.offsetY / 2;

            // The −x row, facing 180, is the edge-side one on this axis and has the same gate
            // using maxAnchorCountToEdgeY.
            if (arrangementModel.maxAnchorCountToEdgeY > 1)
            {
                for (int j = 0; j < arrangementModel.ny; j++)
                {
                    list.Add(new PositionAndDirection(new Vector2D(-x + y1, y - arrangementModel.srY * j), 180) { maxAnchorCount = arrangementModel.maxAnchorCountToEdgeY, IsBetweenEdgeAndColumn = true });
                }
            }


            for (int j = 0; j < arrangementModel.ny; j++)
            {
                list.Add(new PositionAndDirection(new Vector2D(x - y1, y - arrangementModel.srY * j), 0));
            }


            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> openings = CreatePositionAndDirectionFromOpenings();
                if (openings.Count() > 0)
                {
                    list.AddRange(openings);
                }
            }

            list.Sort();

            // With fewer than two main rails the layout is treated as unusable, and the list
            // comes back empty rather than null.
            if (list.Count(n => n.IsTypeOf == EPositionAndDirection.MainRail) < 2)
            {
                list.Clear();
            }


            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // The edge angles are negated only for the top-left call and restored straight after,
            // so the shared model keeps its values.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            // (−1,0,0,1) maps (x, y) to (−x, y), turning the top-left layout into top-right. Each
            // item's position and direction are passed to TransformVector2D with it.
            Matrix matrix = new Matrix(-1, 0, 0, 1, 0, 0);
            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                Extensions.TransformVector2D(matrix, item.Position);
                Extensions.TransformVector2D(matrix, (Vector2D)item.Direction);
            }

            list.Sort();
            return list;

        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;


            // (1,0,0,−1) maps (x, y) to (x, −y), a mirror across the x axis.
            Matrix matrix = new Matrix(1, 0, 0, -1, 0, 0);
            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                Extensions.TransformVector2D(matrix, item.Position);
                Extensions.TransformVector2D(matrix, (Vector2D)item.Direction);
            }

            list.Sort();
            return list;

        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {

            // No angle negation here, because the matrix below is a 180° turn, (x, y) to (−x, −y),
            // which keeps orientation, unlike the two mirrors.
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();

            Matrix matrix = new Matrix(-1, 0, 0, -1, 0, 0);
            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                Extensions.TransformVector2D(matrix, item.Position);
                Extensions.TransformVector2D(matrix, (Vector2D)item.Direction);
            }

            list.Sort();
            return list;

        }
        #endregion


    }
}
