/*
 * Computes rail positions and directions around a rectangular column for a cruciform internal
 * arrangement. CreatePositionAndDirection first derives spacing fields from the column size, sr0
 * and dm. It then either delegates to CreatePositionAndDirection90, or runs the four side builders
 * and the gap-point builder, which all append to one list that is sorted at the end. The side
 * builders read those fields, so the fields must be set before the builders run. When x1 or y1
 * differs from x or y, only rails near the ends of that side are MainRail, and middle rails become
 * ConstructiveRail or are left out.
 */
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    internal class PositionDirectionStrategy_RectangularInternal_Cruciform : PositionDirectionStrategy_Rectangular_Base
    {
        /// <summary>
        /// sr0 and sr are read once in the constructor. The other fields are recomputed on each
        /// CreatePositionAndDirection call, and the nested call in the 90-degree path overwrites
        /// them.
        /// </summary>
        double m_sr0;
        double m_sr;
        double m_s1;
        double m_s2;
        int m_n_mr_x;
        int m_n_mr_y;
        double m_x_sr0;
        double m_y_sr0;
        bool m_secondaryRailonOutSide;

        public PositionDirectionStrategy_RectangularInternal_Cruciform(IArrangementModel model) : base(model)
        {
            // Both values come from a cast to IEC2ArrangementModel, so the model passed in must
            // implement that interface as well.
            m_sr0 = (model as IEC2ArrangementModel).sr0;
            m_sr = (model as IEC2ArrangementModel).sr;
        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            IColumnRectangleModel col = m_model as IColumnRectangleModel;

            //execute general Code
            m_x_sr0 = col.x + 2 * m_sr0;
            // Counts the top and bottom rails, including both ends. With x=400, sr0=50 and dm=20,
            // m_x_sr0 is 500, and 499.9/30 gives 16 after RoundDown; adding 2 makes 18 rails, so
            // m_s1 = 500/17 ≈ 29.4, just under 1.5·dm = 30.
            m_n_mr_x = MathPlus.RoundDown<int>((m_x_sr0 - 0.1) / (1.5 * col.dm)) + 2;
            m_s1 = m_x_sr0 / (m_n_mr_x - 1);
            m_y_sr0 = col.y + 2 * m_sr0;
            // Counts only the inner rails of the x-facing sides, at least one, and divides by n+1
            // gaps because the end positions hold secondary rails. With y=200, sr0=50 and dm=20,
            // 299.9/30 gives 9 rails and m_s2 = 300/10 = 30.
            m_n_mr_y = Math.Max(1, MathPlus.RoundDown<int>((m_y_sr0 - 0.1) / (1.5 * col.dm)));
            m_s2 = m_y_sr0 / (m_n_mr_y + 1);

            //Die Sekundäreisen sind in eine Ebene anzuordnen. sy,max ≤ 0,75 · dm
            if (col.x > col.y && m_s2 < 0.75 * col.dm - 0.001)
            {
                // When x is the longer side and the inner y spacing is tighter than 0.75·dm, the
                // layout is built with the axes swapped. Inside that call x is at most y, so this
                // branch cannot fire again.
                return CreatePositionAndDirection90(col);
            }

            List<IPositionAndDirection> posList = new List<IPositionAndDirection>();

            // This is true when 2√2·sr exceeds 2·dm, that is sr > dm/√2 (about 14.14 for dm=20).
            // Only then are the extra secondary rails placed 0.75·dm beyond each end of the
            // x-facing sides.
            m_secondaryRailonOutSide = Math.Sqrt(8 * Math.Pow(m_sr, 2)) > col.dm * 2 + 0.001;

            //implement CreatePositionAndDirection_Left
            CreatePositionAndDirection_Left(col, posList);

            //implement CreatePositionAndDirection_Top
            CreatePositionAndDirection_Top(col, posList);

            //implement CreatePositionAndDirection_Right
            CreatePositionAndDirection_Right(col, posList);

            //implement CreatePositionAndDirection_Bottom
            CreatePositionAndDirection_Bottom(col, posList);

            //implement grap point
            CreateGrapPoint(posList);

            posList?.Sort();
            return posList;
        }
        /// <summary>
        /// Writes swapped x/y and x1/y1 into the model, builds the list for the swapped column, and
        /// restores the values. It then passes every position and direction through a 90-degree
        /// rotation; WPF Matrix.Rotate takes degrees. The model is changed in place while the
        /// nested call runs.
        /// </summary>
        List<IPositionAndDirection> CreatePositionAndDirection90(IColumnRectangleModel m)
        {
            double x = m.x, y = m.y, x1 = m.x1, y1 = m.y1;
            m.x = y;
            m.y = x;
            m.x1 = y1;
            m.y1 = x1;

            var list = CreatePositionAndDirection();

            m.x = x;
            m.y = y;
            m.x1 = x1;
            m.y1 = y1;

            Matrix matrix = Matrix.Identity;
            matrix.Rotate(90);
            foreach (var item in list)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((Vector2D)item.Direction);
            }

            // The list is sorted again because the rotation has changed the coordinates.
            list.Sort();
            return list;
        }
        /// <summary>
        /// Builds the side at x = +x/2 with direction 0. Secondary rails sit at x/2 + sr at each
        /// end, y/2 + sr0 from the centre, with one more 0.75·dm further out when
        /// m_secondaryRailonOutSide is set. m_n_mr_y main rails go between them.
        /// </summary>
        void CreatePositionAndDirection_Left(IColumnRectangleModel model, List<IPositionAndDirection> list)
        {
            double x = model.x / 2;
            double y = model.y / 2 + m_sr0;
            double s2 = m_s2;
            double a = 0.00001, y1 = model.y1 / 2;
            // The side counts as sawtooth when y1 differs from y; then only rails within y1/2 of
            // either end are MainRail.
            bool isSingleBearingSideplane = Math.Abs(model.y - model.y1) > 0.0001;

            double x_secondary = model.x / 2 + m_sr;
            //the coordinatens of the bearings are in the sourounding plane of column and 75% of dm
            Vector2D pos = new Vector2D(x_secondary, -y - 0.75 * model.dm);
            if (m_secondaryRailonOutSide)
                list.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            pos = new Vector2D(x_secondary, -y);
            list.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            for (int i = 0; i < m_n_mr_y; i++)
            {
                // Since 2·y equals m_y_sr0, step s2 spreads the rails evenly and strictly between
                // -y and +y. With y=150 and s2=30 they run -120, -90, … 120.
                pos = new Vector2D(x, -y + s2 * (i + 1));

                //generating lists by condition for single bearing on sideplane (only for y)
                if (isSingleBearingSideplane)
                {
                    // Tolerance a lets a rail that lies on a band edge count as main. With y=200
                    // and y1=100 the bands are Y ≤ -50 and Y ≥ 50, so -60 is MainRail while -30, 0
                    // and 30 fall in the middle.
                    if (pos.Y <= 0 + a && pos.Y <= -model.y / 2 + y1 + a
                        || pos.Y >= 0 - a && pos.Y >= model.y / 2 - y1 - a)
                    {
                        list.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else
                    {
                        // A middle rail is kept as ConstructiveRail only when further rails are
                        // allowed; otherwise that position gets no rail.
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }


            pos = new Vector2D(x_secondary, y);
            list.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail });
            //the bearing coordinates are in the sourounding plane of column and 75% of dm
            pos = new Vector2D(x_secondary, y + 0.75 * model.dm);
            if (m_secondaryRailonOutSide)
                list.Add(new PositionAndDirection(pos, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail });
        }
        /// <summary>
        /// Places m_n_mr_x rails on y = +y/2 with direction 90, stepping down by m_s1 from x/2 +
        /// sr0. The last rail lands at -(x/2 + sr0), because m_s1·(m_n_mr_x − 1) equals m_x_sr0.
        /// </summary>
        void CreatePositionAndDirection_Top(IColumnRectangleModel model, List<IPositionAndDirection> list)
        {
            double x = model.x / 2;
            double y = model.y / 2;
            double x_sr_0 = x + (m_x_sr0 - model.x) / 2;
            double a = 0.00001, x1 = model.x1 / 2;
            // Uses the same end-band rule as the x-facing sides, with x1/2 along the x axis.
            bool isSingleBearingSideplane = Math.Abs(model.x - model.x1) > 0.0001;

            for (int i = 0; i < m_n_mr_x; i++)
            {
                Vector2D pos = new Vector2D(x_sr_0 - m_s1 * i, y);

                //generating lists by condition for single bearings on sideplane (only for x)
                if (isSingleBearingSideplane)
                {
                    if (pos.X <= 0 + a && pos.X <= -x + x1 + a
                        || pos.X >= 0 - a && pos.X >= x - x1 - a)
                    {
                        list.Add(new PositionAndDirection(pos, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(pos, 90) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(pos, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                }

            }
        }
        /// <summary>
        /// Mirrors CreatePositionAndDirection_Left on x = -x/2 with direction 180, with secondary
        /// rails at -(x/2 + sr).
        /// </summary>
        void CreatePositionAndDirection_Right(IColumnRectangleModel model, List<IPositionAndDirection> list)
        {
            double x = model.x / 2;
            double y = model.y / 2 + m_sr0;
            double s2 = m_s2;
            double a = 0.00001, y1 = model.y1 / 2;
            bool isSingleBearingSideplane = Math.Abs(model.y - model.y1) > 0.0001;

            double x_secondary = -(model.x / 2 + m_sr);
            //the coordinatens of the bearings are in the sourounding plane of column and 75% of dm
            Vector2D pos = new Vector2D(x_secondary, -y - 0.75 * model.dm);
            if (m_secondaryRailonOutSide)
                list.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            pos = new Vector2D(x_secondary, -y);
            list.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail });

            for (int i = 0; i < m_n_mr_y; i++)
            {
                pos = new Vector2D(-x, -y + s2 * (i + 1));

                //generating lists by condition for single bearing on sideplane (only for y)
                if (isSingleBearingSideplane)
                {
                    if (pos.Y <= 0 + a && pos.Y <= -model.y / 2 + y1 + a
                        || pos.Y >= 0 - a && pos.Y >= model.y / 2 - y1 - a)
                    {
                        list.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }

                }
                else
                {
                    list.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }


            pos = new Vector2D(x_secondary, y);
            list.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail });
            //the bearing coordinates are in the sourounding plane of column and 75% of dm
            pos = new Vector2D(x_secondary, y + 0.75 * model.dm);
            if (m_secondaryRailonOutSide)
                list.Add(new PositionAndDirection(pos, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail });
        }
        /// <summary>
        /// Mirrors CreatePositionAndDirection_Top on y = -y/2 with direction 270, using the same
        /// steps and bands.
        /// </summary>
        void CreatePositionAndDirection_Bottom(IColumnRectangleModel model, List<IPositionAndDirection> list)
        {
            double x = model.x / 2;
            double y = model.y / 2;
            double x_sr_0 = x + (m_x_sr0 - model.x) / 2;
            double a = 0.00001, x1 = model.x1 / 2;
            bool isSingleBearingSideplane = Math.Abs(model.x - model.x1) > 0.0001;
            for(int i = 0; i < m_n_mr_x; i++)
            {
                Vector2D pos = new Vector2D(x_sr_0 - m_s1 * i, -y);

                //generating lists by condition for single bearings on sideplane (only for x)
                if (isSingleBearingSideplane)
                {
                    if (pos.X <= 0 + a && pos.X <= -x + x1 + a
                        || pos.X >= 0 - a && pos.X >= x - x1 - a)
                    {
                        list.Add(new PositionAndDirection(pos, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            list.Add(new PositionAndDirection(pos, 270) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(pos, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                }

            }
        }
        /// <summary>
        /// Adds gap points on each axis where x1 or y1 differs from x or y, then adds any points
        /// that the base derives from openings.
        /// </summary>
        void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            IColumnRectangleModel col = m_model as IColumnRectangleModel;
            double x = col.x / 2, y = col.y / 2;
            double pos_x = System.Math.Abs(col.x - col.x1), pos_y = System.Math.Abs(col.y - col.y1);
            bool isSawTooth_x = pos_x > 0.0001, isSawTooth_y = pos_y > 0.0001;

            if (isSawTooth_x)
            {
                // With x=400 and x1=300 the gap points sit at ±50. When x1 is smaller than x,
                // these are exactly the band edges used by the Top and Bottom rails.
                list.Add(new PositionAndDirection(new Vector2D(-pos_x / 2, y), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(pos_x / 2, y), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-pos_x / 2, -y), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(pos_x / 2, -y), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            if (isSawTooth_y)
            {
                // Likewise places gap points at ±|y − y1|/2 on x = -x/2 with direction 180 and on
                // x = +x/2 with direction 0.
                list.Add(new PositionAndDirection(new Vector2D(-x, -pos_y / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-x, pos_y / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });

                list.Add(new PositionAndDirection(new Vector2D(x, -pos_y / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(x, pos_y / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            //add grap points by openings
            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> grapPoints = CreatePositionAndDirectionFromOpenings();
                if (grapPoints.Count() > 0)
                {
                    list.AddRange(grapPoints);
                }
            }
        }
    }
}
