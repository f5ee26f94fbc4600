/*
 * Generates rail positions and outward directions around a rectangular column that sits near one
 * corner of a slab, then trims or downgrades the rails that point past that corner.
 * CreatePositionAndDirection spaces rails evenly along the four sides using counts from the
 * orthogonal arrangement matrix and tags each as a main or constructive rail. It then lets the
 * base class add corner elements and hands the list to DeleteRailsOutsideSlab. That method picks
 * one corner from the directions of the geometry model's EdgeX and EdgeY and probes each rail
 * outward. Rails whose probe lands past both limits go to a per-corner handler, which either drops
 * the rail or turns it into a constructive rail with a capped anchor count. Finally
 * CreateGrapPoint adds a gap point at the same corner and the list is sorted.
 */
using System.Collections.Generic;

using SellaVia;
using SellaVia.Math;

using FentaVan.Extensions;

using RalroTia.Contracts;



namespace RalroTia.Arrangement
{
    class PositionDirectionStrategy_RectangularReentrantCorner_Matrix_Radial : PositionDirectionStrategy_Rectangular_Base_Matrix_Radial
    {
        DeleteRailsOutsideSlabStrategy deleteRailsOutsideSlabStrategy = new DeleteRailsOutsideSlabStrategy();

        /// <summary>
        /// The base constructor receives the model, angle and secondary rail count. The body then
        /// replaces arrangementMatrix with the orthogonal matrix of matrixArrangementModel.
        /// CreatePositionAndDirection reads its per-side rail counts from that matrix: element
        /// [0,1] for the top and bottom sides, element [1,0] for the left and right sides.
        /// </summary>
        public PositionDirectionStrategy_RectangularReentrantCorner_Matrix_Radial(IArrangementModel model, double angle,
            int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        {
            this.arrangementMatrix = matrixArrangementModel.OrthoMatrix;
        }


        /// <summary>
        /// Builds the rail list in a fixed order: the four sides, then the corner elements, then
        /// the corner trimming, then the gap points, then a sort. The model must implement
        /// IColumnRectangleModel; otherwise col is null and the first access to col.x throws.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            var col = this.m_model as IColumnRectangleModel;
            var l = new List<IPositionAndDirection>();

            // Tolerance added to the region comparisons below, so a rail lying exactly on a region
            // boundary still counts as inside it.
            double lOffset = 0.00001;
            double x = col.x / 2;
            double y = col.y / 2;
            double x1 = col.x1 / 2;
            double y1 = col.y1 / 2;
            // dx and dy are true only when x1 differs from x (or y1 from y) by more than 0.0001.
            // When they are false, every rail on those sides becomes a main rail.
            bool dx = System.Math.Abs(col.x - col.x1) > 0.0001;
            bool dy = System.Math.Abs(col.y - col.y1) > 0.0001;

            // Ränge zählen auf den kurzen Seiten
            int railsX = this.arrangementMatrix[0, 1];
            int railsY = this.arrangementMatrix[1, 0];

            // Spacing that puts the first and last rail on the column corners. For example, col.x
            // = 100 with railsX = 5 gives 25. With a single rail the spacing is 0, which also
            // avoids dividing by zero.
            double distanceX = railsX - 1 > 0 ? col.x / (railsX - 1) : 0;
            double distanceY = railsY - 1 > 0 ? col.y / (railsY - 1) : 0;

            // A single rail is centred at 0; otherwise the run starts at the left corner -x, or at
            // the lower corner -y for the vertical sides.
            double offsetX = railsX == 1 ? 0 : -x;
            double offsetY = railsY == 1 ? 0 : -y;

            Vector2D pos = null;

            // m_c3 is the smallest of col.x1/2, col.y1/2 and 0.75·dm. For example, x1 = 40, y1 =
            // 60 and dm = 20 give min(20, 30, 15) = 15. m_c4 copies it, and both are set here,
            // ahead of the corner calls below.
            m_c3 = System.Math.Min(System.Math.Min(col.x1 / 2, col.y1 / 2), 0.75 * col.dm);
            m_c4 = m_c3;

            //Top edge
            for (int i = 0; i < railsX; ++i)
            {
                // Top-side rails sit at height y and point outward at 90 degrees.
                pos = new Vector2D(offsetX + (i * distanceX), y);

                if (dx)
                {
                    // A rail is a main rail when it lies within x1 (half of col.x1) of either end
                    // of the side. With col.x = 100, col.x1 = 40 and five rails at -50, -25, 0,
                    // 25, 50, only -50 and 50 pass the test. The middle three become constructive
                    // rails if further rails are allowed; otherwise they are skipped entirely.
                    if (
                    pos.X <= 0 + lOffset && pos.X <= -x + x1 + lOffset ||
                    pos.X >= 0 - lOffset && pos.X >= x - x1 - lOffset)
                    {
                        l.Add(new PositionAndDirection(pos, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        l.Add(new PositionAndDirection(pos, 90) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    l.Add(new PositionAndDirection(pos, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            //Left edge
            for (int i = 0; i < railsY; ++i)
            {
                // Left-side rails sit at -x and point outward at 180 degrees. They use the same
                // end-region test as the top side, with y and y1 in place of x and x1.
                pos = new Vector2D(-x, offsetY + (i * distanceY));

                if (dy)
                {
                    if
                    (
                    pos.Y <= 0 + lOffset && pos.Y <= -y + y1 + lOffset ||
                    pos.Y >= 0 - lOffset && pos.Y >= y - y1 - lOffset
                    )
                    {
                        l.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        l.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    l.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            //Bottom edge
            for (int i = 0; i < railsX; ++i)
            {
                // Bottom-side rails mirror the top side at -y, pointing at 270 degrees.
                pos = new Vector2D(offsetX + (i * distanceX), -y);

                if (dx)
                {
                    if (
                    pos.X <= 0 + lOffset && pos.X <= -x + x1 + lOffset ||
                    pos.X >= 0 - lOffset && pos.X >= x - x1 - lOffset)
                    {
                        l.Add(new PositionAndDirection(pos, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        l.Add(new PositionAndDirection(pos, 270) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    l.Add(new PositionAndDirection(pos, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            //Right edge
            for (int i = 0; i < railsY; ++i)
            {
                // Right-side rails mirror the left side at x, pointing at 0 degrees.
                pos = new Vector2D(x, offsetY + (i * distanceY));

                if (dy)
                {

                    if
                    (
                    pos.Y <= 0 + lOffset && pos.Y <= -y + y1 + lOffset ||
                    pos.Y >= 0 - lOffset && pos.Y >= y - y1 - lOffset
                    )
                    {
                        l.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        l.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    l.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            // Corner elements come from the base class, one call per corner. They are added before
            // trimming so that DeleteRailsOutsideSlab can also probe them.
            AddConerElements_TopRight(l);
            AddConerElements_TopLeft(l);
            AddConerElements_BottomLeft(l);
            AddConerElements_BottomRight(l);


            // Runs before CreateGrapPoint, so the gap points added by that call are never probed
            // or removed here.
            DeleteRailsOutsideSlab(m_ArrangementModel, l);
            CreateGrapPoint(l, true, true, true, true, true);
            // The final order comes from the element type's own comparison.
            l.Sort();
            return l;
        }

        /// <summary>
        /// Keeps the base gap points and adds at most one more, at the column corner matching the
        /// EdgeX/EdgeY direction pair. The four conditions are mutually exclusive. The added
        /// point's angle bisects the two outward sides of that corner: 135, 45, 225 or 315 degrees.
        /// </summary>
        protected override void CreateGrapPoint(List<IPositionAndDirection> list, bool rightTop, bool leftTop, bool leftBottom, bool rightBottom, bool withGrapPointsForOpenings)
        {
            base.CreateGrapPoint(list, rightTop, leftTop, leftBottom, rightBottom, withGrapPointsForOpenings);
            var col = this.m_model as IColumnRectangleModel;
            double x = col.x / 2;
            double y = col.y / 2;

            // EdgeX Positive with EdgeY Negative is the top-left case. Both edges are checked for
            // null because either one may be missing.
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                PositionAndDirection leftTopGrapeRail = new PositionAndDirection(new Vector2D(-x, y), 135) { IsTypeOf = EPositionAndDirection.GapPoint };
                list.Add(leftTopGrapeRail);
            }
            // Both edges positive is the top-right case, with a gap point at (x, y).
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                PositionAndDirection rightTopGrapeRail = new PositionAndDirection(new Vector2D(x, y), 45) { IsTypeOf = EPositionAndDirection.GapPoint };
                list.Add(rightTopGrapeRail);
            }
            // Both edges negative is the bottom-left case, with a gap point at (-x, -y).
            if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                PositionAndDirection leftBottomGrapeRail = new PositionAndDirection(new Vector2D(-x, -y), 225) { IsTypeOf = EPositionAndDirection.GapPoint };
                list.Add(leftBottomGrapeRail);
            }
            // EdgeX negative with EdgeY positive is the bottom-right case, with a gap point at (x,
            // -y).
            if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                PositionAndDirection rightBottomGrapeRail = new PositionAndDirection(new Vector2D(x, -y), 315) { IsTypeOf = EPositionAndDirection.GapPoint };
                list.Add(rightBottomGrapeRail);
            }
        }

        /// <summary>
        /// Uses the geometry model's edges to find the slab corner, then removes or downgrades the
        /// rails that reach past it. Classification is done on the whole list first, and the
        /// changes are applied afterwards.
        /// </summary>
        void DeleteRailsOutsideSlab(IArrangementModel arrangementModel, List<IPositionAndDirection> list)
        {
            var geometryModel = arrangementModel.GeometryModel;

            // Without both edges there is no corner to trim against, so the list is returned
            // unchanged.
            if (geometryModel.EdgeX == null || geometryModel.EdgeY == null)
                return;

            // The margin kept from the outer slab edge is the smaller of co and cu, but never less
            // than 20. For example, co = 30 and cu = 15 give 20.
            double mAbstandAussenkante = System.Math.Max(20, System.Math.Min(geometryModel.co, geometryModel.cu));
            // The limits start unbounded, so a side that does not belong to the chosen corner can
            // never satisfy its comparison.
            double limitTop = double.MaxValue;
            double limitBottom = double.MinValue;
            double limitLeft = double.MinValue;
            double limitRight = double.MaxValue;
            double DiagonalAngleMin = 0;
            double DiagonalAngleMax = 0;

            int caseMargin = 0;

            // The arrangement model must implement IEC2MatrixArrangementModel; otherwise the cast
            // yields null and reading sr throws.
            double sr = ((IEC2MatrixArrangementModel)(arrangementModel as IEC2MatrixArrangementModel)).sr;
            double sr0 = ((IEC2MatrixArrangementModel)(arrangementModel as IEC2MatrixArrangementModel)).sr0;

            // Anchor count that fits between the rail and the edge. For example, EdgeX.r = 300,
            // minAxialdistanceOfRailFromEdge = 100, bL = 40, sr0 = 25 and sr = 50 give (300 - 60 -
            // 50) / 50 + 1 = 4.8, which RoundDown turns into the integer count.
            int maxAnchorCountToEdgeX = MathPlus.RoundDown<int>((geometryModel.EdgeX.r - (minAxialdistanceOfRailFromEdge + bL / 2) / 2.0 - 2 * sr0) / sr + 1);
            int maxAnchorCountToEdgeY = MathPlus.RoundDown<int>((geometryModel.EdgeY.r - (minAxialdistanceOfRailFromEdge + bL / 2) / 2.0 - 2 * sr0) / sr + 1);


            // The edge directions select the corner, its two limits, a case number for the switch,
            // and the angle window for diagonal rails. Each window leaves 5 degrees clear of both
            // axes.
            if (geometryModel.EdgeX != null && geometryModel.EdgeY != null &&
                geometryModel.EdgeX.Direction == EMathDirection.Positive && geometryModel.EdgeY.Direction == EMathDirection.Negative) // case TopLeft
            {

                // The limit lies beyond the column side by the edge distance r, less the margin.
                // For example, Height 400, r 300 and margin 20 give 200 + 300 - 20 = 480.
                limitTop = geometryModel.ColumnBounds.Height / 2 + geometryModel.EdgeX.r - mAbstandAussenkante;
                limitLeft = -((geometryModel.ColumnBounds.Width / 2) + geometryModel.EdgeY.r - mAbstandAussenkante);
                caseMargin = 1;
                DiagonalAngleMin = 95;
                DiagonalAngleMax = 175;
            }
            else if (geometryModel.EdgeX != null && geometryModel.EdgeY != null &&
                geometryModel.EdgeX.Direction == EMathDirection.Positive && geometryModel.EdgeY.Direction == EMathDirection.Positive) // case TopRight
            {
                limitTop = geometryModel.ColumnBounds.Height / 2 + geometryModel.EdgeX.r - mAbstandAussenkante;
                limitRight = geometryModel.ColumnBounds.Width / 2 + geometryModel.EdgeY.r - mAbstandAussenkante;
                caseMargin = 2;
                DiagonalAngleMin = 5;
                DiagonalAngleMax = 85;
            }
            else if (geometryModel.EdgeY != null && geometryModel.EdgeX != null &&
                geometryModel.EdgeX.Direction == EMathDirection.Negative && geometryModel.EdgeY.Direction == EMathDirection.Negative) // case BottomLeft
            {
                limitBottom = -(geometryModel.ColumnBounds.Height / 2 + geometryModel.EdgeX.r - mAbstandAussenkante);
                limitLeft = -((geometryModel.ColumnBounds.Width / 2) + geometryModel.EdgeY.r - mAbstandAussenkante);
                caseMargin = 3;
                DiagonalAngleMin = 185;
                DiagonalAngleMax = 265;
            }
            else if (geometryModel.EdgeY != null && geometryModel.EdgeX != null &&
                geometryModel.EdgeX.Direction == EMathDirection.Negative && geometryModel.EdgeY.Direction == EMathDirection.Positive) // case BottomRight
            {
                limitBottom = -(geometryModel.ColumnBounds.Height / 2 + geometryModel.EdgeX.r - mAbstandAussenkante);
                limitRight = geometryModel.ColumnBounds.Width / 2 + geometryModel.EdgeY.r - mAbstandAussenkante;
                caseMargin = 4;
                DiagonalAngleMin = 275;
                DiagonalAngleMax = 355;
            }

            List<IPositionAndDirection> toDeleteRails = new List<IPositionAndDirection>();
            List<System.Tuple<IPositionAndDirection, int>> toConstructivRails = new List<System.Tuple<IPositionAndDirection, int>>();
            // Probe length is the larger edge distance, but at least 100. It is doubled below so
            // the probe clearly crosses the limits.
            double edgeDistance = System.Math.Max(System.Math.Max(geometryModel.EdgeX.r, geometryModel.EdgeY.r), 100);
            list.ForEach((rail) =>
            {
                // The probe point lies 2·edgeDistance along the rail's direction from its
                // position. A rail is treated only when this point is past both limits of the
                // corner.
                Vector2D end = (Vector2D)rail.Position + (Vector2D)rail.Direction * 2 * edgeDistance;

                // If the edge directions matched none of the four cases, caseMargin is still 0 and
                // the first rail reaches the default branch, which throws.
                switch (caseMargin)
                {
                    case 1: // case TopLeft
                        {
                            if (rail.IsTypeOf != EPositionAndDirection.GapPoint &&
                                end.Y > limitTop && end.X < limitLeft)
                            {
                                HandleRail_CaseTopLeft(rail, maxAnchorCountToEdgeX, maxAnchorCountToEdgeY, DiagonalAngleMin, DiagonalAngleMax,
                                    minAxialdistanceOfRailFromEdge, bL, sr, sr0, geometryModel,
                                    toDeleteRails, toConstructivRails);
                            }
                            break;
                        }
                    case 2: // case TopRight
                        {
                            if (rail.IsTypeOf != EPositionAndDirection.GapPoint &&
                                end.Y > limitTop && end.X > limitRight)
                            {
                                HandleRail_CaseTopRight(rail, maxAnchorCountToEdgeX, maxAnchorCountToEdgeY, DiagonalAngleMin, DiagonalAngleMax,
                                    minAxialdistanceOfRailFromEdge, bL, sr, sr0, geometryModel,
                                    toDeleteRails, toConstructivRails);
                            }
                            break;
                        }
                    case 3: // cas Bottom Left
                        {
                            if (rail.IsTypeOf != EPositionAndDirection.GapPoint &&
                                end.Y < limitBottom && end.X < limitLeft)
                            {
                                HandleRail_CaseBottomLeft(rail, maxAnchorCountToEdgeX, maxAnchorCountToEdgeY, DiagonalAngleMin, DiagonalAngleMax,
                                    minAxialdistanceOfRailFromEdge, bL, sr, sr0, geometryModel,
                                    toDeleteRails, toConstructivRails);
                            }
                            break;
                        }
                    case 4: // cas BottomRight
                        {
                            if (rail.IsTypeOf != EPositionAndDirection.GapPoint &&
                                end.Y < limitBottom && end.X > limitRight)
                            {
                                HandleRail_CaseBottomRight(rail, maxAnchorCountToEdgeX, maxAnchorCountToEdgeY, DiagonalAngleMin, DiagonalAngleMax,
                                    minAxialdistanceOfRailFromEdge, bL, sr, sr0, geometryModel,
                                    toDeleteRails, toConstructivRails);
                            }
                            break;
                        }
                    default:
                        {
                            throw new System.NotImplementedException();
                        }
                }
            });

            // Removals and conversions are applied only after the ForEach completes, because
            // changing the list while List.ForEach walks it would break the iteration.
            toDeleteRails.ForEach((rail) =>
            {
                list.Remove(rail);
            });

            // Conversion writes through the concrete PositionAndDirection type and stores the
            // anchor count computed by the handler.
            toConstructivRails.ForEach((rail) =>
            {
                ((PositionAndDirection)rail.Item1).IsTypeOf = EPositionAndDirection.ConstructiveRail;
                ((PositionAndDirection)rail.Item1).maxAnchorCount = rail.Item2;
            });
        }

        /// <summary>
        /// Classifies one top-left rail. A rail pointing straight up is limited by
        /// maxAnchorCountToEdgeX, and one pointing straight left by maxAnchorCountToEdgeY. A rail
        /// inside the diagonal window gets its own count. Any other rail is deleted. A count above
        /// 1 keeps the rail as constructive; a count of 1 or less deletes it.
        /// </summary>
        void HandleRail_CaseTopLeft(IPositionAndDirection rail, int maxAnchorCountToEdgeX, int maxAnchorCountToEdgeY, double DiagonalAngleMin, double DiagonalAngleMax,
               double minAxialdistanceOfRailFromEdge, double bL, double sr, double sr0, IGeometryModel geometryModel,
               List<IPositionAndDirection> toDeleteRails, List<System.Tuple<IPositionAndDirection, int>> toConstructivRails)
        {
            // Directions are compared as vectors. A difference length under 0.01 is about half a
            // degree.
            if (((Vector2D)rail.Direction - (Vector2D)new UnitVector2D(0, 1)).Length < 0.01)
            {
                if (maxAnchorCountToEdgeX > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, maxAnchorCountToEdgeX));
                else
                    toDeleteRails.Add(rail);
            }
            else if (((Vector2D)rail.Direction - (Vector2D)new UnitVector2D(-1, 0)).Length < 0.01)
            {
                if (maxAnchorCountToEdgeY > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, maxAnchorCountToEdgeY));
                else
                    toDeleteRails.Add(rail);
            }
            else if (((Vector2D)rail.Direction).AngleMod360 > DiagonalAngleMin && ((Vector2D)rail.Direction).AngleMod360 < DiagonalAngleMax)
            {
                // The diagonal count uses the larger edge distance, stretched by 1/sin of the rail
                // angle.
                double alpha = ((Vector2D)rail.Direction).AngleMod360 * System.Math.PI / 180;

                // For example, at 135 degrees, with a larger r of 300, minAxial 100, bL 40 and sr0
                // 25: (300 - 60) / 0.7071 - 50 ≈ 289.4. Then 289.4 / 50 + 1 ≈ 6.79 before rounding
                // down.
                double dx = (System.Math.Max(geometryModel.EdgeX.r, geometryModel.EdgeY.r) - (minAxialdistanceOfRailFromEdge + bL / 2) / 2.0) / System.Math.Sin(alpha) - 2 * sr0;
                // dx now holds an anchor count, not a length.
                dx = MathPlus.RoundDown<int>(dx / (sr) + 1);

                if (dx > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, (int)dx));
                else
                    toDeleteRails.Add(rail);
            }
            else
            {
                // Directions near an axis but outside both the 0.01 match and the window are
                // dropped.
                toDeleteRails.Add(rail);
            }
            
        }

        /// <summary>
        /// Same rules as the top-left handler, checking up (0,1) and right (1,0). In the 5 to 85
        /// degree window sin is positive, so no absolute value is needed.
        /// </summary>
        void HandleRail_CaseTopRight(IPositionAndDirection rail, int maxAnchorCountToEdgeX, int maxAnchorCountToEdgeY, double DiagonalAngleMin, double DiagonalAngleMax,
               double minAxialdistanceOfRailFromEdge, double bL, double sr, double sr0, IGeometryModel geometryModel,
               List<IPositionAndDirection> toDeleteRails, List<System.Tuple<IPositionAndDirection, int>> toConstructivRails)
        {
            if (((Vector2D)rail.Direction - (Vector2D)new UnitVector2D(0, 1)).Length < 0.01)
            {
                if (maxAnchorCountToEdgeX > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, maxAnchorCountToEdgeX));
                else
                    toDeleteRails.Add(rail);
            }
            else if (((Vector2D)rail.Direction - (Vector2D)new UnitVector2D(1, 0)).Length < 0.01)
            {
                if (maxAnchorCountToEdgeY > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, maxAnchorCountToEdgeY));
                else
                    toDeleteRails.Add(rail);
            }
            else if (((Vector2D)rail.Direction).AngleMod360 > DiagonalAngleMin && ((Vector2D)rail.Direction).AngleMod360 < DiagonalAngleMax)
            {
                double alpha = ((Vector2D)rail.Direction).AngleMod360 * System.Math.PI / 180;

                double dx = (System.Math.Max(geometryModel.EdgeX.r, geometryModel.EdgeY.r) - (minAxialdistanceOfRailFromEdge + bL / 2) / 2.0) / System.Math.Sin(alpha) - 2 * sr0;
                dx = MathPlus.RoundDown<int>(dx / (sr) + 1);

                if (dx > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, (int)dx));
                else
                    toDeleteRails.Add(rail);
            }
            else
            {
                toDeleteRails.Add(rail);
            }
        }

        /// <summary>
        /// Same rules as the top-left handler, checking down (0,-1) and left (-1,0).
        /// </summary>
        void HandleRail_CaseBottomLeft(IPositionAndDirection rail, int maxAnchorCountToEdgeX, int maxAnchorCountToEdgeY, double DiagonalAngleMin, double DiagonalAngleMax,
               double minAxialdistanceOfRailFromEdge, double bL, double sr, double sr0, IGeometryModel geometryModel,
               List<IPositionAndDirection> toDeleteRails, List<System.Tuple<IPositionAndDirection, int>> toConstructivRails)
        {
            if (((Vector2D)rail.Direction - (Vector2D)new UnitVector2D(0, -1)).Length < 0.01)
            {
                if (maxAnchorCountToEdgeX > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, maxAnchorCountToEdgeX));
                else
                    toDeleteRails.Add(rail);
            }
            else if (((Vector2D)rail.Direction - (Vector2D)new UnitVector2D(-1, 0)).Length < 0.01)
            {
                if (maxAnchorCountToEdgeY > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, maxAnchorCountToEdgeY));
                else
                    toDeleteRails.Add(rail);
            }
            else if (((Vector2D)rail.Direction).AngleMod360 > DiagonalAngleMin && ((Vector2D)rail.Direction).AngleMod360 < DiagonalAngleMax)
            {
                double alpha = ((Vector2D)rail.Direction).AngleMod360 * System.Math.PI / 180;

                // Between 185 and 265 degrees sin is negative, so its absolute value keeps the
                // length positive.
                double dx = (System.Math.Max(geometryModel.EdgeX.r, geometryModel.EdgeY.r) - (minAxialdistanceOfRailFromEdge + bL / 2) / 2.0) / System.Math.Abs(System.Math.Sin(alpha)) - 2 * sr0;
                dx = MathPlus.RoundDown<int>(dx / (sr) + 1);

                if (dx > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, (int)dx));
                else
                    toDeleteRails.Add(rail);
            }
            else
            {
                toDeleteRails.Add(rail);
            }
        }

        /// <summary>
        /// Same rules, checking down (0,-1) and right (1,0). The 275 to 355 degree window again has
        /// negative sin, handled by the absolute value.
        /// </summary>
        void HandleRail_CaseBottomRight(IPositionAndDirection rail, int maxAnchorCountToEdgeX, int maxAnchorCountToEdgeY, double DiagonalAngleMin, double DiagonalAngleMax,
               double minAxialdistanceOfRailFromEdge, double bL, double sr, double sr0, IGeometryModel geometryModel,
               List<IPositionAndDirection> toDeleteRails, List<System.Tuple<IPositionAndDirection, int>> toConstructivRails)
        {
            if (((Vector2D)rail.Direction - (Vector2D)new UnitVector2D(0, -1)).Length < 0.01)
            {
                if (maxAnchorCountToEdgeX > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, maxAnchorCountToEdgeX));
                else
                    toDeleteRails.Add(rail);
            }
            else if (((Vector2D)rail.Direction - (Vector2D)new UnitVector2D(1, 0)).Length < 0.01)
            {
                if (maxAnchorCountToEdgeY > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, maxAnchorCountToEdgeY));
                else
                    toDeleteRails.Add(rail);
            }
            else if (((Vector2D)rail.Direction).AngleMod360 > DiagonalAngleMin && ((Vector2D)rail.Direction).AngleMod360 < DiagonalAngleMax)
            {
                double alpha = ((Vector2D)rail.Direction).AngleMod360 * System.Math.PI / 180;

                // For example, at 315 degrees |sin| = 0.7071, which gives the same count as the
                // 135-degree case.
                double dx = (System.Math.Max(geometryModel.EdgeX.r, geometryModel.EdgeY.r) - (minAxialdistanceOfRailFromEdge + bL / 2) / 2.0) / System.Math.Abs(System.Math.Sin(alpha)) - 2 * sr0;
                dx = MathPlus.RoundDown<int>(dx / (sr) + 1);

                if (dx > 1)
                    toConstructivRails.Add(System.Tuple.Create(rail, (int)dx));
                else
                    toDeleteRails.Add(rail);
            }
            else
            {
                toDeleteRails.Add(rail);
            }
        }
    }
}
