/*
 * Computes rail positions and directions for a corner column whose corner is a circular arc. Rails
 * are laid radially around the arc and then straight along both sides. CreatePositionAndDirection
 * chooses a quadrant from the directions of EdgeX and EdgeY. Only the top-left layout is computed
 * directly; the other three quadrants call it and then mirror each entry through a WPF Matrix.
 * Each entry is tagged MainRail, SecondaryRail, GapPoint or ConstructiveRail, and the list is
 * sorted before it is returned. The top-right and bottom-left paths negate the shared model's edge
 * angles only for the duration of that call.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Strategy Konum ve yön bilgisini bulur.
    /// Bu strateji, bükülen pas durumlarını modeller.
    /// </summary>
    internal class PositionDirectionStrategy_OvalCorner_Radial : PositionDirectionStrategy_Oval_Base
    {
        #region Ctor
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="model"></param>
        /// <param name="angle"></param>
        public PositionDirectionStrategy_OvalCorner_Radial(IArrangementModel model, double angle,int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        { }

        #endregion Ctor
        #region Methods


        /// <summary>
        /// Returns null when there is no model, when the model is not a corner, or when no
        /// direction pair matches (for example, a null edge). Otherwise it returns the list built
        /// for the matching quadrant: X Positive with Y Negative is top-left, and X Negative with Y
        /// Positive is bottom-right.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.EdgeType != EColumnLocation.Corner) return null;


            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerTopLeft();
            }

            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerTopRight();
            }

            if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerBottomLeft();
            }

            if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerBottomRight();
            }

            return null;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            // Every later step reads x, y, x1, y1, dm and sr0_Factor through this cast.
            var model = m_model as IColumnRectangleModel;

            List<IPositionAndDirection> retVal = new List<IPositionAndDirection>();
            // Tolerance used in every comparison below, so values that sit exactly on a limit
            // count consistently.
            double offset = 0.00001;


            //[x]
            double r_01 = Math.Min(model.x, model.y) / 2;
            // Scales the arc radius plus sr0_Factor·dm by sin(2·angle) and subtracts the radius.
            // With angle 30, r_01 20 and sr0_Factor·dm 10, this is 30·sin60 − 20 ≈ 5.98. The
            // result feeds the guard below, which returns an empty list, not null.
            double column_X_LeftOverHangCircle_01 = (r_01 + model.sr0_Factor * model.dm) * Math.Sin(m_angle * 2 / 180 * Math.PI) - r_01;

            // verilen açı için dış hatta/köşede pas aralığının 75% ini yakalayamıyorsa buraya girmelidir.
            if (model.y + model.EdgeX.r + column_X_LeftOverHangCircle_01 < 0.75 * model.dm - offset ||
                model.x + model.EdgeY.r + column_X_LeftOverHangCircle_01 < 0.75 * model.dm - offset)
                return retVal;


            // 1. bükülen pasada açı
            double angleBending = m_angle / (m_secondaryRailCount + 1);


            // halfX and halfY place gap points and side bands relative to the column's centre,
            // which is the origin.
            double halfX = model.x / 2;
            double halfY = model.y / 2;
            double halfX_Diff = Math.Abs(model.x - model.x1);
            double halfY_Diff = Math.Abs(model.y - model.y1);

            // A column counts as centre type along an axis when its full size differs from the
            // x1/y1 size by more than 0.0001. This adds gap points and limits side rails to the
            // outer bands.
            bool isCenterType_y = halfX_Diff > 0.0001;
            bool isCenterType_x = halfY_Diff > 0.0001;

            // -(y-x)/2 equals (x-y)/2, so the centre shifts along +X when x > y and along −Y when
            // y > x. With x 60 and y 40, the centre is (10, 0), giving x 40 and y 20.
            Vector2D circleCenter = new Vector2D(Math.Max(0, (model.x - model.y) / 2), Math.Min(0, -(model.y - model.x) / 2));
            double x = halfX + circleCenter.X;
            double y = halfY - circleCenter.Y;


            double halfLimit = 0.75 * model.dm;
            // These flags are true when the side reach plus the edge radius passes 0.75·dm. When a
            // flag is false, the radial loop skips its end interval and a single extra side rail
            // is tried instead.
            bool isSingleFistFullRail_1 = x + model.EdgeY.r + offset > halfLimit;
            bool isSingleFistFullRail_x = y + model.EdgeX.r + offset > halfLimit;



            // 1. kenar pasasına diğerlerine göre 45 derece döndürülmüş pasa yerleştirilir.
            Vector2D railDir = new Vector2D(r_01, 0);
            railDir.Rotate(135);
            // Unlike the loop points, this one subtracts circleCenter. It is a GapPoint, so it
            // does not count toward the two-rail minimum at the end.
            var firstBendingRail = new PositionAndDirection(railDir - circleCenter, 135) { IsTypeOf = EPositionAndDirection.GapPoint };
            retVal.Add(firstBendingRail);



            // Convert.ToInt32 rounds to the nearest integer. With angle 30 and two secondary
            // rails, angleBending is 10 and the count is 9, so i runs from 0 to 9 and gives
            // openings of 0 to 90° in 10° steps.
            int sectionCount_Loop = Convert.ToInt32(90 / angleBending);

            int loopStartIndice = 0;
            int loopEndIndice = sectionCount_Loop;
            #region Loop
            // When a flag is false, one full angle interval (secondaryRailCount + 1 steps) is
            // trimmed from that end. In the example above, the loop runs from 3 to 6 when both
            // flags are false.
            if (!isSingleFistFullRail_1 || !isSingleFistFullRail_x)
            {
                int startIndex = m_secondaryRailCount + 1;

                if (!isSingleFistFullRail_1)
                    loopStartIndice = startIndex;

                if (!isSingleFistFullRail_x)
                    loopEndIndice = sectionCount_Loop - (startIndex);
            }

            for (int i = loopStartIndice; i <= loopEndIndice; i++)
            {
                double openAngle = angleBending * i;

                // Starts straight below the centre at radius r_01 and rotates by openAngle. The
                // direction 270 + openAngle keeps each rail pointing outward from the arc.
                Vector2D position = new Vector2D(0, -r_01);
                position.Rotate(openAngle);
                position += circleCenter;

                // Multiples of m_angle become MainRail, and the steps between them become
                // SecondaryRail. In the example, 30 and 60 are main, while 40 and 50 are
                // secondary.
                retVal.Add(new PositionAndDirection(position, 270 + openAngle)
                {
                    IsTypeOf = (openAngle % m_angle) < 0.01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail
                });
            }
            #endregion Loop
            #region f_3
            // Marks where the wider x side meets the narrower x1 part, symmetric about x = 0 on
            // the bottom edge.
            if (isCenterType_y)
            {
                retVal.Add(new PositionAndDirection(new Vector2D(-halfX_Diff / 2, -halfY), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                retVal.Add(new PositionAndDirection(new Vector2D(halfX_Diff / 2, -halfY), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            #endregion f_3
            #region f_Dir
            // Same as above for the y side, on the right edge at x = halfX.
            if (isCenterType_x)
            {
                retVal.Add(new PositionAndDirection(new Vector2D(halfX, -halfY_Diff / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                retVal.Add(new PositionAndDirection(new Vector2D(halfX, halfY_Diff / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            #endregion f_Dir






            // Dikey Çizgi Pasaların Oluşturulması
            double circleColumnWidth = model.x1 / 2;
            double circleColumnHeight = model.y1 / 2;






            #region Dikey Kolon in Pasaları

            // 75 cm ye göre pas aralığı uygun mu?
            
            double factor_Width = 1.5;
            // Side rails are added only when the reach beyond the first 0.75·dm still exceeds
            // another 0.75·dm.
            if (x + model.EdgeY.r - halfLimit + offset > halfLimit)
            {
                // With dm 20, halfLimit is 15. A reach of 70 gives a span of 55, so count is
                // floor(55/30) + 1 = 2 and ratio is 27.5. Rails then sit 27.5 and 55 to the left
                // of the arc's lowest point.
                int count = MathPlus.RoundDown<int>((x + model.EdgeY.r - halfLimit - offset) / (factor_Width * model.dm)) + 1;

                double ratio = (x + model.EdgeY.r - halfLimit) / count;
                for (int i = 1; i <= count; i++)
                {
                    Vector2D position = new Vector2D(0, -r_01);
                    position += circleCenter;
                    position.X -= i * ratio;



                    if (isCenterType_y)
                    {
                        // For centre-type columns, only points in the outer x1/2 bands at each end
                        // are main rails. Points in between are constructive, and only if further
                        // rails are allowed.
                        if ((position.X <= (0 + offset) && position.X <= ((-halfX + circleColumnWidth) + offset)) || (position.X >= (0 - offset) && position.X >= (halfX - circleColumnWidth - offset)))
                        {
                            retVal.Add(new PositionAndDirection(position, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                        }
                        else
                        {
                            if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                                retVal.Add(new PositionAndDirection(position, 270) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }


                    }
                    else
                    {
                        retVal.Add(new PositionAndDirection(position, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                }
            }
            else
            {
                // Here x + EdgeY.r is at most halfLimit, so the shift below moves the point toward
                // +X rather than −X.
                if (!isSingleFistFullRail_1)
                {
                    // This is the first full rail by direction angle, the one nearest the X edge.
                    // Its reach of sr0_Factor·dm sets how far an extra edge rail may go. If no
                    // MainRail exists, the next line fails.
                    var lastSmartRegionRail = retVal.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).OrderBy(n => ((Vector2D)n.Direction).Angle).FirstOrDefault();

                    // The tip of that rail after sr0_Factor·dm along its direction. The extra rail
                    // is added only if this tip reaches the candidate's X.
                    Vector2D lastSmartRegion = lastSmartRegionRail.Position + (Vector2D)lastSmartRegionRail.Direction * model.sr0_Factor * model.dm;

                    Vector2D position = new Vector2D(0, -r_01);
                    position += circleCenter;
                    position.X -= x + model.EdgeY.r - halfLimit;

                    if (lastSmartRegion.X >= position.X)
                    {
                        // SubCategory 1 marks this single edge-fill rail, as opposed to the loop's
                        // secondary rails.
                        retVal.Add(new PositionAndDirection(position, 270) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });
                    }
                }
            }








            // 75 cm ye göre pas aralığı uygun mu?
            if (y + model.EdgeX.r - halfLimit + offset > halfLimit)
            {
                // Mirrors the vertical case along +Y, starting from the arc's rightmost point with
                // direction 0. For example, with span 55 and dm 20, two rails sit at +27.5 and
                // +55.
                int count = MathPlus.RoundDown<int>((y + model.EdgeX.r - halfLimit - offset) / (factor_Width * model.dm)) + 1;

                double ratio = (y + model.EdgeX.r - halfLimit) / count;
                for (int i = 1; i <= count; i++)
                {
                    Vector2D position = new Vector2D(r_01, 0);
                    position += circleCenter;
                    position.Y += i * ratio;



                    if (isCenterType_x)
                    {
                        // Same outer-band rule as above, using y1/2 against halfY.
                        if ((position.Y <= (0 + offset) && position.Y <= ((-halfY + circleColumnHeight) + offset)) || (position.Y >= (0 - offset) && position.Y >= (halfY - circleColumnHeight - offset)))
                        {
                            retVal.Add(new PositionAndDirection(position, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                        }
                        else
                        {
                            if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                                retVal.Add(new PositionAndDirection(position, 0) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        retVal.Add(new PositionAndDirection(position, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                }
            }
            else
            {
                if (!isSingleFistFullRail_x)
                {
                    // Uses the MainRail with the largest direction angle, the one nearest the Y
                    // side. If there is none, the next line fails.
                    var lastSmartRegionRail = retVal.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail).OrderBy(n => ((Vector2D)n.Direction).Angle).LastOrDefault();

                    Vector2D lastSmartRegion = lastSmartRegionRail.Position + (Vector2D)lastSmartRegionRail.Direction * model.sr0_Factor * model.dm;

                    var position = new Vector2D(r_01, 0);
                    position += circleCenter;
                    position.Y += y + model.EdgeX.r - halfLimit;

                    // The extra rail is kept only if the reach tip does not extend beyond the
                    // candidate along Y.
                    if (lastSmartRegion.Y <= position.Y)
                    {
                        retVal.Add(new PositionAndDirection(position, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });
                    }
                }
            }
            #endregion Dikey Kolon in Pasaları



            // Opening Location
            if (m_model.Openings.Count > 0)
            {
                // Adds the rails the base builds for the model's openings; they go through the
                // same sort and count check.
                var insideOpenings = CreatePositionAndDirectionFromOpenings();

                if (insideOpenings.Count() > 0)
                {
                    retVal.AddRange(insideOpenings);
                }
            }

            // Sorting uses the entries' default comparer, so the mirrored quadrants re-sort after
            // flipping.
            retVal.Sort();

            // A layout with fewer than two main or secondary rails is discarded as an empty list,
            // not null.
            if (retVal.Count(n => n.IsTypeOf == EPositionAndDirection.MainRail || n.IsTypeOf == EPositionAndDirection.SecondaryRail) < 2)
            {
                retVal.Clear();
            }
            
            return retVal;
        }

        /// <summary>
        /// Flips x by building the top-left layout with negated edge angles, then mirroring. The
        /// angles are restored right after the call, so the shared model leaves in its original
        /// state.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // Dört (4) çeyrekten biri

            // Sınır yönlerinin değişmesi halinde, çeyrek senaryoları,
            // birbirinden akis ve mirror operasyonlarıyla çıkartılabilmektedir.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            var retVal = CreatePositionAndDirection_CornerTopLeft();

            m_model.EdgeX.Angle *= -1; // geri al
            m_model.EdgeY.Angle *= -1; // geri al






            // Mirror Operasyonunda ticari bir matrisin örnek alınmasından dolayı,
            // System.Windows.Media namespace kütüphanesinde yer alan Matrix yapısı
            // kullanılmaktadır.
            Matrix matrix = new Matrix(-1, 0, 0, 1, 0, 0);
            // (-1, 0, 0, 1, 0, 0) reflects across the Y axis. Each entry's position and direction
            // vector are passed through TransformVector2D.
            if (retVal == null) return null;

            foreach (var pos in retVal)
            {
                matrix.TransformVector2D(pos.Position);
                matrix.TransformVector2D((Vector2D)pos.Direction);
            }





            retVal.Sort();
            return retVal;
        }

        /// <summary>
        /// Same approach as top-right, but mirrored across the X axis.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            var retVal = CreatePositionAndDirection_CornerTopLeft();

            m_model.EdgeX.Angle *= -1; // geri al
            m_model.EdgeY.Angle *= -1; // geri al


            // (1, 0, 0, -1, 0, 0) negates y only.
            Matrix matrix = new Matrix(1, 0, 0, -1, 0, 0);
            if (retVal == null) return null;

            foreach (var pos in retVal)
            {
                matrix.TransformVector2D(pos.Position);
                matrix.TransformVector2D((Vector2D)pos.Direction);
            }

            retVal.Sort();
            return retVal;
        }

        /// <summary>
        /// Two mirrors cancel, so the edge angles are not negated here.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            var retVal = CreatePositionAndDirection_CornerTopLeft();


            // (-1, 0, 0, -1, 0, 0) negates both axes, which is a 180° turn about the origin.
            Matrix matrix = new Matrix(-1, 0, 0, -1, 0, 0);
            if (retVal == null) return null;

            foreach (var pos in retVal)
            {
                matrix.TransformVector2D(pos.Position);
                matrix.TransformVector2D((Vector2D)pos.Direction);
            }

            retVal.Sort();
            return retVal;
        }
        #endregion Methods
    }
}
