/*
 * Generates rail positions and directions around a rectangle centred on the origin. Points are
 * spaced evenly along each side using counts from the orthogonal matrix. Each point is a main rail
 * if it lies near a side's end, and otherwise a constructive rail when further rails are allowed.
 * Four corner helpers then append their elements, after which the base CreateGrapPoint adds to the
 * list and the result is sorted.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Like the cruciform internal strategy, except that angle and secondary rail count come from
    /// the caller and corner elements are added.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularInternal_Matrix_Radial : PositionDirectionStrategy_Rectangular_Base_Matrix_Radial
    {
        /// <summary>
        /// angle and secondaryRailCount go to the base constructor unchanged; the per-side counts
        /// still come from OrthoMatrix.
        /// </summary>
        public PositionDirectionStrategy_RectangularInternal_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        {
            this.arrangementMatrix = matrixArrangementModel.OrthoMatrix;
        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // An explicit cast, so a model that is not an IColumnRectangleModel throws
            // InvalidCastException here.
            IColumnRectangleModel colRec = (IColumnRectangleModel)this.m_model;
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            double eps = 1e-5;

            double angle = this.m_angle / (this.m_secondaryRailCount + 1);

            double x = colRec.x / 2;
            double y = colRec.y / 2;
            double x1 = (colRec.x1) / 2;
            double y1 = (colRec.y1) / 2;
            double deltaX = Math.Abs(colRec.x - colRec.x1);
            double deltaY = Math.Abs(colRec.y - colRec.y1);


            bool isDifferent_x = deltaX > 0.0001;
            bool isDifferent_y = deltaY > 0.0001;
            // Entry [0,1] sets the count on each of the top and bottom sides, and [1,0] the count
            // on each of the left and right sides.
            int ns_X = arrangementMatrix[0, 1];
            int ns_Y = arrangementMatrix[1, 0];

            // For colRec.y = 6 and ns_Y = 4, dy = 2 and the left and right points sit at -3, -1,
            // 1, 3. A count of 1 gives a single centred point.
            double dx = ns_X - 1 > 0 ? colRec.x / (ns_X - 1) : 0.0;
            double dy = ns_Y - 1 > 0 ? colRec.y / (ns_Y - 1) : 0.0;

            double xs = ns_X == 1 ? 0 : -x;
            double ys = ns_Y == 1 ? 0 : -y;






            Vector2D vec = null;
            // Sets the shared base fields before the corner helpers and CreateGrapPoint run. They
            // take the smallest of the two half end-widths and 0.75·dm.
            m_c3 = Math.Min(Math.Min(colRec.x1 / 2, colRec.y1 / 2), 0.75 * colRec.dm);
            m_c4 = m_c3;
            for (int i = 0; i < ns_X; i++)
            {
                vec = new Vector2D(xs + i * dx, y);

                if (isDifferent_x)
                {
                    // A point is a main rail if it lies within x1 of the left or right end, with
                    // eps absorbing rounding on the bound. Anything between the two end zones
                    // falls to the else branch.
                    if ((vec.X <= 0 + eps && vec.X <= -x + x1 + eps) || (vec.X >= 0 - eps && vec.X >= x - x1 - eps))
                    {
                        list.Add(new PositionAndDirection(vec, 90)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail,
                        });
                    }
                    else
                    {
                        // Without further rails allowed, interior points are not added at all.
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



            // The corner helpers run after all four sides are in the list and before
            // CreateGrapPoint, in the order top-right, top-left, bottom-left, bottom-right.
            this.AddConerElements_TopRight(list);
            this.AddConerElements_TopLeft(list);
            this.AddConerElements_BottomLeft(list);
            this.AddConerElements_BottomRight(list);

            this.CreateGrapPoint(list, true, true, true, true, true);

            // The final Sort fixes the returned order regardless of the order in which elements
            // were appended.
            list.Sort();
            return list;
        }
    }
}
