/*
 * Generates shear-rail positions and directions around a circular column at a re-entrant corner.
 * The public entry point picks one of four corners from the signs of the two edge directions.
 * Every corner runs the top-left computation, and all but top-left then mirror or half-turn the
 * result with a WPF matrix. The top-left computation sets m_sr0 and lays a sweep of points on the
 * column circle over roughly 270° starting at 180°. It then hands the list to one of two helpers
 * that add straight rows of points toward the edges, adds a gap point at 135° and sorts the list.
 */
using System.Collections.Generic;
using System.Linq;

using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// 環向配置剪力筋之方向
    /// </summary>
    internal class PositionDirectionStrategy_CircularReentrantCorner_Radial : PositionDirectionStrategy_Circular_Base
    {
        /// <summary>
        /// Derived from sr0_Factor × dm, rounded with factor 10. It is written at the start of each
        /// top-left run and read by both rail helpers, so those helpers depend on it being set
        /// first.
        /// </summary>
        double m_sr0;
        /// <summary>
        /// The model, angle and secondary-rail count go to the base class, which supplies m_model,
        /// m_angle and m_secondaryRailCount read below.
        /// </summary>
        public PositionDirectionStrategy_CircularReentrantCorner_Radial(IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        { }
        /// <summary>
        /// Returns null unless the model is a re-entrant corner whose two edges exist and whose
        /// direction pair matches a branch: X positive with Y negative is top-left, both positive
        /// top-right, both negative bottom-left, and X negative with Y positive bottom-right.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model != null && m_model.EdgeType == EColumnLocation.ReentrantCorner)
            {
                //左上
                if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Negative)
                {
                    return CreatePositionAndDirection_CornerTopLeft();
                }
                //右上
                else if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive && m_model.EdgeY.Direction == EMathDirection.Positive)
                {
                    return CreatePositionAndDirection_CornerTopRight();
                }
                //左下
                else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Negative)
                {
                    return CreatePositionAndDirection_CornerBottomLeft();
                }
                //右下
                else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative && m_model.EdgeY.Direction == EMathDirection.Positive)
                {
                    return CreatePositionAndDirection_CornerBottomRight();
                }
            }
            return null;
        }
        /// <summary>
        /// 左上
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            // Only circular models are handled; anything else yields null, which each mirrored
            // corner passes on unchanged.
            var model = m_model as IColumnCircleModel;
            if (model == null)
                return null;
            var zeroX = model.Radius;
            var zeroY = model.Radius;
            //
            m_sr0 = MathPlus.RoundDownCommonFactor<double>(m_model.sr0_Factor * m_model.dm, 10);
            List<IPositionAndDirection> list = null;
            var tolerance = 0.00001;//容許誤差
            // An edge more than a radius on the negative side (r < -Radius) gives null. With both
            // edges at least 0.75·dm away Case1 is used; otherwise Case2, which trims sweep points
            // next to the closer edge.
            if (m_model.EdgeX.r + model.Radius + tolerance < 0 || m_model.EdgeY.r + model.Radius + tolerance < 0)
            {
                return null;
            }
            else if (m_model.EdgeX.r >= 0.75 * model.dm - tolerance && m_model.EdgeY.r >= 0.75 * model.dm - tolerance)
            {
                list = CreatePositionAndDirection_Case1();
            }
            else
            {
                list = CreatePositionAndDirection_Case2();
            }
            //
            IPositionAndDirection center = new PositionAndDirection(new Vector2D(-zeroX / System.Math.Sqrt(2), zeroY / System.Math.Sqrt(2)), 135) { IsTypeOf = EPositionAndDirection.GapPoint };
            list.Add(center);
            list?.Sort();
            return list ?? new List<IPositionAndDirection>();
        }
        /// <summary>
        /// 右上
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // Edge angles are negated while the top-left layout runs and restored straight after,
            // ahead of the null check, so the model gets its own values back even when no list
            // comes out.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            var list = CreatePositionAndDirection_CornerTopLeft();

            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            // Matrix(-1,0,0,1,0,0) negates X, mirroring the top-left layout across the Y axis;
            // positions and direction vectors go through the same matrix.
            var matrix = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);

            if (list == null)
                return null;

            foreach (var item in list)
            {
                SellaVia.Math.Extensions.TransformVector2D(matrix, item.Position);
                SellaVia.Math.Extensions.TransformVector2D(matrix, (Vector2D)item.Direction);
            }
            list.Sort();
            return list;

        }
        /// <summary>
        /// 左下
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            // Same negate-run-restore sequence as the top-right corner, so the model's edge angles
            // are unchanged afterwards.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            var list = CreatePositionAndDirection_CornerTopLeft();

            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            // Matrix(1,0,0,-1,0,0) negates Y, mirroring across the X axis.
            var matrix = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);

            if (list == null)
                return null;

            foreach (var item in list)
            {
                SellaVia.Math.Extensions.TransformVector2D(matrix, item.Position);
                SellaVia.Math.Extensions.TransformVector2D(matrix, (Vector2D)item.Direction);
            }
            list.Sort();
            return list;
        }
        /// <summary>
        /// 右下
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            // No angle negation here: the matrix below negates both coordinates, a half-turn about
            // the origin rather than a single mirror.
            var list = CreatePositionAndDirection_CornerTopLeft();
            var matrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);

            if (list == null)
                return null;

            foreach (var item in list)
            {
                SellaVia.Math.Extensions.TransformVector2D(matrix, item.Position);
                SellaVia.Math.Extensions.TransformVector2D(matrix, (Vector2D)item.Direction);
            }
            list.Sort();
            return list;
        }
        #region Case1:列外緣中心同時滿足第二排及第三排
        /// <summary>
        ///Case1:列外緣中心同時滿足第二排及第三排
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Case1()
        {
            var model = m_model as IColumnCircleModel;//再一次認證是否為IColumnCircleModel,避免state被時間方向改變
            var list = new List<IPositionAndDirection>();
            var tolerance = 0.00001;//容許誤差
            // Empty when both edges, measured from the column centre as Radius + r, are closer
            // than 0.75·dm.
            if (model.Radius + model.EdgeX.r < 0.75 * model.dm - tolerance && model.Radius + model.EdgeY.r < 0.75 * model.dm - tolerance)
            {
                return list;
            }
            else
            {
                double zeroX = model.Radius;
                // angle is the step between neighbouring sweep points, m_angle split into
                // secondaryRailCount + 1 parts; maxCount is the number of steps across about 270°,
                // with Convert.ToInt32 rounding to nearest. E.g. m_angle 45 and one secondary rail
                // give a 22.5° step and 12 steps.
                double angle = m_angle / (m_secondaryRailCount + 1);
                int maxCount = System.Convert.ToInt32(270 / angle);
                for (int i = 0; i <= maxCount; i++)
                {
                    // Angles start at 180° and wrap past 360, so i = 0..12 gives 180, 202.5, …,
                    // 337.5, 0, …, 90. A point is a main rail when its angle lies within 0.01
                    // above a multiple of m_angle: here 180, 225, 270, 315, 0, 45 and 90, with the
                    // six between them secondary.
                    double newAngle = (angle * i + 180) % (360);
                    Vector2D point = new Vector2D(zeroX, 0);
                    point.Rotate(newAngle);
                    list.Add(new PositionAndDirection(point, newAngle) { IsTypeOf = newAngle % m_angle < 0.01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail });
                }
            }
            // The smaller edge distance picks the helper; Case2 pairs the helpers the opposite way
            // for the same comparison.
            if (model.EdgeX.r <= model.EdgeY.r)
            {
                CreatePositionAndDirection_MainRailY_SecondaryRailX(model, list);
            }
            else
            {
                CreatePositionAndDirection_MainRailX_SecondaryRailY(model, list);
            }
            return list;
        }
        #endregion
        /// <summary>
        /// Same sweep as Case1, but when one edge is closer than 0.75·dm from the centre it drops
        /// the sweep points at the end of the arc next to that edge.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Case2()
        {
            var model = m_model as IColumnCircleModel;//再一次認證是否為IColumnCircleModel,避免state被時間方向改變
            var list = new List<IPositionAndDirection>();
            var tolerance = 0.00001;//容許誤差
            if (model.Radius + model.EdgeX.r < 0.75 * model.dm - tolerance && model.Radius + model.EdgeY.r < 0.75 * model.dm - tolerance)
            {
                return list;
            }
            else
            {
                var zeroX = model.Radius;
                var angle = m_angle / (m_secondaryRailCount + 1);
                var maxCount = System.Convert.ToInt32((270 / angle));
                if (model.EdgeX.r <= model.EdgeY.r)
                {
                    var start = 0;
                    // With EdgeX.r + Radius below 0.75·dm the loop starts at 1, skipping the 180°
                    // point, and the i = 1 point is skipped too unless it is a main rail. With a
                    // 22.5° step and m_angle 45 that drops 180° and 202.5° and begins at 225°.
                    if (model.EdgeX.r + zeroX < 0.75 * model.dm)
                    {
                        start = 1;
                    }

                    for (int i = start; i <= maxCount; i++)
                    {
                        var newAngle = (angle * i + 180) % (360);
                        Vector2D point = new Vector2D(zeroX, 0);
                        point.Rotate(newAngle);
                        if (!((start == 1 && i == 1) && newAngle % m_angle >= 0.01))
                        {
                            list.Add(new PositionAndDirection(point, newAngle) { IsTypeOf = newAngle % m_angle < 0.01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail });
                        }
                    }
                    // This helper needs a main rail near the top of the circle, which this end of
                    // the sweep keeps.
                    CreatePositionAndDirection_MainRailX_SecondaryRailY(model, list);

                }
                else
                {
                    // Mirror of the branch above at the other end: with EdgeY.r + Radius below
                    // 0.75·dm the last point (about 90°) is cut, plus the one before it when it is
                    // secondary, e.g. 67.5° with a 22.5° step and m_angle 45.
                    var excludeIndex = maxCount;
                    if (model.EdgeY.r + zeroX < 0.75 * model.dm)
                    {
                        excludeIndex -= 1;
                    }

                    for (int i = 0; i <= excludeIndex; i++)
                    {
                        var newAngle = (angle * i + 180) % (360);
                        Vector2D point = new Vector2D(zeroX, 0);
                        point.Rotate(newAngle);
                        // excludeIndex equals maxCount - 1 only when the cut above happened.
                        if (!((excludeIndex == maxCount - 1 && i == maxCount - 1) && newAngle % m_angle >= 0.01))
                        {
                            list.Add(new PositionAndDirection(point, newAngle) { IsTypeOf = newAngle % m_angle < 0.01 ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail });
                        }
                    }
                    CreatePositionAndDirection_MainRailY_SecondaryRailX(model, list);
                }

                return list;
            }

        }

        /// <summary>
        /// Adds a gap point above the left main rail, then a row leftward from the top main rail, a
        /// third row continuing that way, and a row upward from the left main rail. The local point
        /// carries the last placed position from the first row into the third.
        /// </summary>
        private void CreatePositionAndDirection_MainRailY_SecondaryRailX(IColumnCircleModel m, List<IPositionAndDirection> list)
        {
            // Expects a main rail within 1 unit of x = -Radius; with none, FirstOrDefault gives
            // null and the next line throws. The gap point sits 10 units above the highest such
            // rail.
            var bottomSecondaryRailPosition = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.X < -m.Radius + 1)
                                              .OrderByDescending((n) => n.Position.Y).FirstOrDefault();
            list.Add(new PositionAndDirection(new Vector2D(bottomSecondaryRailPosition.Position.X, bottomSecondaryRailPosition.Position.Y + 10), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
            //
            bottomSecondaryRailPosition = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.Y > m.Radius - 1)
                                        .OrderBy((n) => n.Position.X).FirstOrDefault();
            if (bottomSecondaryRailPosition == null)
            {
                bottomSecondaryRailPosition = new PositionAndDirection(new Vector2D(0, m.Radius), 90) { IsTypeOf = EPositionAndDirection.MainRail };
            }
            // minY1 is the leftward length from that rail to the nearer of two limits: m_sr0 past
            // the column face, or 0.75·dm short of the Y edge. E.g. rail at x = 0, Radius 300,
            // m_sr0 400, EdgeY.r 1000, dm 200: max(-700, -1150) = -700, so minY1 = 700.
            var minY1 = bottomSecondaryRailPosition.Position.X - System.Math.Max(-m.Radius - m_sr0, -m.Radius - m.EdgeY.r + 0.75 * m.dm);
            var halfWidthX = 0;
            var halfWidthY = 0;
            var isHalfX = halfWidthX > 0.0001;
            var isHalfY = halfWidthY > 0.0001;
            Vector2D point = null;
            #region
            // Lengths over 0.75·dm are split into equal segments of at most 1.5·dm, the last point
            // landing on the limit: 700 / 300 rounded up gives 3 segments of about 233.3, at x =
            // -233.3, -466.7 and -700. These points get no explicit rail type.
            if (minY1 > 0.75 * m.dm)
            {
                var segmentNum = MathPlus.RoundUp<int>(minY1 / (1.5 * m.dm));
                var yOfSeg = minY1 / segmentNum;
                for (int i = 1; i <= segmentNum; i++)
                {
                    point = new Vector2D(bottomSecondaryRailPosition.Position);
                    point.X -= yOfSeg * i;
                    if (!isHalfY || point.X > halfWidthY / 2 || point.X < -halfWidthY / 2)
                    {
                        list.Add(new PositionAndDirection(point, 90));
                    }
                }
            }
            #endregion
            #region 往下配置第三排剪力筋
            // Third row: what remains of EdgeY.r after 0.75·dm and m_sr0, filled with whole steps
            // of 0.75·dm rounded with factor 10. In the example 1000 - 150 - 400 = 450 gives 3
            // steps of 150, ending at x = -1150, the 0.75·dm limit from the Y edge.
            minY1 = m.EdgeY.r - (0.75 * m.dm) - m_sr0;
            if (minY1 >= 0.75 * m.dm - 0.0001)
            {
                var segmentNum = MathPlus.RoundDown<int>(minY1 / (0.75 * m.dm));
                var yOfSeg = MathPlus.RoundDownCommonFactor<double>(0.75 * m.dm, 10);
                for (int i = 1; i <= segmentNum; i++)
                {
                    // Each third-row rail continues from the last point placed, so it follows on
                    // from the rails set just above it, or from the top primary when none was set.
                    point = new Vector2D(point ?? bottomSecondaryRailPosition.Position);
                    point.X -= yOfSeg;
                    if (!isHalfY || point.X > halfWidthY / 2 || point.X < -halfWidthY / 2)
                    {
                        list.Add(new PositionAndDirection(point, 90) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });
                    }
                }
            }
            #endregion
            #region 往右配置第一排剪力筋
            // Upward row: start at the highest main rail at x ≈ -Radius below the top, and look
            // for a top main rail at or left of x = -Radius + 1, which decides the type of points
            // past the column bounds.
            bottomSecondaryRailPosition = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.X < -m.Radius + 1 && n.Position.Y < m.Radius - 1)
                                        .OrderByDescending((n) => n.Position.Y).FirstOrDefault();
            var primaryRailPositionAndDirection = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.X <= -m.Radius + 1 && n.Position.Y > m.Radius - 1)
                                                    .OrderBy((n) => n.Position.X).FirstOrDefault();
            // Rise from that rail to the nearer of Radius + m_sr0 and 0.75·dm short of the X edge;
            // for the 180° point at y = 0 with EdgeX.r 1000 and the numbers above, min(700, 1150)
            // - 0 = 700.
            minY1 = System.Math.Min(m.Radius + m_sr0, m.Radius + m.EdgeX.r - 0.75 * m.dm) - bottomSecondaryRailPosition.Position.Y;
            halfWidthX = 0;
            halfWidthY = 0;
            isHalfX = halfWidthX > 0.0001;
            isHalfY = halfWidthY > 0.0001;
            #region
            if (minY1 > 0.75 * m.dm)
            {
                var segmentNum = MathPlus.RoundUp<int>(minY1 / (1.5 * m.dm));
                var yOfSeg = minY1 / segmentNum;
                for (int i = 1; i <= segmentNum; i++)
                {
                    point = new Vector2D(bottomSecondaryRailPosition.Position);
                    point.Y += yOfSeg * i;
                    if (!isHalfY || point.Y > halfWidthY / 2 || point.Y < -halfWidthY / 2)
                    {
                        // Points below ColumnBounds.Y + Height are main rails; from that value on
                        // the second test decides, so even a point exactly on it is secondary when
                        // a top-left main rail was found, else main.
                        var subCat = point.Y <= m.ColumnBounds.Y + m.ColumnBounds.Height ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail;
                        if (point.Y >= m.ColumnBounds.Y + m.ColumnBounds.Height)
                        {
                            subCat = primaryRailPositionAndDirection != null ? EPositionAndDirection.SecondaryRail : EPositionAndDirection.MainRail;
                        }
                        list.Add(new PositionAndDirection(point, 180) { IsTypeOf = subCat, SubCategory = 1 });
                    }
                }
            }

            #endregion
            #endregion
        }
        /// <summary>
        /// Counterpart of the helper above with the rows swapped: gap point 10 units left of the
        /// top main rail, a row upward from the left main rail, a third row continuing upward, then
        /// a row leftward from the top main rail.
        /// </summary>
        private void CreatePositionAndDirection_MainRailX_SecondaryRailY(IColumnCircleModel m, List<IPositionAndDirection> list)
        {
            // Needs a main rail within 1 unit of y = Radius; without one the next line
            // dereferences null.
            var leftSecondaryRailPosition = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.Y > m.Radius - 1)
                                              .OrderBy((n) => n.Position.X).FirstOrDefault();
            list.Add(new PositionAndDirection(new Vector2D(leftSecondaryRailPosition.Position.X - 10, leftSecondaryRailPosition.Position.Y), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
            //
            leftSecondaryRailPosition = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.X < -m.Radius + 1)
                                        .OrderByDescending((n) => n.Position.Y).FirstOrDefault();
            // No main rail near x = -Radius: fall back to (-Radius, 0) pointing 180°.
            if (leftSecondaryRailPosition == null)
            {
                leftSecondaryRailPosition = new PositionAndDirection(new Vector2D(-m.Radius, 0), 180) { IsTypeOf = EPositionAndDirection.MainRail };
            }
            // Rise above that rail to min(Radius + m_sr0, Radius + EdgeX.r - 0.75·dm), split as in
            // the other helper into segments of at most 1.5·dm.
            var minX1 = System.Math.Min(m.Radius + m_sr0, m.Radius + m.EdgeX.r - 0.75 * m.dm) - leftSecondaryRailPosition.Position.Y;
            var halfWidthX = 0;
            var halfWidthY = 0;
            var isHalfX = halfWidthX > 0.0001;
            var isHalfY = halfWidthY > 0.0001;
            Vector2D point = null;
            #region
            if (minX1 > 0.75 * m.dm)
            {
                var segmentNum = MathPlus.RoundUp<int>(minX1 / (1.5 * m.dm));
                var xOfSeg = minX1 / segmentNum;
                for (int i = 1; i <= segmentNum; i++)
                {
                    point = new Vector2D(leftSecondaryRailPosition.Position);
                    point.Y += xOfSeg * i;
                    if (!isHalfX || point.Y > halfWidthX / 2 || point.Y < -halfWidthX / 2)
                    {
                        list.Add(new PositionAndDirection(point, 180));
                    }
                }
            }
            #endregion
            #region 往下配置第三排剪力筋
            // Third row continues upward from the last placed point, or from the left rail if
            // none; its length is EdgeX.r - 0.75·dm - m_sr0, stepped by 0.75·dm rounded with
            // factor 10, count rounded down.
            minX1 = m.EdgeX.r - (0.75 * m.dm) - m_sr0;
            if (minX1 >= 0.75 * m.dm - 0.0001)
            {
                var segmentNum = MathPlus.RoundDown<int>(minX1 / (0.75 * m.dm));
                var xOfSeg = MathPlus.RoundDownCommonFactor<double>(0.75 * m.dm, 10);
                for (int i = 1; i <= segmentNum; i++)
                {
                    point = new Vector2D(point ?? leftSecondaryRailPosition.Position);
                    point.Y += xOfSeg;
                    if (!isHalfX || point.Y > halfWidthX / 2 || point.Y < -halfWidthX / 2)
                    {
                        list.Add(new PositionAndDirection(point, 180) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 1 });
                    }
                }
            }
            #endregion
            #region 往下配置第一排剪力筋
            // Leftward row: start at the leftmost top main rail right of x = -Radius + 1, e.g. (0,
            // Radius) at 90°, and look for a top main rail at or left of that line.
            leftSecondaryRailPosition = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.Y > m.Radius - 1 && n.Position.X > -m.Radius + 1)
                                        .OrderBy((n) => n.Position.X).FirstOrDefault();
            var primaryRailPositionAndDirection = list.Where((n) => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.Y >= m.Radius - 1 && n.Position.X < -m.Radius + 1)
                                                    .OrderByDescending((n) => n.Position.Y).FirstOrDefault();
            // Adding Position.X turns the limit into a distance from the start: with the start at
            // x = 0, Radius 300, m_sr0 400, EdgeY.r 1000, dm 200, minX1 = min(700, 1150) + 0 =
            // 700.
            minX1 = System.Math.Min(m.Radius + m_sr0, m.Radius + m.EdgeY.r - 0.75 * m.dm) + leftSecondaryRailPosition.Position.X;
            halfWidthX = 0;
            halfWidthY = 0;
            isHalfX = halfWidthX > 0.0001;
            isHalfY = halfWidthY > 0.0001;
            #region
            if (minX1 > 0.75 * m.dm)
            {
                var segmentNum = MathPlus.RoundUp<int>(minX1 / (1.5 * m.dm));
                var xOfSeg = minX1 / segmentNum;
                for (int i = 1; i <= segmentNum; i++)
                {
                    point = new Vector2D(leftSecondaryRailPosition.Position);
                    point.X -= xOfSeg * i;
                    if (!isHalfX || point.X > halfWidthX / 2 || point.X < -halfWidthX / 2)
                    {
                        // Points right of ColumnBounds.X are main rails; at or past it the second
                        // test decides, secondary when a top-left main rail exists, otherwise
                        // main.
                        var subCat = m.ColumnBounds.X <= point.X ? EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail;
                        if (point.X <= m.ColumnBounds.X)
                        {
                            subCat = primaryRailPositionAndDirection != null ? EPositionAndDirection.SecondaryRail : EPositionAndDirection.MainRail;
                        }
                        list.Add(new PositionAndDirection(point, 90) { IsTypeOf = subCat, SubCategory = 1 });
                    }
                }
            }

            #endregion
            #endregion
        }
    }
}
