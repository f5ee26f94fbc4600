/*
 * Generates rail positions and directions for a rectangular column at a corner of an edge, from a
 * 3×3 matrix of rail counts. Only the top-left layout is computed directly. It places a corner gap
 * point, evenly spaced rails on the four sides, fans of inclined rails at the corners and the
 * CreateGrapPoint points, then sorts them. The other three corners reorder the model's OrthoMatrix
 * into the shared arrangementMatrix field, run the top-left routine and reflect its output across
 * the Y axis, the X axis or both. Anchor limits come from the edge distances r, the anchor spacing
 * sr and the end distance sr0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using SellaVia.Math;

using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// In arrangementMatrix, rows are top, middle and bottom, and columns are left, middle and
    /// right, in the top-left frame. [0,0], [0,2] and [2,0] are corner fans; [0,1] and [2,1] are
    /// the top and bottom sides; [1,0] and [1,2] are the sides at -x and +x.
    /// </summary>
    class PositionDirectionStrategy_RectangularCorner_Matrix_Radial : PositionDirectionStrategy_Rectangular_Base_Matrix_Radial
    {
        public PositionDirectionStrategy_RectangularCorner_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount) :
            base(model, angle, secondaryRailCount)
        {
            // Copies OrthoMatrix cell by cell into a new array, unchanged in orientation. The
            // other corner methods replace this array with a reordered copy before they delegate,
            // so the field holds whatever orientation was stored last.
            arrangementMatrix = new int[,]
            {
            { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] },
            { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
            { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] }
            };
        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // Returns null, not an empty list, when there is no model, the column is not at a
            // corner, either edge is missing, or the direction pair matches none of the four
            // cases.
            if (m_model == null) return null;
            if (m_model.EdgeType != EColumnLocation.Corner) return null;
            // Edge directions select the corner: X positive with Y negative is top-left, both
            // positive is top-right, both negative is bottom-left, and X negative with Y positive
            // is bottom-right.
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                // Only the direct top-left path adds the grip points for openings inside the
                // routine. The mirrored paths pass false and add them after reflecting.
                return CreatePositionAndDirection_CornerTopLeft(true);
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
            else
                return null;
        }

        /// <summary>
        /// Builds the list centred on the column, with x and y as half widths. The counts are read
        /// from arrangementMatrix, so the orientation the caller stored there decides which side
        /// receives which count.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft(bool withGrapPointsForOpenings)
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            var result = new List<IPositionAndDirection>();
            double eps = 0.00001;

            double x = model.x / 2;
            double y = model.y / 2;
            // x1 and y1 are halves of the second pair of sides; the zone tests below use them as
            // the reach of the rail zones from each end.
            double x1 = model.x1 / 2;
            double y1 = model.y1 / 2;
            // Sides count as different only above 0.0001. When they are equal, every side rail is
            // kept without the zone test.
            double Eps_AreNotEquals_x = Math.Abs(model.x - model.x1);
            double Eps_AreNotEquals_y = Math.Abs(model.y - model.y1);
            bool AreNotEquals_x = Eps_AreNotEquals_x > 0.0001;
            bool AreNotEquals_y = Eps_AreNotEquals_y > 0.0001;

            // Top and bottom rows share one spacing, taken from the larger of their counts, so a
            // smaller row keeps the larger row's pitch and stops short of the far end. Example: tl
            // 2 and bl 3 give lx 3, so the top row sits at -x and 0 only.
            int railCount_tl = arrangementMatrix[0, 1];
            int railCount_bl = arrangementMatrix[2, 1];
            int railCount_lx = Math.Max(railCount_tl, railCount_bl);

            int railCount_tr = arrangementMatrix[1, 0];
            int railCount_br = arrangementMatrix[1, 2];
            int railCount_ly = Math.Max(railCount_tr, railCount_br);

            // d1 and d2 are how far each edge distance r falls short of bL/2 plus
            // minAxialdistanceOfRailFromEdge, or zero if it does not. Example: r 100, bL 50 and
            // minimum 100 give 100 - 25 - 100 = -25, so 25.
            double d1 = Math.Abs(Math.Min(0, model.EdgeX.r - bL / 2 - minAxialdistanceOfRailFromEdge));
            double d2 = Math.Abs(Math.Min(0, model.EdgeY.r - bL / 2 - minAxialdistanceOfRailFromEdge));

            // The shortfall shortens the span the rails spread over. With one rail or none, the
            // spacing is 0.
            double newX = (railCount_lx - 1 > 0) ? (model.x - d2) / (railCount_lx - 1) : 0;
            double newY = (railCount_ly - 1 > 0) ? (model.y - d1) / (railCount_ly - 1) : 0;

            // A single rail sits at the centre. Otherwise the horizontal rows start d2 in from -x
            // and end at +x, while the vertical rows start at -y and stop d1 short of +y. Example:
            // model.x 400, three rails and d2 40 give newX 180, start -160, and positions -160, 20
            // and 200.
            double newXStart = (railCount_lx == 1) ? 0 : (-x) + d2;
            double newYStart = (railCount_ly == 1) ? 0 : (-y);

            Vector2D position = null;
            // A gap point at the top-left corner, pointing 135 degrees, is added before any rail.
            var pad0 = new PositionAndDirection(new Vector2D(-x, y), 135)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };
            result.Add(pad0);

            if (railCount_tl > 0)
            {
                var anchorLength = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr;
                var edgeDistance = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;
                // The number of anchors at spacing sr that fit along EdgeX.r, after subtracting
                // half of (minAxialdistanceOfRailFromEdge + bL/2) and sr0 at both ends, rounded
                // down plus one. Example: r 300, minimum 100, bL 100, sr0 50 and sr 50 give (300 -
                // 75 - 100)/50 + 1 = 3.5, so 3.
                var maxAnchorCount = MathPlus.RoundDown<int>((model.EdgeX.r - (minAxialdistanceOfRailFromEdge + bL / 2) / 2 - 2 * edgeDistance) / anchorLength + 1);
                // The whole top row is dropped unless at least two anchors fit.
                if (maxAnchorCount > 1)
                {
                    for (int i = 0; i < railCount_tl; i++)
                    {
                        position = new Vector2D(newXStart + i * newX, y);
                        if (AreNotEquals_x)
                        {
                            // Keeps rails within x1 of either end, and eps lets a rail sitting on
                            // a zone boundary pass. Example: model.x 400 and model.x1 200 give x
                            // 200 and x1 100, so X ≤ -100 or X ≥ 100 passes, and a rail at 0 needs
                            // IsFutherRailsAllowed.
                            if ((position.X <= 0 + eps && position.X <= -x + x1 + eps) ||
                                (position.X >= 0 - eps && position.X >= x - x1 - eps))
                            {
                                var pad = new PositionAndDirection(position, 90)
                                {
                                    IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                                    maxAnchorCount = maxAnchorCount,
                                    IsBetweenEdgeAndColumn = true
                                };
                                result.Add(pad);
                            }
                            else
                            {
                                // Rails between the end zones are added only when further rails
                                // are allowed. The pad is the same as one inside a zone.
                                if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                                {
                                    var pad = new PositionAndDirection(position, 90)
                                    {
                                        IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                                        maxAnchorCount = maxAnchorCount,
                                        IsBetweenEdgeAndColumn = true
                                    };
                                    result.Add(pad);
                                }
                            }
                        }
                        else
                        {
                            var pad = new PositionAndDirection(position, 90)
                            {
                                IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                                maxAnchorCount = maxAnchorCount,
                                IsBetweenEdgeAndColumn = true
                            };
                            result.Add(pad);
                        }
                    }
                }
            }

            // This block is entered on the tr count and loops over it. The spacing newY is based
            // on railCount_ly, the larger of tr and br.
            if (railCount_tr > 0)
            {
                var anchorLength = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr;
                var edgeDistance = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;
                // Rails on the -x side point 180 degrees and take their anchor limit from EdgeY.r
                // instead of EdgeX.r, with the same gate of more than one anchor.
                var maxAnchorCount = MathPlus.RoundDown<int>((model.EdgeY.r - (minAxialdistanceOfRailFromEdge + bL / 2) / 2 - 2 * edgeDistance) / anchorLength + 1);
                if (maxAnchorCount > 1)
                {
                    for (int i = 0; i < railCount_tr; i++)
                    {
                        position = new Vector2D(-x, newYStart + i * newY);
                        if (AreNotEquals_y)
                        {
                            if ((position.Y <= 0 + eps && position.Y <= -y + y1 + eps) ||
                                (position.Y >= 0 - eps && position.Y >= y - y1 - eps))
                            {
                                var pad = new PositionAndDirection(position, 180)
                                {
                                    IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                                    maxAnchorCount = maxAnchorCount,
                                    IsBetweenEdgeAndColumn = true
                                };
                                result.Add(pad);
                            }
                            else
                            {
                                if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                                {
                                    var pad = new PositionAndDirection(position, 180)
                                    {
                                        IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                                        maxAnchorCount = maxAnchorCount,
                                        IsBetweenEdgeAndColumn = true
                                    };
                                    result.Add(pad);
                                }
                            }
                        }
                        else
                        {
                            var pad = new PositionAndDirection(position, 180)
                            {
                                IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                                maxAnchorCount = maxAnchorCount,
                                IsBetweenEdgeAndColumn = true
                            };
                            result.Add(pad);
                        }
                    }
                }
            }

            // Bottom rails at -y point 270 degrees and have no anchor-count gate. Inside the end
            // zones, or when the sides are equal, they are MainRail. Between the zones, if
            // allowed, they become EdgeSidePositionOnCircle with no anchor count and no
            // between-edge flag.
            for (int i = 0; i < railCount_bl; i++)
            {
                position = new Vector2D(newXStart + i * newX, -y);
                if (AreNotEquals_x)
                {
                    if ((position.X <= 0 + eps && position.X <= -x + x1 + eps) ||
                        (position.X >= 0 - eps && position.X >= x - x1 - eps))
                    {
                        var pad = new PositionAndDirection(position, 270)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        };
                        result.Add(pad);
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            var pad = new PositionAndDirection(position, 270)
                            {
                                IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                            };
                            result.Add(pad);
                        }
                    }
                }
                else
                {
                    var pad = new PositionAndDirection(position, 270)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    };
                    result.Add(pad);
                }
            }

            // Rails on the +x side point 0 degrees and follow the bottom row's rules, tested on Y
            // with y1.
            for (int i = 0; i < railCount_br; i++)
            {
                position = new Vector2D(x, newYStart + i * newY);
                if (AreNotEquals_y)
                {
                    if ((position.Y <= 0 + eps && position.Y <= -y + y1 + eps) ||
                        (position.Y >= 0 - eps && position.Y >= y - y1 - eps))
                    {
                        var pad = new PositionAndDirection(position, 0)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        };
                        result.Add(pad);
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            var pad = new PositionAndDirection(position, 0)
                            {
                                IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                            };
                            result.Add(pad);
                        }
                    }
                }
                else
                {
                    var pad = new PositionAndDirection(position, 0)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    };
                    result.Add(pad);
                }
            }
            // The corner fans run after all side rails because AddConerElements_TopRight searches
            // the list for the highest +x side rail.
            AddConerElements_TopLeft(result);
            AddConerElements_TopRight(result);
            AddConerElements_BottomLeft(result);
            AddConerElements_BottomRight(result);

            // Grip points are added after every rail is in the list. withGrapPointsForOpenings is
            // false when a mirrored corner calls in, and that corner adds these points after
            // reflecting.
            CreateGrapPoint(result, true, true, true, true, withGrapPointsForOpenings);
            result.Sort();
            return result;
        }

        /// <summary>
        /// Reverses the columns of OrthoMatrix so left and right swap, builds a top-left layout,
        /// then reflects it across the Y axis.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            this.arrangementMatrix = new int[,]{
            { matrixArrangementModel.OrthoMatrix[0, 2], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 0] },
            { matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 0] },
            { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 0] }
            };
            // A single reflection reverses the sense of angles, so both edge angles are negated
            // for the inner call. The model is shared, so they are restored straight after it.
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * (-1);
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * (-1);
            var startList_2 = CreatePositionAndDirection_CornerTopLeft(withGrapPointsForOpenings: false);
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * (-1);
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * (-1);
            // Matrix(-1,0,0,1,0,0) maps (X, Y) to (-X, Y). Each item's position and direction are
            // passed through it, so a 90-degree top rail stays at 90 and a 0-degree rail turns to
            // 180.
            var matY = new Matrix(-1, 0, 0, 1, 0, 0);
            if (startList_2 is null) return null;
            foreach (var item in startList_2)
            {
                matY.TransformVector2D(item.Position);
                matY.TransformVector2D((Vector2D)item.Direction);
            }
            // Grip points for openings are added to the reflected list, which is then sorted
            // again.
            CreateGrapPointForOpenings(startList_2);
            startList_2.Sort();
            return startList_2;
        }

        /// <summary>
        /// Reverses the rows of OrthoMatrix so top and bottom swap, negates the edge angles for the
        /// inner call in the same way, then reflects the result across the X axis.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            this.arrangementMatrix = new int[,]{
            { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] },
            { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
            { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] }
            };
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * (-1);
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * (-1);
            var startList_2 = CreatePositionAndDirection_CornerTopLeft(withGrapPointsForOpenings: false);
            m_model.EdgeX.Angle = m_model.EdgeX.Angle * (-1);
            m_model.EdgeY.Angle = m_model.EdgeY.Angle * (-1);
            // (X, Y) becomes (X, -Y). A 90-degree rail turns to 270, and the gap point at (-x, y)
            // pointing 135 degrees ends at (-x, -y) pointing 225.
            var matX = new Matrix(1, 0, 0, -1, 0, 0);
            if (startList_2 is null) return null;
            foreach (var item in startList_2)
            {
                matX.TransformVector2D(item.Position);
                matX.TransformVector2D((Vector2D)item.Direction);
            }
            CreateGrapPointForOpenings(startList_2);
            startList_2.Sort();
            return startList_2;
        }

        /// <summary>
        /// Reverses both rows and columns, which turns the matrix half a turn. Two reflections keep
        /// the sense of angles, so the edge angles are left unchanged here.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            this.arrangementMatrix = new int[,]{
            { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 0] },
            { matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 0] },
            { matrixArrangementModel.OrthoMatrix[0, 2], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 0] }
            };

            var startList_2 = CreatePositionAndDirection_CornerTopLeft(withGrapPointsForOpenings: false);
            // Negating both coordinates turns the layout half a turn. Example: the gap point at
            // (-x, y) pointing 135 degrees ends at (x, -y) pointing 315.
            var mat = new Matrix(-1, 0, 0, -1, 0, 0);
            if (startList_2 is null) return null;
            foreach (var item in startList_2)
            {
                mat.TransformVector2D(item.Position);
                mat.TransformVector2D((Vector2D)item.Direction);
            }
            CreateGrapPointForOpenings(startList_2);
            startList_2.Sort();
            return startList_2;
        }

        /// <summary>
        /// Fans arrangementMatrix[0,0] rails from the top-left corner point by splitting the
        /// quarter turn from 90 to 180 degrees into railCount + 1 equal steps. Example: two rails
        /// give a step of 30 and directions 120 and 150.
        /// </summary>
        protected override void AddConerElements_TopLeft(List<IPositionAndDirection> list)
        {
            var railCount = arrangementMatrix[0, 0];
            if (railCount == 0) return;

            IColumnRectangleModel model = m_model as IColumnRectangleModel;

            Vector2D positionOnEdge = new Vector2D(-model.x / 2, model.y / 2);


            var annuglarRangeStep = 90.0 / (railCount + 1);

            var anchorLength = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr;
            var edgeDistance = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;

            for (int i = 1; i <= railCount; i++)
            {
                var angle = 90 - annuglarRangeStep * i;
                var angle_rad = angle * Math.PI / 180;

                var angle1 = annuglarRangeStep * i;
                var angle1_rad = angle1 * Math.PI / 180;

                // Each inclined rail is limited by both edges. The usable distance to each edge is
                // divided by the sine of angle or angle1, which add up to 90, and the smaller
                // anchor count wins. With one rail at 135 degrees, both sines are about 0.707,
                // which stretches each distance by about 1.414.
                var maxAnchorCount_incl = MathPlus.RoundDown<int>(((model.EdgeY.r - (minAxialdistanceOfRailFromEdge + bL / 2) / 2) / Math.Sin(angle1_rad) - 2 * edgeDistance) / anchorLength + 1);
                var maxAnchorCount_secondary = Math.Min(MathPlus.RoundDown<int>(((model.EdgeX.r - (minAxialdistanceOfRailFromEdge + bL / 2) / 2) / Math.Sin(angle_rad) - 2 * edgeDistance) / anchorLength + 1), maxAnchorCount_incl);

                // Rails with fewer than two anchors are left out, so the fan can hold fewer rails
                // than the count.
                if (maxAnchorCount_secondary >= 2)
                {
                    var pad = new PositionAndDirection(positionOnEdge, 90 + annuglarRangeStep * i)
                    {
                        IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                        maxAnchorCount = maxAnchorCount_secondary,
                        IsBetweenEdgeAndColumn = true
                    };
                    list.Add(pad);
                }
            }

        }

        /// <summary>
        /// Fans arrangementMatrix[0,2] rails from the top-right corner between 0 and 90 degrees.
        /// Each is limited only by EdgeX.r over the sine of its direction angle.
        /// </summary>
        protected override void AddConerElements_TopRight(List<IPositionAndDirection> list)
        {
            var railCount = arrangementMatrix[0, 2];
            if (railCount == 0) return;

            IColumnRectangleModel model = m_model as IColumnRectangleModel;

            Vector2D positionOnEdge = new Vector2D(model.x / 2, model.y / 2);

            var annuglarRangeStep = 90.0 / (railCount + 1);

            var edge_eps = 10;
            // startPos_2 is the highest rail on the +x side: within edge_eps of x/2, pointing
            // along +X with a Y component under 0.001. It is null when that side has no rails, and
            // it is passed to InsertSecondaryRails with each added pad.
            var startPos_2 = list
                .Where((n =>
                {
                    return n.Position.X > model.x / 2 - edge_eps
                    && ((Vector2D)n.Direction).X > 0
                    && Math.Abs(((Vector2D)n.Direction).Y) < 0.001;
                }))
                .OrderByDescending(n => n.Position.Y)
                .FirstOrDefault();

            var anchorLength = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr;
            var edgeDistance = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;

            for (int i = 1; i <= railCount; i++)
            {
                var angle = annuglarRangeStep * i;
                var angle_rad = angle * Math.PI / 180;
                var maxAnchorCount = MathPlus.RoundDown<int>(((model.EdgeX.r - (minAxialdistanceOfRailFromEdge + bL / 2) / 2) / Math.Sin(angle_rad) - 2 * edgeDistance) / anchorLength + 1);


                if (maxAnchorCount >= 2)
                {
                    // Each pad gets its own copy of the corner point.
                    var pad = new PositionAndDirection(new Vector2D(positionOnEdge), annuglarRangeStep * i)
                    {
                        IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                        maxAnchorCount = maxAnchorCount,
                        IsBetweenEdgeAndColumn = true
                    };
                    list.Add(pad);
                    InsertSecondaryRails(list, startPos_2, pad, positionOnEdge, 3);
                }
            }
        }

        /// <summary>
        /// Fans arrangementMatrix[2,0] rails from the bottom-left corner between 180 and 270
        /// degrees, each limited by EdgeY.r. Example: two rails point 210 and 240, with divisors
        /// sin 60 ≈ 0.866 and sin 30 = 0.5, so the second rail has the longer usable distance.
        /// </summary>
        protected override void AddConerElements_BottomLeft(List<IPositionAndDirection> list)
        {
            var railCount = arrangementMatrix[2, 0];
            if (railCount == 0) return;

            IColumnRectangleModel model = m_model as IColumnRectangleModel;

            Vector2D positionOnEdge = new Vector2D(-model.x / 2, -model.y / 2);


            var annuglarRangeStep = 90.0 / (railCount + 1);

            var anchorLength = ((m_ArrangementModel as IEC2MatrixArrangementModel) as IEC2ArrangementModel).sr;
            var edgeDistance = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;

            for (int i = 1; i <= railCount; i++)
            {
                var angle = 90 - annuglarRangeStep * i;
                var angle_rad = angle * Math.PI / 180;
                var maxAnchorCount = MathPlus.RoundDown<int>(((model.EdgeY.r - (minAxialdistanceOfRailFromEdge + bL / 2) / 2) / Math.Sin(angle_rad) - 2 * edgeDistance) / anchorLength + 1);

                if (maxAnchorCount >= 2)
                {
                    var pad = new PositionAndDirection(positionOnEdge, 180 + annuglarRangeStep * i)
                    {
                        IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle,
                        maxAnchorCount = maxAnchorCount,
                        IsBetweenEdgeAndColumn = true
                    };
                    list.Add(pad);
                }
            }

        }
    }
}
