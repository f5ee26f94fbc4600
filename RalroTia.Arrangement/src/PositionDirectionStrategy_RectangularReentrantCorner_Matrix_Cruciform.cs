/*
 * Generates rail positions and directions for a rectangle with a re-entrant corner, centred on the
 * origin. The side points are placed and classified in the same even, end-zone-based way as the
 * internal strategies. DeleteRailsOutsideSlabStrategy then prunes the list against the model
 * before grap points are added. The CreateGrapPoint override extends the base by appending one
 * GapPoint at the corner chosen by the directions of EdgeX and EdgeY. AddSecondaryRails separately
 * appends secondary rails beyond the corners along the longer dimension and re-sorts the list it
 * is given.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Relies on the base for m_model, matrixArrangementModel, m_c3, m_c4 and the base
    /// CreateGrapPoint. Angle and secondary rail count are fixed at zero by the constructor.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularReentrantCorner_Matrix_Cruciform : PositionDirectionStrategy_Rectangular_Base_Matrix_Radial
    {
        /// <summary>
        /// A single deleter is created with the strategy and reused on every call to
        /// CreatePositionAndDirection.
        /// </summary>
        DeleteRailsOutsideSlabStrategy deleteRailsOutsideSlabStrategy = new DeleteRailsOutsideSlabStrategy();

        /// <summary>
        /// Passes zero angle and zero secondary rails to the base. Side counts come from
        /// OrthoMatrix entries [0,1] and [1,0].
        /// </summary>
        public PositionDirectionStrategy_RectangularReentrantCorner_Matrix_Cruciform(IArrangementModel model)
            : base(model, 0, 0)
        {
            this.arrangementMatrix = matrixArrangementModel.OrthoMatrix;
        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // The explicit cast throws InvalidCastException if the model is not an
            // IColumnRectangleModel.
            IColumnRectangleModel colRec = (IColumnRectangleModel)this.m_model;
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            double eps = 1e-5;

            double angle = this.m_angle / (this.m_secondaryRailCount + 1);

            // The side lines lie at ±x and ±y. Points within x1 or y1 of a side's ends are main
            // rails.
            double x = colRec.x / 2;
            double y = colRec.y / 2;
            double x1 = (colRec.x1) / 2;
            double y1 = (colRec.y1) / 2;
            double deltaX = Math.Abs(colRec.x - colRec.x1);
            double deltaY = Math.Abs(colRec.y - colRec.y1);


            // Differences below 0.0001 are treated as equal, in which case every point on those
            // sides is a main rail.
            bool isDifferent_x = deltaX > 0.0001;
            bool isDifferent_y = deltaY > 0.0001;
            // ns_X is the count on each horizontal side, and ns_Y the count on each vertical side.
            int ns_X = arrangementMatrix[0, 1];
            int ns_Y = arrangementMatrix[1, 0];

            // For colRec.x = 6 and ns_X = 3, dx = 3 and the top and bottom points are at -3, 0, 3.
            // Counts of 0 or 1 give spacing 0.
            double dx = ns_X - 1 > 0 ? colRec.x / (ns_X - 1) : 0.0;
            double dy = ns_Y - 1 > 0 ? colRec.y / (ns_Y - 1) : 0.0;

            // A single point sits at the middle of its side instead of at the corner.
            double xs = ns_X == 1 ? 0 : -x;
            double ys = ns_Y == 1 ? 0 : -y;

            Vector2D vec = null;
            // Both base fields take min(colRec.x1/2, colRec.y1/2, 0.75·dm) before CreateGrapPoint
            // runs. For example, x1 = 4, y1 = 4 and dm = 2 give min(2, 2, 1.5) = 1.5.
            m_c3 = Math.Min(Math.Min(colRec.x1 / 2, colRec.y1 / 2), 0.75 * colRec.dm);
            m_c4 = m_c3;
            // Top side at y, directed at 90°.
            for (int i = 0; i < ns_X; i++)
            {
                vec = new Vector2D(xs + i * dx, y);

                if (isDifferent_x)
                {
                    // For x = 3 and x1 = 1 the end bounds are -2 and 2, so -3 and 3 are main rails
                    // and 0 is not. eps keeps points on a bound, and the 0 comparisons confine
                    // each test to its own half of the side.
                    if ((vec.X <= 0 + eps && vec.X <= -x + x1 + eps) || (vec.X >= 0 - eps && vec.X >= x - x1 - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 90)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail,
                        });
                    }
                    else
                    {
                        // Interior points are added as constructive rails only when further rails
                        // are allowed, and otherwise omitted.
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(vec, 90)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail,
                            });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(vec, 90)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail,
                    });
                }

            }
            // Left side at -x, directed at 180° and classified along y against y1.
            for (int i = 0; i < ns_Y; i++)
            {
                vec = new Vector2D(-x, ys + i * dy);
                if (isDifferent_y)
                {
                    if ((vec.Y <= 0 + eps && vec.Y <= -y + y1 + eps) || (vec.Y >= 0 - eps && vec.Y >= y - y1 - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 180)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(vec, 180)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail
                            });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(vec, 180)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }


            // Bottom side at -y, directed at 270°.
            for (int i = 0; i < ns_X; i++)
            {
                vec = new Vector2D(xs + i * dx, -y);
                if (isDifferent_x)
                {
                    if ((vec.X <= 0 + eps && vec.X <= -x + x1 + eps) || (vec.X >= 0 - eps && vec.X >= x - x1 - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 270)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(vec, 270)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail
                            });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(vec, 270)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }
            // Right side at x, directed at 0°.
            for (int i = 0; i < ns_Y; i++)
            {
                vec = new Vector2D(x, ys + i * dy);
                if (isDifferent_y)
                {
                    if ((vec.Y <= 0 + eps && vec.Y <= -y + y1 + eps) || (vec.Y >= 0 - eps && vec.Y >= y - y1 - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 0)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(vec, 0)
                            {
                                IsTypeOf = EPositionAndDirection.ConstructiveRail
                            });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(vec, 0)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }

            // Pruning runs after all four sides are built and before CreateGrapPoint, so it acts
            // on the list passed in and CreateGrapPoint sees the list that remains.
            deleteRailsOutsideSlabStrategy.DeleteRailsOutsideSlab(this.m_model, list);

            // The virtual call dispatches to the override below, so the corner GapPoint is
            // appended after the base's points.
            this.CreateGrapPoint(list, true, true, true, true, true);

            // Sorting here places the corner GapPoint among the other entries by the element
            // type's comparison.
            list.Sort();
            return list;
        }


        /// <summary>
        /// Runs the base logic first with the same flags, then may append one corner GapPoint
        /// derived from the model's edge directions.
        /// </summary>
        protected override void CreateGrapPoint(List<IPositionAndDirection> list, bool rightTop, bool leftTop, bool leftBottom, bool rightBottom, bool withGrapPointsForOpenings)
        {
            base.CreateGrapPoint(list, rightTop, leftTop, leftBottom, rightBottom, withGrapPointsForOpenings);

            // Uses the same half dimensions as CreatePositionAndDirection. When ns_X and ns_Y both
            // exceed 1, the chosen corner coincides with a position the side loops generate.
            IColumnRectangleModel colRec = (IColumnRectangleModel)this.m_model;

            double x = colRec.x / 2;
            double y = colRec.y / 2;

            // EdgeX Positive and EdgeY Negative select the top-left corner,
            // with a 135° diagonal. Both edges must be non-null; otherwise no corner rail is
            // added.
            if (this.m_model.EdgeX != null && this.m_model.EdgeY != null && this.m_model.EdgeX.Direction == EMathDirection.Positive && this.m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                PositionAndDirection sr1 = new PositionAndDirection(new Vector2D(-x, y), 135)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(sr1);
            }
            // Both edges Positive select the top-right corner, at 45°.
            if (this.m_model.EdgeX != null && this.m_model.EdgeY != null && this.m_model.EdgeX.Direction == EMathDirection.Positive && this.m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                PositionAndDirection sr1 = new PositionAndDirection(new Vector2D(x, y), 45)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(sr1);

            }
            // Both edges Negative select the bottom-left corner, at 225°.
            if (this.m_model.EdgeY != null && this.m_model.EdgeX != null && this.m_model.EdgeX.Direction == EMathDirection.Negative && this.m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                PositionAndDirection sr1 = new PositionAndDirection(new Vector2D(-x, -y), 225)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(sr1);
            }
            // EdgeX Negative and EdgeY Positive select the bottom-right corner,
            // at 315°. The four cases are mutually exclusive, so at most one rail is added.
            if (this.m_model.EdgeY != null && this.m_model.EdgeX != null && this.m_model.EdgeX.Direction == EMathDirection.Negative && this.m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                PositionAndDirection sr1 = new PositionAndDirection(new Vector2D(x, -y), 315)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(sr1);
            }
        }



        /// <summary>
        /// Appends secondary rails beyond the corners to the caller's list and sorts it in place.
        /// With colRec.x &gt;= colRec.y they extend horizontally along the top and bottom sides;
        /// otherwise they extend vertically along the left and right sides.
        /// </summary>
        public void AddSecondaryRails(List<IPositionAndDirection> positionAndDirections, int secondaryRailCount, bool isAlternateSecondaryRails)
        {
            IColumnRectangleModel colRec = (IColumnRectangleModel)this.m_model;

            // sr and sr0 come from m_ArrangementModel through an as-cast. If it is not an
            // IEC2MatrixArrangementModel the cast yields null and reading sr throws
            // NullReferenceException. sr0 sets the first offset past the corner and sr the spacing
            // after it.
            double sr = ((IEC2ArrangementModel)(this.m_ArrangementModel as IEC2MatrixArrangementModel)).sr;
            double sr0 = ((IEC2ArrangementModel)(this.m_ArrangementModel as IEC2MatrixArrangementModel)).sr0;

            double x = colRec.x / 2;
            double y = colRec.y / 2;

            if (colRec.x >= colRec.y)
            {
                // The offset is sr0 + i·sr. When isAlternateSecondaryRails is set, only odd i are
                // used, so a count of 3 yields a single rail at sr0 + sr. A count of 0 or less
                // skips the loop.
                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (!isAlternateSecondaryRails || (i % 2 != 0))
                    {
                        Vector2D pos4 = new Vector2D(x + sr0 + i * sr, y);
                        positionAndDirections.Add(new PositionAndDirection(pos4, 90)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 4
                        });
                    }

                }

                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (!isAlternateSecondaryRails || (i % 2 != 0))
                    {
                        // Same offsets mirrored past the left corner on the top side, still
                        // directed at 90°.
                        Vector2D pos4 = new Vector2D(-x - sr0 - i * sr, y);
                        positionAndDirections.Add(new PositionAndDirection(pos4, 90)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 4
                        });
                    }

                }

                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (!isAlternateSecondaryRails || (i % 2 != 0))
                    {
                        // Bottom side counterparts at -y, directed at 270°.
                        Vector2D pos4 = new Vector2D(x + sr0 + i * sr, -y);
                        positionAndDirections.Add(new PositionAndDirection(pos4, 270)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 4
                        });
                    }
                }
                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (!isAlternateSecondaryRails || (i % 2 != 0))
                    {
                        Vector2D pos4 = new Vector2D(-x - sr0 - i * sr, -y);
                        positionAndDirections.Add(new PositionAndDirection(pos4, 270)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 4
                        });
                    }
                }
            }
            else
            {
                // When colRec.y exceeds colRec.x, rails run below and above the left side at -x
                // and are directed at 180°.
                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (!isAlternateSecondaryRails || (i % 2 != 0))
                    {
                        Vector2D pos4 = new Vector2D(-x, -y - sr0 - i * sr);
                        positionAndDirections.Add(new PositionAndDirection(pos4, 180)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 4
                        });
                    }
                }
                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (!isAlternateSecondaryRails || (i % 2 != 0))
                    {
                        Vector2D pos4 = new Vector2D(-x, y + sr0 + i * sr);
                        positionAndDirections.Add(new PositionAndDirection(pos4, 180)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 4
                        });
                    }
                }

                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (!isAlternateSecondaryRails || (i % 2 != 0))
                    {
                        // Right side counterparts at x, directed at 0°.
                        Vector2D pos4 = new Vector2D(x, -y - sr0 - i * sr);
                        positionAndDirections.Add(new PositionAndDirection(pos4, 0)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 4
                        });
                    }
                }
                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (!isAlternateSecondaryRails || (i % 2 != 0))
                    {
                        Vector2D pos4 = new Vector2D(x, y + sr0 + i * sr);
                        positionAndDirections.Add(new PositionAndDirection(pos4, 0)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 4
                        });
                    }
                }
            }
            // Sorts every entry in the list, not just the rails appended here.
            positionAndDirections.Sort();
        }

    }

}
