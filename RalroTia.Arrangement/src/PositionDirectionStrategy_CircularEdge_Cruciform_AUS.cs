/*
 * Produces rail positions and directions for a circular column on a single slab edge. It
 * dispatches on which of the inner perimeter's EdgeX or EdgeY is set, and on that edge's
 * direction. EdgeTop is the only layout computed directly, and Bottom turns its result by 180°.
 * Left and Right first swap every x/y arrangement setting and move EdgeY into EdgeX so the edge
 * looks like a top edge. They then call EdgeTop, restore the settings and rotate the result into
 * place. The swaps write to the shared arrangement model, so its settings are only consistent
 * again once the restore has run.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    internal class PositionDirectionStrategy_CircularEdge_Cruciform_AUS : PositionDirectionStrategy_Base_Cruciform_AUS
    {
        #region Constructors

        public PositionDirectionStrategy_CircularEdge_Cruciform_AUS(IArrangementModel model) : base(model)
        {

        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns null when there is no model, the column is not on an edge, both or neither edge
        /// is set, or the set edge's direction matches no branch.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null)
                return null;

            if (m_model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
            {
                return null;
            }

            // An X edge alone means top (Positive) or bottom (Negative). A Y edge alone means left
            // (Negative) or right (Positive).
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

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeTop()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            IColumnCircleModel column = m_model as IColumnCircleModel;

            double alpha = column.Radius + column.kd;
            double beta = 0.6 * column.Radius;
            // Same inset as the corner layout: with Radius 100 and kd 25, y1 = 125·(1 − 0.877) ≈
            // 15.3.
            double y1 = alpha * (1 - Math.Cos(Math.Asin(beta / alpha)));

            // There is no offsetX term, so the horizontal rows are centred on zero. With nx 4 and
            // srX 150 the positions are 225, 75, −75 and −225.
            double x = (arrangementModel.nx - 1) * arrangementModel.srX / 2;
            double y = m_model.ColumnBounds.Height / 2 - y1;


            // Only the +y row, toward the edge, is gated on more than one anchor fitting and is
            // flagged as lying between edge and column.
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
            // The vertical rows keep the −offsetY/2 shift and are always added on both sides, at
            // ±(Width/2 − y1).
            y = (arrangementModel.ny - 1) * arrangementModel.srY / 2 - arrangementModel.offsetY / 2;

            for (int j = 0; j < arrangementModel.ny; j++)
            {
                list.Add(new PositionAndDirection(new Vector2D(x - y1, y - arrangementModel.srY * j), 0));
                list.Add(new PositionAndDirection(new Vector2D(-x + y1, y - arrangementModel.srY * j), 180));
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

            // Fewer than two main rails empties the list.
            if (list.Count(n => n.IsTypeOf == EPositionAndDirection.MainRail) < 2)
            {
                list.Clear();
            }


            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeBottom()
        {

            List<IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();

            // (−1,0,0,−1) turns the top layout by 180°, so the edge side lands at −y.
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

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeLeft()
        {
            // m_model must implement IColumnCircleModel. EdgeY is moved into EdgeX and EdgeY is
            // cleared, so the model presents a top edge during the EdgeTop call.
            IColumnCircleModel modelCircular = m_model as IColumnCircleModel;
            IEdgeModel model = modelCircular.EdgeY;
            modelCircular.EdgeX = model;
            modelCircular.EdgeY = null;

            // Each x/y pair is swapped (counts, spacings, offsets and edge anchor limits), so
            // EdgeTop lays the rails out along the rotated axes.
            int lastNx = arrangementModel.nx;
            arrangementModel.nx = arrangementModel.ny;
            arrangementModel.ny = lastNx;

            double lastSrX = arrangementModel.srX;
            arrangementModel.srX = arrangementModel.srY;
            arrangementModel.srY = lastSrX;

            double lastOx = arrangementModel.offsetX;
            arrangementModel.offsetX = arrangementModel.offsetY;
            arrangementModel.offsetY = lastOx;

            int lastCx = arrangementModel.maxAnchorCountToEdgeX;
            arrangementModel.maxAnchorCountToEdgeX = arrangementModel.maxAnchorCountToEdgeY;
            arrangementModel.maxAnchorCountToEdgeY = lastCx;


            // EdgeTop reads the swapped settings, so the call must stay between the swap and the
            // restore.
            List<IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();


            modelCircular.EdgeX = null;
            modelCircular.EdgeY = model;

            // The restore relies on nx now holding the old ny. With nx 3 and ny 5, the swap gives
            // nx 5 and ny 3; then ny = nx gives back 5 and nx = lastNx gives back 3. The other
            // three pairs follow the same pattern.
            arrangementModel.ny = arrangementModel.nx;
            arrangementModel.nx = lastNx;

            arrangementModel.srY = arrangementModel.srX;
            arrangementModel.srX = lastSrX;

            arrangementModel.offsetY = arrangementModel.offsetX;
            arrangementModel.offsetX = lastOx;

            arrangementModel.maxAnchorCountToEdgeY = arrangementModel.maxAnchorCountToEdgeX;
            arrangementModel.maxAnchorCountToEdgeX = lastCx;


            // Rotate(90) on the identity maps (x, y) to (−y, x), so a point (0, h) on the top side
            // moves to (−h, 0) on the left.
            Matrix matrix = Matrix.Identity;
            matrix.Rotate(90);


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

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeRight()
        {
            // Same edge and settings swap as the left case; only the final matrix differs.
            IColumnCircleModel modelCircular = m_model as IColumnCircleModel;
            IEdgeModel model = modelCircular.EdgeY;
            modelCircular.EdgeX = model;
            modelCircular.EdgeY = null;

            int lastNx = arrangementModel.nx;
            arrangementModel.nx = arrangementModel.ny;
            arrangementModel.ny = lastNx;

            double lastSrX = arrangementModel.srX;
            arrangementModel.srX = arrangementModel.srY;
            arrangementModel.srY = lastSrX;

            double lastOx = arrangementModel.offsetX;
            arrangementModel.offsetX = arrangementModel.offsetY;
            arrangementModel.offsetY = lastOx;

            int lastCx = arrangementModel.maxAnchorCountToEdgeX;
            arrangementModel.maxAnchorCountToEdgeX = arrangementModel.maxAnchorCountToEdgeY;
            arrangementModel.maxAnchorCountToEdgeY = lastCx;


            List<IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();


            modelCircular.EdgeX = null;
            modelCircular.EdgeY = model;

            arrangementModel.ny = arrangementModel.nx;
            arrangementModel.nx = lastNx;

            arrangementModel.srY = arrangementModel.srX;
            arrangementModel.srX = lastSrX;

            arrangementModel.offsetY = arrangementModel.offsetX;
            arrangementModel.offsetX = lastOx;

            arrangementModel.maxAnchorCountToEdgeY = arrangementModel.maxAnchorCountToEdgeX;
            arrangementModel.maxAnchorCountToEdgeX = lastCx;


            Matrix matrix = Matrix.Identity;
            matrix.Rotate(90);
            // WPF applies the left operand first, so points are negated and then rotated: (x, y)
            // becomes (−x, −y), then (y, −x). This sends (0, h) to (h, 0) on the right side.
            matrix = new Matrix(-1, 0, 0, -1, 0, 0) * matrix;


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
