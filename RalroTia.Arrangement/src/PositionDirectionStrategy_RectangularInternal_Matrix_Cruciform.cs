/*
 * Generates rail positions and directions for a rectangle of colRec.x by colRec.y centred on the
 * origin. The counts per side come from the orthogonal arrangement matrix.
 * CreatePositionAndDirection spaces points evenly along the top, left, bottom and right sides and
 * directs them at 90°, 180°, 270° and 0° respectively. It marks each point as a main rail or, when
 * further rails are allowed, a constructive rail, then hands the list to the base CreateGrapPoint
 * and sorts it. AddSecondaryRails is a separate step: it appends secondary rails beyond the
 * corners along the longer dimension and re-sorts the list it is given.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Depends on base members m_model, matrixArrangementModel, m_c3, m_c4 and CreateGrapPoint.
    /// m_model must implement IColumnRectangleModel, or the casts in both methods throw
    /// InvalidCastException.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularInternal_Matrix_Cruciform : PositionDirectionStrategy_Rectangular_Base_Matrix_Radial
    {
        /// <summary>
        /// Passes 0 for both angle and secondary rail count to the base. The rail counts per side
        /// are read later from entries [0,1] and [1,0] of OrthoMatrix.
        /// </summary>
        public PositionDirectionStrategy_RectangularInternal_Matrix_Cruciform(IArrangementModel model)
    : base(model, 0, 0)
        {
            this.arrangementMatrix = matrixArrangementModel.OrthoMatrix;
        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // An explicit cast, so a model of another type fails here before any point is built.
            IColumnRectangleModel colRec = (IColumnRectangleModel)this.m_model;

            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            double eps = 1e-5;

            double angle = this.m_angle / (this.m_secondaryRailCount + 1);

            // The rectangle is centred on the origin, so its sides lie at ±x and ±y. Points within
            // x1 (or y1) of either end of a side become main rails.
            double x = colRec.x / 2;
            double y = colRec.y / 2;
            double x1 = (colRec.x1) / 2;
            double y1 = (colRec.y1) / 2;
            double deltaX = Math.Abs(colRec.x - colRec.x1);
            double deltaY = Math.Abs(colRec.y - colRec.y1);


            // If x1 equals x within 0.0001, every point on the top and bottom sides is a main rail
            // and the end-zone test below is skipped; the same holds for y.
            bool isDifferent_x = deltaX > 0.0001;
            bool isDifferent_y = deltaY > 0.0001;
            // ns_X points go on each of the top and bottom sides, and ns_Y on each of the left and
            // right sides.
            int ns_X = arrangementMatrix[0, 1];
            int ns_Y = arrangementMatrix[1, 0];

            // Spacing runs from corner to corner: colRec.x = 4 with ns_X = 3 gives dx = 2 and
            // points at -2, 0, 2. A count of 0 or 1 gives spacing 0 instead of dividing by zero.
            double dx = ns_X - 1 > 0 ? colRec.x / (ns_X - 1) : 0.0;
            double dy = ns_Y - 1 > 0 ? colRec.y / (ns_Y - 1) : 0.0;

            // A single rail is centred on its side at 0 rather than placed at the corner.
            double xs = ns_X == 1 ? 0 : -x;
            double ys = ns_Y == 1 ? 0 : -y;






            Vector2D vec = null;
            // Both base fields get the smallest of colRec.x1/2, colRec.y1/2 and 0.75·dm. For
            // example, x1 = 2, y1 = 3 and dm = 1 give min(1, 1.5, 0.75) = 0.75. They are set
            // before CreateGrapPoint is called.
            m_c3 = Math.Min(Math.Min(colRec.x1 / 2, colRec.y1 / 2), 0.75 * colRec.dm);
            m_c4 = m_c3;
            // Top side at y. When ns_X and ns_Y both exceed 1, each corner position is generated
            // twice: once by a horizontal side loop and once by a vertical one, each with its own
            // direction.
            for (int i = 0; i < ns_X; i++)
            {
                vec = new Vector2D(xs + i * dx, y);

                if (isDifferent_x)
                {
                    // A point is a main rail if it lies within x1 of either end. With x = 2 and x1
                    // = 1 the bounds are -1 and 1, so -2 and 2 qualify and 0 does not. eps keeps a
                    // point sitting on a bound inside, and the comparisons with 0 confine each end
                    // test to its own half of the side.
                    if ((vec.X <= 0 + eps && vec.X <= -x + x1 + eps) || (vec.X >= 0 - eps && vec.X >= x - x1 - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 90)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail,
                        });
                    }
                    else
                    {
                        // Interior points survive only as constructive rails and only when further
                        // rails are allowed; otherwise they are dropped. The list can therefore be
                        // shorter than 2·ns_X + 2·ns_Y.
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
            // Left side at -x, classified along y against y1 in the same way.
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


            // Bottom side at -y, using the same x classification as the top side.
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
            // Right side at x, using the same y classification as the left side.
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



            // The base receives the list with all four corner flags and the openings flag set to
            // true.
            this.CreateGrapPoint(list, true, true, true, true, true);

            // Order follows the comparison implemented by the element type. AddSecondaryRails
            // sorts again after it appends.
            list.Sort();
            return list;
        }




        /// <summary>
        /// With colRec.x &gt;= colRec.y, rails continue left and right beyond the corners along the
        /// top and bottom sides. Otherwise they continue above and below the left and right sides.
        /// The caller's list is changed in place.
        /// </summary>
        public void AddSecondaryRails(List<IPositionAndDirection> positionAndDirections, int secondaryRailCount, bool isAlternateSecondaryRails)
        {
            IColumnRectangleModel colRec = (IColumnRectangleModel)this.m_model;

            // If m_ArrangementModel is not an IEC2MatrixArrangementModel, the as-cast yields null
            // and reading sr throws NullReferenceException. sr0 is the gap from the corner to the
            // first rail, and sr is the step between the following ones.
            double sr = ((IEC2ArrangementModel)(this.m_ArrangementModel as IEC2MatrixArrangementModel)).sr;
            double sr0 = ((IEC2ArrangementModel)(this.m_ArrangementModel as IEC2MatrixArrangementModel)).sr0;

            double x = colRec.x / 2;
            double y = colRec.y / 2;

            if (colRec.x >= colRec.y)
            {
                // Each loop considers offsets sr0 + i·sr for i below secondaryRailCount. With
                // isAlternateSecondaryRails only odd i are kept, so a count of 4 yields rails at
                // sr0 + sr and sr0 + 3·sr. A count of 0 or less adds nothing.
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
                        // Mirror of the previous loop beyond the left corner, still on the top
                        // side at 90°.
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
                        // The bottom side counterparts are directed at 270°, like the bottom main
                        // rails.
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
                // When the rectangle is taller than wide, rails extend below and above the left
                // side at -x and are directed at 180°.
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
            // Sorts the whole list, including entries that were present before the call.
            positionAndDirections.Sort();
        }

    }


}
