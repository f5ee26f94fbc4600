/*
 * Produces rail positions and directions for a rectangular column at a slab corner. Only the
 * top-left layout is built directly; the other three corners reuse it through a mirror or a 180°
 * turn. For the two mirrored corners, the edge angles are negated and then restored. Rows sit on
 * the column bounds with no inset. CreateGrapPoint adds gap points and openings to the top-left
 * list, so they follow each transform too.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    internal class PositionDirectionStrategy_RectangularCorner_Cruciform_AUS : PositionDirectionStrategy_Base_Cruciform_AUS
    {
        #region Constructors

        public PositionDirectionStrategy_RectangularCorner_Cruciform_AUS(IArrangementModel model) : base(model)
        {

        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns null for no model, a non-corner column, a missing edge, or a direction pair
        /// outside the four handled. EdgeX Positive with EdgeY Negative is top-left.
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


            // x starts nx positions centred on offsetX/2. Unlike the circular layouts, y is simply
            // half the bounds' height, with no inset.
            double x = (arrangementModel.nx - 1) * arrangementModel.srX / 2 + arrangementModel.offsetX / 2;
            double y = m_model.ColumnBounds.Height / 2;

            // The +y and −x rows face the edges and appear only when more than one anchor fits
            // between edge and column. Each carries that limit.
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
            // Vertical rows are centred on −offsetY/2, and the +x row facing 0 is always added.
            y = (arrangementModel.ny - 1) * arrangementModel.srY / 2 - arrangementModel.offsetY / 2;

            if (arrangementModel.maxAnchorCountToEdgeY > 1)
            {
                for (int j = 0; j < arrangementModel.ny; j++)
                {
                    list.Add(new PositionAndDirection(new Vector2D(-x, y - arrangementModel.srY * j), 180) { maxAnchorCount = arrangementModel.maxAnchorCountToEdgeY, IsBetweenEdgeAndColumn = true });
                }
            }


            for (int j = 0; j < arrangementModel.ny; j++)
            {
                list.Add(new PositionAndDirection(new Vector2D(x, y - arrangementModel.srY * j), 0));
            }

            // Gap points and openings join before sorting, so the corner transforms move them
            // along with the rails.
            CreateGrapPoint(list);

            list.Sort();

            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // The edge angles are negated only for the top-left call and then restored.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            
            // (−1,0,0,1) maps (x, y) to (−x, y), mirroring top-left into top-right.
            Matrix matrix = new Matrix(-1, 0, 0, 1, 0, 0);
            if (list == null)
                return null;

            foreach(IPositionAndDirection item in list)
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

            
            // (1,0,0,−1) maps (x, y) to (x, −y).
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
           
            // No angle negation here, because the matrix is a 180° turn, (x, y) to (−x, −y).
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

        /// <summary>
        /// m_model must implement IColumnRectangleModel. Gap points mark where x differs from x1,
        /// or y from y1, by more than 0.0001. Smaller differences count as equal and add nothing.
        /// </summary>
        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            IColumnRectangleModel rectModel = m_model as IColumnRectangleModel;
            double x = rectModel.x / 2;
            double y = rectModel.y / 2;
            // With x 400 and x1 300 the difference is 100, giving two points facing 270 at (−50,
            // −y) and (50, −y), where y is half of rectModel.y. A y difference likewise gives two
            // points facing 0 at (x, ±y1/2).
            double x1 = Math.Abs(rectModel.x - rectModel.x1);
            double y1 = Math.Abs(rectModel.y - rectModel.y1);

            bool isGrapIncludeX = x1 > 0.0001;
            bool isGrapIncludeY = y1 > 0.0001;

            // Gap points go on the −y and +x sides, whose rows are always added. They use half of
            // rectModel.x and rectModel.y rather than ColumnBounds.
            if (isGrapIncludeX)
            {
                list.Add(new PositionAndDirection(new Vector2D(-x1 / 2, -y), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(x1 / 2, -y), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (isGrapIncludeY)
            {
                list.Add(new PositionAndDirection(new Vector2D(x, -y1 / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(x, y1 / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
            }



            // Openings are added here rather than in the top-left builder.
            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> openings = CreatePositionAndDirectionFromOpenings();
                if (openings.Count() > 0)
                {
                    list.AddRange(openings);
                }
            }
        }


        #endregion


    }
}
