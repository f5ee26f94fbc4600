/*
 * Builds the sorted list of rail positions around a rectangular column: ray fans in the selected
 * corners, evenly spaced points along the edges, gap points where an edge is split, and points
 * from the model's openings. CreatePositionAndDirection walks the outline counter-clockwise, from
 * the right-top corner along the top, down the left, along the bottom and up the right. Each flag
 * turns on one corner's fan, and an edge gets points when either of its two corners is on. The
 * tangent override finds the first outline edge a line crosses.
 */
using System;
using System.Collections.Generic;
using RalroTia.Contracts;
using SellaVia.Math;
using System.Linq;
using SellaVia.Math.Mathematics;

namespace RalroTia.Arrangement
{
    abstract class PositionDirectionStrategy_Rectangular_Base_Radial_Ver1 : PositionDirectionStrategy_Rectangular_Base
    {
        /// <summary>
        /// Angle in degrees between main rails. Dividing it by secondaryRailCount + 1 gives the
        /// step between neighbouring corner rays.
        /// </summary>
        double m_angle = 0;

        /// <summary>
        /// Corner insets, equal to each other. They are recomputed on every
        /// CreatePositionAndDirection call and stay 0 before the first one.
        /// </summary>
        protected double m_c3 = 0;
        protected double m_c4 = 0;

        protected int m_secondaryRailCount;



        public PositionDirectionStrategy_Rectangular_Base_Radial_Ver1(IArrangementModel model, double angle, int secondaryRailCount) : base(model)
        {
            m_angle = angle;

            m_secondaryRailCount = secondaryRailCount;
        }

        /// <summary>
        /// For example, rightTop alone yields the right-top rays plus the top and right edges. The
        /// list is sorted before it is returned, so the walk order is not the order callers see.
        /// </summary>
        protected List<IPositionAndDirection> CreatePositionAndDirection(bool rightTop, bool leftTop, bool leftBottom, bool rightBottom)
        {
            List<IPositionAndDirection> resultList = new List<IPositionAndDirection>();

            IColumnRectangleModel columnModel = m_model as IColumnRectangleModel;

            // For example, x1 = 200, y1 = 100 and dm = 20 give min(100, 50, 15) = 15.
            m_c3 = Math.Min(Math.Min(columnModel.x1 / 2, columnModel.y1 / 2), 0.75 * columnModel.dm);
            m_c4 = m_c3;

            // This is the edge length left between the two corner insets; with the numbers above,
            // gaugeVertical = 100 − 30 = 70.
            double gaugeVertical = columnModel.y1 - 2 * m_c3;
            double gaugeHorizontal = columnModel.x1 - 2 * m_c4;

            // For example, 70 / 15 ≈ 4.67 rounds up to n1 = 5. An edge with no length left gets a
            // single point.
            int n1 = gaugeVertical > 0 ? MathPlus.RoundUp<int>(gaugeVertical / (0.75 * columnModel.dm)) : 1;
            int n2 = gaugeHorizontal > 0 ? MathPlus.RoundUp<int>(gaugeHorizontal / (0.75 * columnModel.dm)) : 1;

            // With m_angle = 45 and two secondary rails, deltaAngle = 15 and m = round(90 / 15) −
            // 1 = 5. Each corner then gets rays at 15, 30, 45, 60 and 75 degrees, leaving 0 and 90
            // to the edges.
            double deltaAngle = m_angle / (m_secondaryRailCount + 1);
            int m = MathPlus.Round<int>(90 / deltaAngle) - 1;

            double xA = columnModel.x / 2;
            double yA = columnModel.y / 2;

            // A difference above 0.0001 marks that edge as split by a centred gap whose ends lie
            // at ±dX/2 or ±dY/2.
            double dX = Math.Abs(columnModel.x - columnModel.x1);
            double dY = Math.Abs(columnModel.y - columnModel.y1);

            bool dXGood = dX > 0.0001;
            bool dYGood = dY > 0.0001;

            // A split edge needs an even count so that n/2 points go on each side of the gap; for
            // example, n2 = 5 becomes 6, three per half.
            if (dXGood && n2 % 2 == 1)
            {
                n2++;
            }
            if (dYGood && n1 % 2 == 1)
            {
                n1++;
            }

            // This is the step between neighbouring edge points, e.g. 70 / (5 − 1) = 17.5. With a
            // single point there is nothing to divide, so the step is 0.
            double dYidv = n1 - 1 > 0 ? gaugeVertical / (n1 - 1) : 0;
            double dXidv = n2 - 1 > 0 ? gaugeHorizontal / (n2 - 1) : 0;

            Vector2D start = null;
            Vector2D end = null;

            //------------------------------------------------
            //right top

            start = new Vector2D(columnModel.x / 2 - m_c4, columnModel.y / 2 - m_c3);

            // The start point above is set even when rightTop is off, because the top edge below
            // begins from it.
            if (rightTop)
            {
                //ciel secondary
                for (int i = 1; i <= m; i++)
                {
                    double angle = deltaAngle * i;
                    // The radius is stretched by 1/cos of the angle from the nearer edge, so the
                    // offset across that edge stays c4. For example, 30 degrees gives a ≈ 1.155,
                    // and c4·1.155·cos 30 = c4. As both insets are equal, the point lands on the
                    // right edge up to 45 degrees and on the top edge past it.
                    double a = 1 / Math.Cos((angle <= 45.00001 ? angle : 90 - angle) / 180 * Math.PI);
                    end = new Vector2D(m_c4 * a, 0);

                    end.Rotate(angle);
                    end += start;

                    // A ray counts as a main rail when m_angle divides its angle within 0.01. In
                    // the example only 45 is main.
                    resultList.Add(new PositionAndDirection(end, angle) { IsTypeOf = ((angle % m_angle) < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail });

                }
            }

            //top
            if (rightTop | leftTop)
            {
                // Split top edge: the right half steps left from the right-top corner, then two
                // gap points mark the gap ends, then the left half steps right from the left-top
                // corner.
                if (dXGood)
                {
                    for (int i = 0; i < (n2 / 2); i++)
                    {
                        end = new Vector2D(0, m_c3);
                        end += start;


                        end.X = end.X - dXidv * i;

                        // Edge points face outward from their edge: 0 right, 90 top, 180 left, 270
                        // bottom.
                        resultList.Add(new PositionAndDirection(end, 90));
                    }

                    resultList.Add(new PositionAndDirection(new Vector2D(dX / 2, yA), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                    resultList.Add(new PositionAndDirection(new Vector2D(-dX / 2, yA), 90) { IsTypeOf = EPositionAndDirection.GapPoint });

                    start = new Vector2D(-columnModel.x / 2 + m_c4, columnModel.y / 2 - m_c3);

                    for (int i = 0; i < (n2 / 2); i++)
                    {
                        end = new Vector2D(0, m_c3);
                        end += start;


                        end.X = end.X + dXidv * i;

                        resultList.Add(new PositionAndDirection(end, 90));
                    }
                }
                else
                {
                    for (int i = 0; i < n2; i++)
                    {
                        // For a single point, adding −start.X puts it at x = 0, the middle of the
                        // edge.
                        end = new Vector2D(n2 == 1 ? -start.X : 0, m_c3);
                        end += start;

                        end.X = end.X - dXidv * i;

                        resultList.Add(new PositionAndDirection(end, 90));
                    }
                }
            }

            //------------------------------------------------
            //left top

            start = new Vector2D(-columnModel.x / 2 + m_c4, columnModel.y / 2 - m_c3);

            // Left-top rays start a quarter turn on from the right-top ones and report 90 + angle.
            // For example, 45 gives 135, which is a main rail.
            if (leftTop)
            {
                //ciel secondary
                for (int i = 1; i <= m; i++)
                {
                    double angle = deltaAngle * i;
                    double a = 1 / Math.Cos((angle <= 45.00001 ? angle : 90 - angle) / 180 * Math.PI);
                    end = new Vector2D(0, m_c3 * a);

                    end.Rotate(angle);
                    end += start;

                    resultList.Add(new PositionAndDirection(end, 90 + angle) { IsTypeOf = ((((90 + angle) % m_angle) < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail) });
                }
            }

            // The left edge runs down from the left-top corner. When it is split, the lower half
            // climbs from the left-bottom corner.
            if ((leftTop | leftBottom))
            {
                //left
                if (dYGood)
                {
                    for (int i = 0; i < n1 / 2; i++)
                    {
                        end = new Vector2D(-m_c4, 0);
                        end += start;
                        end.Y = end.Y - dYidv * i;

                        resultList.Add(new PositionAndDirection(end, 180));
                    }

                    resultList.Add(new PositionAndDirection(new Vector2D(-xA, dY / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                    resultList.Add(new PositionAndDirection(new Vector2D(-xA, -dY / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });

                    start = new Vector2D(-columnModel.x / 2 + m_c4, -columnModel.y / 2 + m_c3);

                    for (int i = 0; i < n1 / 2; i++)
                    {
                        end = new Vector2D(-m_c4, 0);
                        end += start;
                        end.Y = end.Y + dYidv * i;

                        resultList.Add(new PositionAndDirection(end, 180));
                    }
                }
                else
                {
                    for (int i = 0; i < n1; i++)
                    {
                        end = new Vector2D(-m_c4, n1 == 1 ? -start.Y : 0);
                        end += start;
                        end.Y = end.Y - dYidv * i;

                        resultList.Add(new PositionAndDirection(end, 180));
                    }
                }
            }

            //------------------------------------------------
            //left bottom

            start = new Vector2D(-columnModel.x / 2 + m_c4, -columnModel.y / 2 + m_c3);

            if (leftBottom)
            {
                //ciel secondary
                for (int i = 1; i <= m; i++)
                {
                    double angle = deltaAngle * i;
                    double a = 1 / Math.Cos((angle <= 45.00001 ? angle : 90 - angle) / 180 * Math.PI);
                    end = new Vector2D(-m_c4 * a, 0);

                    end.Rotate(angle);
                    end += start;

                    resultList.Add(new PositionAndDirection(end, 180 + angle) { IsTypeOf = ((((180 + angle) % m_angle) < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail) });
                }
            }

            //bottom
            if (leftBottom | rightBottom)
            {
                // The bottom edge mirrors the top one: it runs from the left-bottom corner towards
                // +x, and when split it finishes from the right-bottom corner towards −x.
                if (dXGood)
                {
                    for (int i = 0; i < n2 / 2; i++)
                    {
                        end = new Vector2D(0, -m_c3);
                        end += start;

                        end.X = end.X + dXidv * i;

                        resultList.Add(new PositionAndDirection(end, 270));
                    }

                    resultList.Add(new PositionAndDirection(new Vector2D(-dX / 2, -yA), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                    resultList.Add(new PositionAndDirection(new Vector2D(dX / 2, -yA), 270) { IsTypeOf = EPositionAndDirection.GapPoint });

                    start = new Vector2D(columnModel.x / 2 - m_c4, -columnModel.y / 2 + m_c3);

                    for (int i = 0; i < n2 / 2; i++)
                    {
                        end = new Vector2D(0, -m_c3);
                        end += start;

                        end.X = end.X - dXidv * i;

                        resultList.Add(new PositionAndDirection(end, 270));
                    }
                }
                else
                {
                    for (int i = 0; i < n2; i++)
                    {
                        end = new Vector2D(n2 == 1 ? -start.X : 0, -m_c3);
                        end += start;

                        end.X = end.X + dXidv * i;

                        resultList.Add(new PositionAndDirection(end, 270));
                    }
                }
            }

            // Resets start to the right-bottom corner, which begins both the last fan and the
            // right edge.
            start = new Vector2D(columnModel.x / 2 - m_c4, -columnModel.y / 2 + m_c3);
            //------------------------------------------------
            //right bottom

            if (rightBottom)
            {
                //ciel secondary
                for (int i = 1; i <= m; i++)
                {
                    double angle = deltaAngle * i;
                    double a = 1 / Math.Cos((angle <= 45.00001 ? angle : 90 - angle) / 180 * Math.PI);
                    // The last ray, 270 + 75 = 345 in the example, stops short of the right edge's
                    // 0.
                    end = new Vector2D(0, -m_c3 * a);

                    end.Rotate(angle);
                    end += start;

                    resultList.Add(new PositionAndDirection(end, 270 + angle) { IsTypeOf = ((((270 + angle) % m_angle) < 0.01) ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail) });
                }
            }

            //right

            if (rightBottom | rightTop)
            {
                // The right edge climbs from the right-bottom corner. When it is split, the upper
                // half descends from the right-top corner, closing the loop.
                if (dYGood)
                {
                    for (int i = 0; i < n1 / 2; i++)
                    {
                        end = new Vector2D(m_c4, 0);
                        end += start;
                        end.Y = end.Y + dYidv * i;

                        resultList.Add(new PositionAndDirection(end, 0));
                    }

                    resultList.Add(new PositionAndDirection(new Vector2D(xA, -dY / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                    resultList.Add(new PositionAndDirection(new Vector2D(xA, dY / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });

                    start = new Vector2D(columnModel.x / 2 - m_c4, columnModel.y / 2 - m_c3);

                    for (int i = 0; i < n1 / 2; i++)
                    {
                        end = new Vector2D(m_c4, 0);
                        end += start;
                        end.Y = end.Y - dYidv * i;

                        resultList.Add(new PositionAndDirection(end, 0));
                    }
                }
                else
                {
                    for (int i = 0; i < n1; i++)
                    {
                        end = new Vector2D(m_c4, n1 == 1 ? -start.Y : 0);
                        end += start;
                        end.Y = end.Y + dYidv * i;

                        resultList.Add(new PositionAndDirection(end, 0));
                    }
                }
            }

            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> tempo = CreatePositionAndDirectionFromOpenings();

                if (tempo.Count() > 0)
                {
                    resultList.AddRange(tempo);
                }
            }

            // Sort uses the elements' default comparison, so the final order is set here.
            resultList.Sort();

            return resultList;
        }

        /// <summary>
        /// Tries the outer rectangle's edges in the order right, top, left, bottom. It returns the
        /// first crossing as a gap point in the line's direction, or null when there is none.
        /// </summary>
        protected override PositionAndDirection CreatePositionAndDirectionFromTangente(ILineSection line)
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;

            double xc = model.x / 2;
            double xy = model.y / 2;

            Vector2D start = new Vector2D(xc, -xy);
            Vector2D end = new Vector2D(xc, xy);

            Vector2D res = VectorGeo.IntersectionLineLine(start, end, line.StartVector, line.EndVector, true, true);

            if (res != null)
            {
                return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            start = new Vector2D(xc, xy);
            end = new Vector2D(-xc, xy);

            res = VectorGeo.IntersectionLineLine(start, end, line.StartVector, line.EndVector, true, true);

            if (res != null)
            {
                return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            start = new Vector2D(-xc, xy);
            end = new Vector2D(-xc, -xy);

            res = VectorGeo.IntersectionLineLine(start, end, line.StartVector, line.EndVector, true, true);

            if (res != null)
            {
                return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }

            start = new Vector2D(-xc, -xy);
            end = new Vector2D(xc, -xy);

            res = VectorGeo.IntersectionLineLine(start, end, line.StartVector, line.EndVector, true, true);

            if (res != null)
            {
                return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
            }
            return null;
        }
    }
}
