/*
 * Computes rail, gap-point and opening positions, each with a direction, around a rectangular
 * column that sits at a corner. CreatePositionAndDirection checks that the column is a corner case
 * and picks one of four corners from the directions of EdgeX and EdgeY. Every corner reuses the
 * top-left computation. The top-right and bottom-left cases negate both edge angles around that
 * call and then mirror the results across one axis, while the bottom-right case turns them by 180
 * degrees. The top-left computation chooses rails along only the bottom edge, only the right edge,
 * or both edges with secondary rails, then appends gap points and opening points, with m_sr0, m_sr
 * and the model's dm, x, y, x1, y1 and edge r values setting the distances.
 */
using FentaVan.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;


using SellaVia.Data;
using SellaVia.Math;

using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Works in a frame with the column centred at the origin: x and y are full widths, so the
    /// outline edges lie at ±x/2 and ±y/2.
    /// </summary>
    class PositionDirectionStrategy_RectangularCorner_Cruciform : PositionDirectionStrategy_Rectangular_Base
    {
        /// <summary>
        /// Offset by which rail runs reach past the column outline: runs end at x/2 + m_sr0 along
        /// the bottom edge and at -y/2 - m_sr0 along the right edge.
        /// </summary>
        double m_sr0;
        /// <summary>
        /// Step for the extra rails near the corner, and the input to the test that decides between
        /// one and two secondary rails.
        /// </summary>
        double m_sr;

        /// <summary>
        /// Both values are read once here, so later changes to the model's sr0 or sr are not seen;
        /// the casts throw InvalidCastException if the model does not implement
        /// IEC2ArrangementModel.
        /// </summary>
        public PositionDirectionStrategy_RectangularCorner_Cruciform(IArrangementModel model)
            : base(model)
        {
            m_sr0 = ((IEC2ArrangementModel)model).sr0;
            m_sr = ((IEC2ArrangementModel)model).sr;
        }

        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // Returns null rather than an empty list for a missing model, a non-corner column or
            // an unmatched direction pair, so callers must check for null.
            if (m_model == null)
                return null;

            if (m_model.EdgeType != EColumnLocation.Corner)
                return null;

            if ((m_model.EdgeX != null) && (m_model.EdgeY != null))
            {
                // EdgeX Positive with EdgeY Negative is handled as the top-left corner. The other three
                // direction pairs are mirrors of it. Any other combination, or a missing edge,
                // falls through to null.
                if ((m_model.EdgeX.Direction == Contracts.EMathDirection.Positive) &&
                    (m_model.EdgeY.Direction == Contracts.EMathDirection.Negative))
                {
                    return CreatePositionAndDirection_CornerTopLeft();
                }
                else if ((m_model.EdgeX.Direction == Contracts.EMathDirection.Positive) &&
                    (m_model.EdgeY.Direction == Contracts.EMathDirection.Positive))
                {
                    return CreatePositionAndDirection_CornerTopRight();
                }
            }

            if ((m_model.EdgeY != null) && (m_model.EdgeX != null))
            {
                // EdgeX Negative selects a bottom corner; EdgeY then picks left for Negative and
                // right for Positive.
                if ((m_model.EdgeX.Direction == Contracts.EMathDirection.Negative) &&
                    (m_model.EdgeY.Direction == Contracts.EMathDirection.Negative))
                {
                    return CreatePositionAndDirection_CornerBottomLeft();
                }
                else if ((m_model.EdgeX.Direction == Contracts.EMathDirection.Negative) &&
                    (m_model.EdgeY.Direction == Contracts.EMathDirection.Positive))
                {
                    return CreatePositionAndDirection_CornerBottomRight();
                }
            }

            return null;
        }

        /// <summary>
        /// Computes in the top-left frame and returns null when either edge run is shorter than s.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            var model = (IColumnRectangleModel)m_model;

            // s and s1 are both 0.75 dm, so the second pair of tests below asks whether a run is
            // shorter than 1.5 dm. Example with dm = 10: s = s1 = 7.5; if EdgeX.r + y + m_sr0 =
            // 12, the first test passes since 12 ≥ 7.5, but 12 - 7.5 = 4.5 < 7.5, so only
            // bottom-edge rails are made.
            var s = 0.75 * model.dm;
            var s1 = 0.75 * model.dm;
            var sw1 = model.dm;

            // Tolerance so that a run exactly at a limit is not rejected through rounding error.
            double R = 0.000010;

            // EdgeX.r + y + m_sr0 is the length available along the right edge and EdgeY.r + x +
            // m_sr0 the length along the bottom edge; if either is below s, nothing is placed.
            if ((model.EdgeX.r + model.y + m_sr0 < s - R) || (model.EdgeY.r + model.x + m_sr0 < s - R))
                return null;

            List<IPositionAndDirection> list;
            // A short right-edge run leaves rails only on the bottom edge and vice versa; if both
            // are short, the right-edge test wins because it is checked first.
            if (model.EdgeX.r + model.y + m_sr0 - s1 < s - R)
                list = CreatePositionAndDirection_OnlyRailsPerpendicularToBottomEdge();
            else if (model.EdgeY.r + model.x + m_sr0 - s1 < s - R)
                list = CreatePositionAndDirection_OnlyRailsPerpendicularToRightEdge();
            else
                list = CreatePositionAndDirection_Default();

            // Gap points join the same list as the rails, so the other corners mirror them
            // together with the rails.
            CreateGrapPoint(list);

            // Sort without a comparer relies on the elements' default ordering and throws if the
            // elements provide none.
            list.Sort();

            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // The edge angles are negated only around the top-left call and restored before the
            // null check, so the shared model ends unchanged whether or not a list comes back.
            m_model.EdgeX.Angle *= -1.0;
            m_model.EdgeY.Angle *= -1.0;
            var list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1.0;
            m_model.EdgeY.Angle *= -1.0;

            // WPF Matrix takes M11, M12, M21, M22, OffsetX, OffsetY; this one negates X of each
            // position and direction, swapping left and right.
            var m = new Matrix(-1, 0,
                                0, 1,
                                0, 0);

            if (list == null)
                return null;
            foreach (var item in list)
            {
                m.TransformVector2D(item.Position);
                m.TransformVector2D((Vector2D)item.Direction);
            }
            // Sorted again after the transform, since the order from the top-left call was set
            // before the coordinates changed.
            list.Sort();

            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            // Same angle negation and restore as the top-right case.
            m_model.EdgeX.Angle *= -1.0;
            m_model.EdgeY.Angle *= -1.0;
            var list = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1.0;
            m_model.EdgeY.Angle *= -1.0;

            // Negates Y of each position and direction, swapping top and bottom.
            var m = new Matrix( 1, 0,
                                0,-1,
                                0, 0);

            if (list == null)
                return null;
            foreach (var item in list)
            {
                m.TransformVector2D(item.Position);
                m.TransformVector2D((Vector2D)item.Direction);
            }
            list.Sort();

            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            // No angle negation here: the matrix below negates both axes, a 180-degree turn, which
            // unlike the single-axis mirrors keeps the sense of angles.
            var list = CreatePositionAndDirection_CornerTopLeft();

            var m = new Matrix(-1, 0,
                                0,-1,
                                0, 0);

            if (list == null)
                return null;
            foreach (var item in list)
            {
                m.TransformVector2D(item.Position);
                m.TransformVector2D((Vector2D)item.Direction);
            }
            list.Sort();

            return list;
        }

        /// <summary>
        /// Appends to the given list in place, so it needs a non-null list; each of the three
        /// builders the top-left method calls returns a new one.
        /// </summary>
        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            var model = (IColumnRectangleModel)m_model;

            double AC = model.x / 2.0;
            double BD = model.y / 2.0;
            // dx and dy measure how far x1 and y1 differ from x and y, and differences up to
            // 0.0001 count as equal. Example: x = 40, x1 = 30 gives dx = 10 and bottom-edge gap
            // points at (-5, -y/2) and (5, -y/2).
            double dx = System.Math.Abs(model.x - model.x1);
            double dy = System.Math.Abs(model.y - model.y1);
            bool drw_dx = dx > 0.0001;
            bool drw_dy = dy > 0.0001;

            // Corner point of the outline at (-x/2, y/2), facing 135 degrees, added in every case.
            var p = new PositionAndDirection(position: new Vector2D(-AC, BD), directionDegree: 135)
            { IsTypeOf = EPositionAndDirection.GapPoint };
            list.Add(p);

            if (drw_dx)
            {
                // These mark the ends of the band that the rail builders treat as inside when x >
                // x1, since -x/2 + x1/2 then equals -dx/2.
                p = new PositionAndDirection(position: new Vector2D(-dx / 2.0, -BD), directionDegree: 270)
                { IsTypeOf = EPositionAndDirection.GapPoint };
                list.Add(p);

                p = new PositionAndDirection(position: new Vector2D(dx / 2.0, -BD), directionDegree: 270)
                { IsTypeOf = EPositionAndDirection.GapPoint };
                list.Add(p);
            }

            if (drw_dy)
            {
                // Same pair for the right edge, facing 0 degrees, at ±dy/2.
                p = new PositionAndDirection(position: new Vector2D(AC, -dy / 2.0), directionDegree: 0)
                { IsTypeOf = EPositionAndDirection.GapPoint };
                list.Add(p);

                p = new PositionAndDirection(position: new Vector2D(AC, dy / 2.0), directionDegree: 0)
                { IsTypeOf = EPositionAndDirection.GapPoint };
                list.Add(p);
            }

            // Openings must not be null here; opening points are appended only when the base
            // helper returns at least one.
            if (m_model.Openings.Count > 0)
            {
                var op_pad_list = CreatePositionAndDirectionFromOpenings();

                if (op_pad_list.Count() > 0)
                    list.AddRange(op_pad_list);
            }
        }

        /// <summary>
        /// Rails only along the right edge, at x = x/2 facing 0 degrees, from y/2 + EdgeX.r - s
        /// down to -y/2 - m_sr0 with both ends included, plus one constructive rail further down.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_OnlyRailsPerpendicularToRightEdge()
        {
            var list = new List<IPositionAndDirection>();

            var model = (IColumnRectangleModel)m_model;

            var s = 0.75 * model.dm;
            var sw  =  model.dm;
            var sw1 = 1.50 * model.dm;

            double R = 0.000010;

            double AC = model.x / 2.0;
            double BD = model.y / 2.0;
            double AC1 = model.x1 / 2.0;
            double BD1 = model.y1 / 2.0;
            double dx = System.Math.Abs(model.x - model.x1);
            double dy = System.Math.Abs(model.y - model.y1);
            bool drw_dx = dx > 0.0001;
            bool drw_dy = dy > 0.0001;

            // l1_aX simplifies to y + m_sr0 + EdgeX.r - s, the span from first to last rail; this
            // branch is only taken when that span is at least about s.
            double l1_aX = model.y + 2.0 * m_sr0 + m_model.EdgeX.r - m_sr0 - s;
            double l2_aX = model.x + 2.0 * m_sr0;
            double l1_aY = m_model.EdgeY.r;
            double l2_aY = m_sr0;

            // Count is the whole number of sw1 = 1.5 dm steps in the span less 0.1, plus two, so
            // spacing is at most about sw1; the 0.1 keeps an exact multiple from gaining a point
            // (span 30, sw1 15 gives 3 rails 15 apart, not 4). Example: dm 10, y 40, m_sr0 5,
            // EdgeX.r 20 gives span 57.5, 5 rails, spacing 14.375, at y = 32.5, 18.125, 3.75,
            // -10.625, -25.
            int n_aX = MathPlus.RoundDown<int>((l1_aX - 0.1) / sw1) + 2;

            double left_Y_aX = model.y / 2.0 + m_model.EdgeX.r - s;

            double h_aX = l1_aX / (n_aX - 1);

            Vector2D v;

            for (int i = 0; i < n_aX; i++)
            {
                v = new Vector2D(model.x / 2.0, left_Y_aX - h_aX * i);
                if (drw_dy)
                {
                    // With a stepped column (y differs from y1), only points outside the band
                    // between -BD + BD1 and BD - BD1 become main rails. Points inside the band are
                    // kept only when further rails are allowed, and then they are marked as
                    // constructive rails.
                    if ( ((v.Y <= 0.0 + R) && (v.Y <= -BD + BD1 + R)) ||
                                ((v.Y >= 0.0 - R) && (v.Y >= BD - BD1 - R)))
                    {
                        list.Add(new PositionAndDirection(position: v, directionDegree: 0.0)
                        { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(position: v, directionDegree: 0.0)
                        { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(position: v,directionDegree: 0.0) 
                    { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            // Constructive rail one m_sr below the lowest run point -y/2 - m_sr0, added whatever
            // drw_dy and IsFutherRailsAllowed are.
            v = new Vector2D(model.x / 2.0, - model.y / 2.0 - m_sr0 - m_sr);

            list.Add(new PositionAndDirection(position: v,directionDegree: 0.0){
                IsTypeOf = EPositionAndDirection.ConstructiveRail });
            
            return list;
        }

        /// <summary>
        /// Counterpart along the bottom edge: rails at y = -y/2 facing 270 degrees, from -x/2 -
        /// EdgeY.r + s rightward to x/2 + m_sr0 inclusive, plus one constructive rail further
        /// right.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_OnlyRailsPerpendicularToBottomEdge()
        {
            var model = (IColumnRectangleModel)m_model;

            var s = 0.75 * model.dm;

            var l1_dX = model.y + 2.0 * m_sr0;
            var l2_dX = m_model.EdgeX.r;
            // l1_dY simplifies to x + m_sr0 + EdgeY.r - s, the span from first to last rail.
            var l1_dY = model.x + 2.0 * m_sr0 + m_model.EdgeY.r - m_sr0 - s;
            var l2_dY = m_sr0;

            var list = new List<IPositionAndDirection>();

            double sw = model.dm;
            double sw1 = 1.50 * model.dm;

            double R = 0.000010;

            var AC = model.x / 2.0;
            var BD = model.y / 2.0;
            var AC1 = model.x1 / 2.0;
            var BD1 = model.y1 / 2.0;
            double dx = System.Math.Abs(model.x - model.x1);
            double dy = System.Math.Abs(model.y - model.y1);
            bool drw_dx = dx > 0.0001;
            bool drw_dy = dy > 0.0001;

            // Same count rule as the right-edge builder: n_dX - 1 spans of at most about 1.5 dm.
            int n_dX = MathPlus.RoundDown<int>((l1_dY - 0.1) / sw1) + 2;

            double e = System.Math.Sqrt(8.0 * System.Math.Pow(m_sr, 2.0));
            double a = (model.dm * 2.0) + 0.001;

            var h_dX = l1_dY / (n_dX - 1);

            var left_dX = -model.x / 2.0 - m_model.EdgeY.r + s;

            Vector2D v;
            int i = 0;

            for (i = 0; i < n_dX; i++)
            {
                v = new Vector2D(left_dX + h_dX * i, -model.y / 2.0); 
                
                if (drw_dx)
                {
                    // With x > x1, points strictly between -dx/2 and dx/2 are inside the band;
                    // with x1 > x the two tests together cover every point, so all become main
                    // rails.
                    if ( (v.X <= 0.0 + R) && (v.X <= -AC + AC1 + R) || 
                         (v.X >= 0.0 - R) && (v.X >= AC - AC1 - R))
                    {
                        list.Add(new PositionAndDirection(position: v,directionDegree: 270.0) { 
                            IsTypeOf = EPositionAndDirection.MainRail});
                    }
                    else if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(position: v, directionDegree: 270.0)
                        { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(position: v, directionDegree: 270.0){ 
                        IsTypeOf = EPositionAndDirection.MainRail});
                }
            }

            // Constructive rail one m_sr past the last run point x/2 + m_sr0.
            v = new Vector2D(model.x / 2.0 + m_sr0 + m_sr, -model.y / 2.0);
            list.Add(new PositionAndDirection(position: v, directionDegree: 270.0){ 
                IsTypeOf = EPositionAndDirection.ConstructiveRail});

            return list;
        }

        /// <summary>
        /// Rails on both edges, where the longer run decides the layout: a strictly longer
        /// right-edge run goes to Default90, and on a tie this method keeps the bottom edge as the
        /// full run.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Default()
        {
            var model = (IColumnRectangleModel)m_model;

            var s = 0.75 * model.dm;
            var sw = model.dm;
            var sw1 = 1.50 * model.dm;

            // L2_dX1 is the bottom-edge span x + m_sr0 + EdgeY.r - s and L2_dY2 the right-edge
            // span y + m_sr0 + EdgeX.r - s.
            var L2_dX1 = model.x + 2.0 * m_sr0 + m_model.EdgeY.r - m_sr0 - s;
            var L2_dY2 = model.y + 2.0 * m_sr0 + m_model.EdgeX.r - m_sr0 - s;

            if (L2_dY2 > L2_dX1)
                return CreatePositionAndDirection_Default90();

            var list = new List<IPositionAndDirection>();

            double R = 0.000010;

            var AC = model.x / 2.0;
            var BD = model.y / 2.0;
            var AC1 = model.x1 / 2.0;
            var BD1 = model.y1 / 2.0;
            double dx = System.Math.Abs(model.x - model.x1);
            double dy = System.Math.Abs(model.y - model.y1);
            bool drw_dx = dx > 0.0001;
            bool drw_dy = dy > 0.0001;

            // Bottom edge gets the full run with both ends, from -x/2 - EdgeY.r + s to x/2 +
            // m_sr0.
            int n_dX1 = MathPlus.RoundDown<int>((L2_dX1 - 0.1) / sw1) + 2;
            // k_dX1 equals 2·√2·m_sr, the diagonal of a square of side 2·m_sr; above 2·dm + 0.001
            // two secondary rails are placed, otherwise one. Example with dm = 10: m_sr = 10 gives
            // 28.28, so two; m_sr = 7 gives 19.80, so one.
            var k_dX1 = System.Math.Sqrt(8.0 * System.Math.Pow(m_sr, 2.0));
            var k1_dX1 = (model.dm * 2.0) + 0.001;
            bool is2_dX1 = (k_dX1 > k1_dX1);
            int n_dX1_y = is2_dX1 ? 2 : 1;
            double h_dX1 = L2_dX1 / (n_dX1 - 1);
            double left_dX1 = -model.x / 2.0 - m_model.EdgeY.r + s;
            Vector2D v;
            for (int i = 0; i < n_dX1; i++)
            {
                v = new Vector2D(left_dX1 + h_dX1 * i, -model.y / 2.0);

                if (drw_dx)
                {
                    if ( ((v.X <= 0.0 + R) && (v.X <= -AC + AC1 + R)) ||
                                ((v.X >= 0.0 - R) && (v.X >= AC - AC1 - R)))
                    {
                        list.Add(new PositionAndDirection(position: v,directionDegree: 270.0){
                            IsTypeOf = EPositionAndDirection.MainRail});
                    }
                    else if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(position: v,directionDegree: 270.0){
                            IsTypeOf = EPositionAndDirection.ConstructiveRail});
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(position: v,directionDegree: 270.0){
                        IsTypeOf = EPositionAndDirection.MainRail});
                }
            }

            // Right edge uses +1 instead of +2 and divides by n_dY1, so its last rail sits one
            // step above -y/2 - m_sr0. Example: span 57.5 with dm = 10 gives 4 rails at 32.5,
            // 18.125, 3.75 and -10.625.
            int n_dY1 = MathPlus.RoundDown<int>((L2_dY2 - 0.1) / sw1) + 1;
            double h_dY1 = L2_dY2 / (n_dY1);
            double left_dY1 = model.y / 2.0 + m_model.EdgeX.r - s;
            int yy = 0;

            for (; yy < n_dY1; yy++)
            {
                v = new Vector2D(model.x / 2.0, left_dY1 - h_dY1 * yy);

                if (drw_dy)
                {
                    if ( ((v.Y <= 0.0 + R) && (v.Y <= -BD + BD1 + R)) ||
                                ((v.Y >= 0.0 - R) && (v.Y >= BD - BD1 - R)))
                    {
                        list.Add(new PositionAndDirection(position: v,directionDegree: 0.0){
                            IsTypeOf = EPositionAndDirection.MainRail});
                    }
                    else if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(position: v,directionDegree: 0.0){
                            IsTypeOf = EPositionAndDirection.ConstructiveRail});
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(position: v,directionDegree: 0.0){
                        IsTypeOf = EPositionAndDirection.MainRail});
                }
            }

            // Secondary rails sit m_sr right of the right edge, from -y/2 - m_sr0 stepping m_sr
            // downward, facing 0 degrees like the right-edge rails.
            for (int i = 0; i < n_dX1_y; i++)
            {
                v = new Vector2D(model.x / 2.0 + m_sr, -model.y / 2.0 - m_sr0 - m_sr * i);
                list.Add(new PositionAndDirection(position: v, directionDegree: 0.0){
                    IsTypeOf = EPositionAndDirection.SecondaryRail });
            }

            return list;
        }

        /// <summary>
        /// Same layout with the roles swapped: the right edge gets the full run including both
        /// ends, the bottom edge stops one step short, and the secondary rails face 270 degrees.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Default90()
        {
            var list = new List<IPositionAndDirection>();

            var model = (IColumnRectangleModel)m_model;

            var s = 0.75 * model.dm;
            var sw = model.dm;
            var sw1 = 1.50 * model.dm;

            double R = 0.000010;

            var AC = model.x / 2.0;
            var BD = model.y / 2.0;
            var AC1 = model.x1 / 2.0;
            var BD1 = model.y1 / 2.0;
            double dx = System.Math.Abs(model.x - model.x1);
            double dy = System.Math.Abs(model.y - model.y1);
            bool drw_dx = dx > 0.0001;
            bool drw_dy = dy > 0.0001;

            // Relative to Default the names are swapped: L2_dX1 is the right-edge span and L2_dY2
            // the bottom-edge span.
            var L2_dX1 = model.y + 2.0 * m_sr0 + m_model.EdgeX.r - m_sr0 - s;
            var L2_dY2 = model.x + 2.0 * m_sr0 + m_model.EdgeY.r - m_sr0 - s;

            int n_dY1 = MathPlus.RoundDown<int>((L2_dY2 - 0.1) / sw1) + 1;
            var k_dX1 = System.Math.Sqrt(8.0 * System.Math.Pow(m_sr, 2.0));
            var k1_dX1 = (model.dm * 2.0) + 0.001;
            bool is2_dX1 = (k_dX1 > k1_dX1);
            int n_dY1_y = is2_dX1 ? 2 : 1;
            // Bottom run: n_dY1 rails spaced L2_dY2 / n_dY1 from -x/2 - EdgeY.r + s, the last one
            // step short of x/2 + m_sr0.
            double h_dY1 = L2_dY2 / n_dY1;
            double left_dY1 = -model.x / 2.0 - m_model.EdgeY.r + s;
            Vector2D v;
            int i = 0;

            for (i = 0; i < n_dY1; i++)
            {
                v = new Vector2D(left_dY1 + h_dY1 * i, -model.y / 2.0);

                if (drw_dx)
                {
                    if (((v.X <= 0.0 + R) && (v.X <= -AC + AC1 + R)) || 
                        ((v.X >= 0.0 - R) && (v.X >= AC - AC1 - R)))
                    {
                        list.Add(new PositionAndDirection(position: v, directionDegree: 270.0){
                            IsTypeOf = EPositionAndDirection.MainRail});
                    }
                    else if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(position: v, directionDegree: 270.0){
                            IsTypeOf = EPositionAndDirection.ConstructiveRail});
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(position: v, directionDegree: 270.0){
                        IsTypeOf = EPositionAndDirection.MainRail});
                }
               
            }

            // Secondary rails along y = -y/2 - m_sr, from x/2 + m_sr0 stepping m_sr to the right,
            // one or two as set by the same 2·√2·m_sr test.
            for (i = 0; i < n_dY1_y; i++)
            {
                v = new Vector2D(model.x / 2.0 + m_sr0 + m_sr * i, -model.y / 2.0 - m_sr);
               
                list.Add(new PositionAndDirection(position: v, directionDegree: 270.0){
                    IsTypeOf = EPositionAndDirection.SecondaryRail});
            }

            int n_dX1 = MathPlus.RoundDown<int>((L2_dX1 - 0.1) / sw1) + 2;
            var left_dX1 = model.y / 2.0 + m_model.EdgeX.r - s;
            // h_dY1 is reused as the spacing of the right-edge run, which includes both ends y/2 +
            // EdgeX.r - s and -y/2 - m_sr0.
            h_dY1 = L2_dX1 / (n_dX1 - 1);

            for (i = 0; i < n_dX1; i++)
            {
                v = new Vector2D(model.x / 2.0, left_dX1 - h_dY1 * i);
                
                if (drw_dy)
                {
                    // Same inside-band rule as the other builders, applied to Y, with ±dy/2 as the
                    // band ends when y > y1.
                    if (
                                ((v.Y <= 0.0 + R) && (v.Y <= -BD + BD1 + R)) ||
                                ((v.Y >= 0.0 - R) && (v.Y >= BD - BD1 - R))
                               )
                    {
                        list.Add(new PositionAndDirection(position: v, directionDegree: 0.0){
                            IsTypeOf = EPositionAndDirection.MainRail});
                    }
                    else if (this.m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(position: v, directionDegree: 0.0){
                            IsTypeOf = EPositionAndDirection.ConstructiveRail});
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(position: v, directionDegree: 0.0){
                        IsTypeOf = EPositionAndDirection.MainRail});
                }
            }

            return list;
        }
    }
}
