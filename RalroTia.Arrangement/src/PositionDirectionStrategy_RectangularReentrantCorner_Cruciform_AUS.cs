namespace RalroTia.Arrangement
{
    using SellaVia.Math;
    using RalroTia.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Media;

    /// <summary>
    /// Builds rail start points and directions for a rectangular column at a reentrant slab corner.
    /// Only the top-left case is computed directly; the other three cases mirror its result.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularReentrantCorner_Cruciform_AUS : PositionDirectionStrategy_Base_Cruciform_AUS
    {
        public PositionDirectionStrategy_RectangularReentrantCorner_Cruciform_AUS(IArrangementModel model)
            : base(model)
        { }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // Returns null for any other column location or a missing model, so callers must
            // handle a null list.
            if (m_model == null || m_model.EdgeType != EColumnLocation.ReentrantCorner)
            return null;
            // EdgeX gives the vertical side (Positive means the edge is above) and EdgeY the
            // horizontal side. Any direction pair not listed below falls through to null.
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePositionAndDirection_CornerTopLeft();
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePositionAndDirection_CornerTopRight();
            if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePositionAndDirection_CornerBottomLeft();
            if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePositionAndDirection_CornerBottomRight();
            return null;
        }

        /// <summary>
        /// Position und Direction wird in diesem Schritt
        /// bestimmt für eine Rechteckige Stütze mit einem einspringenden Eck
        /// und die Bemessungskante liegt auf Case 3 (links/oben).
        /// </summary>
        /// <returns>Liste der Positionen.</returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            // Centres the nx rails on the column axis. For example nx = 3 and srX = 100 gives 100,
            // 0 and -100.
            double posStartX = (arrangementModel.nx - 1) * arrangementModel.srX / 2.0;
            double posY = m_model.ColumnBounds.Height / 2.0;
            // A rail at or right of this x keeps MinRaildistanceToEdge from the edge past the
            // column's left face. Rails further left lie between that edge and the column.
            double limit_x = -m_model.ColumnBounds.Width / 2.0 - m_model.EdgeY.r + arrangementModel.MinRaildistanceToEdge;
            // A y above this value is too close to the edge beyond the top face. In the side loop,
            // rails at those heights are handled as lying between the edge and the column.
            double limit_y = m_model.ColumnBounds.Height / 2.0 + m_model.EdgeX.r - arrangementModel.MinRaildistanceToEdge;

            for (int i = 0; i < arrangementModel.nx; i++)
            {
                double posX = posStartX - arrangementModel.srX * i;
                // Top-face rails past the limit are kept only if more than one anchor fits toward
                // the edge, and are then capped to that count.
                if (posX >= limit_x)
                {
                    list.Add(new PositionAndDirection(new Vector2D(posX, posY), 90));
                }
                else if (arrangementModel.maxAnchorCountToEdgeX > 1)
                {
                    list.Add(new PositionAndDirection(new Vector2D(posX, posY), 90)
                    {
                        maxAnchorCount = arrangementModel.maxAnchorCountToEdgeX,
                        IsBetweenEdgeAndColumn = true,
                    });
                }
                // Bottom-face rails point away from the edge and are always added.
                list.Add(new PositionAndDirection(new Vector2D(posStartX - arrangementModel.srX * i, -posY), 270));
            }

            posStartX = m_model.ColumnBounds.Width / 2.0;

            double posStartY = (arrangementModel.ny - 1) * arrangementModel.srY / 2.0;
            for (int i = 0; i < arrangementModel.ny; i++)
            {
                double posY1 = posStartY - arrangementModel.srY * i;
                // Right-face rails point away from the reentrant edges and are always added.
                list.Add(new PositionAndDirection(new Vector2D(posStartX, posY1), 0));
                // Left-face rails above limit_y follow the same rule as the top face, using the
                // y-direction anchor limit.
                if (posY1 <= limit_y)
                {
                    list.Add(new PositionAndDirection(new Vector2D(-posStartX, posY1), 180));
                }
                else if (arrangementModel.maxAnchorCountToEdgeY > 1)
                {
                    list.Add(new PositionAndDirection(new Vector2D(-posStartX, posY1), 180)
                    {
                        maxAnchorCount = arrangementModel.maxAnchorCountToEdgeY,
                        IsBetweenEdgeAndColumn = true
                    });
                }
            }

            // Adds the grab point and any opening positions before sorting, so they take part in
            // the same ordering.
            CreateGrapPoint(list);

            list.Sort();
            return list;
        }

        /// <summary>
        /// Position und Direction wird in diesem Schritt
        /// bestimmt für eine Rechteckige Stütze mit einem einspringenden Eck
        /// und die Bemessungskante liegt auf Case 2 (rechts/oben).
        /// </summary>
        /// <returns>Liste der Positionen.</returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // The edge angles are negated only while the top-left layout is computed and restored
            // straight after. Both negations must stay paired, or the model is left mirrored for
            // later use.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();

            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            // The positions and directions are transformed in place, so the mirror acts on the
            // list built for the top-left case.
            Matrix mirrorAtYAxis = new Matrix(-1, 0, 0, 1, 0, 0); // Case 2: Mirror at Y-Axis.

            // Restoring the angles before this check keeps the model unchanged even when no list
            // was produced.
            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                // Transform position.
                mirrorAtYAxis.TransformVector2D(item.Position);

                // Transform direction.
                mirrorAtYAxis.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }

        /// <summary>
        /// Position und Direction wird in diesem Schritt
        /// bestimmt für eine Rechteckige Stütze mit einem einspringenden Eck
        /// und die Bemessungskante liegt auf Case 1 (links/unten).
        /// </summary>
        /// <returns>Liste der Positionen.</returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            // As in the top-right case, the angles are flipped only for the call below and then
            // restored.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();

            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            Matrix mirrorAtXAxis = new Matrix(1, 0, 0, -1, 0, 0); // Case 1: Mirror at X-Axis.

            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                // Transform position.
                mirrorAtXAxis.TransformVector2D(item.Position);

                // Transform direction.
                mirrorAtXAxis.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }

        /// <summary>
        /// Position und Direction wird in diesem Schritt
        /// bestimmt für eine Rechteckige Stütze mit einem einspringenden Eck
        /// und die Bemessungskante liegt auf Case 4 (rechts/unten).
        /// </summary>
        /// <returns>Liste der Positionen.</returns>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            // A point mirror at both axes keeps each edge angle's sign, so no angle flip is needed
            // here.
            List<IPositionAndDirection> list = CreatePositionAndDirection_CornerTopLeft();

            Matrix mirrorAtYAxisAndXAxis = new Matrix(-1, 0, 0, -1, 0, 0); // Case 4: Mirror at Y-Axis and X-Axis.

            if (list == null)
                return null;

            foreach (IPositionAndDirection item in list)
            {
                // Transform position.
                mirrorAtYAxisAndXAxis.TransformVector2D(item.Position);

                // Transform direction.
                mirrorAtYAxisAndXAxis.TransformVector2D((Vector2D)item.Direction);
            }

            list.Sort();
            return list;
        }

        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            // Assumes the model also implements IColumnRectangleModel. With any other model the
            // cast yields null and the next line throws.
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            double colLength = model.x / 2;
            double colHight = model.y / 2;
            double x = -colLength;
            double y = colHight;
            // The grab point sits at the column's top-left corner and points diagonally, at 135
            // degrees, into the reentrant corner. In the other cases it is mirrored together with
            // the rails.
            PositionAndDirection PoIC = new PositionAndDirection(new Vector2D(x, y), 135)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };

            list.Add(PoIC);

            // Positions derived from slab openings are appended only when the model has openings.
            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> openingPos = CreatePositionAndDirectionFromOpenings();
                if (openingPos.Count() > 0)
                {
                    list.AddRange(openingPos);
                }
            }
        }
    }

}
