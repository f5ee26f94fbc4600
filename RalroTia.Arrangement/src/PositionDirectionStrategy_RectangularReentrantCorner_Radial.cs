/*
 * Computes where rails and gap points go around a rectangular column at a reentrant corner,
 * described by two edges whose radii are EdgeX.r and EdgeY.r. The public entry point checks the
 * model and picks one of four corner orientations from the edge directions. Every orientation runs
 * the top-left computation, and the other three mirror or rotate its result. The top-left
 * computation sets the shared fields m_c3, m_c4, m_sr0 and the four per-corner offsets, and every
 * later helper reads them, so it must run first. It then picks one of four cases by comparing the
 * smaller edge radius with m_sr0 and the column size. Each case builds the perimeter with the
 * boolean override, may rework a rail near the reentrant edge, and adds rails along the edges
 * toward the corner, giving a sorted list of main, secondary and constructive rails and gap
 * points.
 */
using FentaVan.Extensions;
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Radial rail placement for a reentrant corner, worked in a frame with the column centred at
    /// the origin and the reentrant corner at (-x/2, y/2). Directions follow one convention
    /// throughout: 0 for the right edge, 90 for the top, 180 for the left and 270 for the bottom.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularReentrantCorner_Radial : PositionDirectionStrategy_Rectangular_Base_Radial
    {
        /// <summary>
        /// Distance beyond the column sides out to which the edge extensions place rails. It is set
        /// at the start of each top-left computation from RoundDownCommonFactor(sr0_Factor·dm, 10)
        /// and read by every case helper.
        /// </summary>
        private double m_sr0;
        /// <summary>
        /// The four m_c34 fields are per-corner offsets that the boolean override uses in place of
        /// m_c3 and m_c4. Each top-left run resets all four to m_c3 and may then narrow one of
        /// them.
        /// </summary>
        private double m_c34_TopLeft;
        /// <summary>
        /// Narrowed in the top-left computation when EdgeX.r ≤ EdgeY.r, and in Case2 when EdgeX.r
        /// &gt; EdgeY.r.
        /// </summary>
        private double m_c34_TopRight;
        /// <summary>
        /// Narrowed in the top-left computation when EdgeX.r &gt; EdgeY.r, and in Case2 when
        /// EdgeX.r ≤ EdgeY.r.
        /// </summary>
        private double m_c34_BottomLeft;
        /// <summary>
        /// After the reset, no step here changes this value again.
        /// </summary>
        private double m_c34_BottomRight;

        /// <summary>
        /// Hands everything to the base. The fields above get their values only when a corner
        /// layout is computed.
        /// </summary>
        public PositionDirectionStrategy_RectangularReentrantCorner_Radial(IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        {
        }

        /// <summary>
        /// Returns null for a missing model, for a non-reentrant edge type and for any edge
        /// combination it does not match. Callers must expect null as well as an empty list.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null)
                return null;

            if (m_model.EdgeType != EColumnLocation.ReentrantCorner)
                return null;

            // EdgeX positive with EdgeY negative is the top-left orientation and is computed
            // directly. The other three sign pairs reuse it through a transform.
            if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive &&
                    m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerTopLeft();
            }
            else if (m_model.EdgeX != null && m_model.EdgeY != null && m_model.EdgeX.Direction == EMathDirection.Positive &&
                    m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerTopRight();
            }
            else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative &&
                m_model.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_CornerBottomLeft();
            }
            else if (m_model.EdgeY != null && m_model.EdgeX != null && m_model.EdgeX.Direction == EMathDirection.Negative &&
                m_model.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_CornerBottomRight();
            }

            // Reached when either edge is null or when the directions match none of the four
            // pairs.
            return null;
        }

        /// <summary>
        /// Sets up the shared offsets and m_sr0, picks one of four cases, then adds the corner gap
        /// point. The other three corners call this as well, so anything it writes to fields or to
        /// the model affects every orientation.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft()
        {
            var m = m_model as IColumnRectangleModel;
            // The corner offset is the smallest of half of x1, half of y1 and 0.75·dm. For
            // example, x1 = 400, y1 = 300 and dm = 100 give min(200, 150, 75) = 75. m_c4 is set to
            // the same value, so both axes use one offset.
            m_c3 = Math.Min(Math.Min(m.x1 / 2, m.y1 / 2), 0.75 * m.dm);
            m_c4 = m_c3;
            // All four corner offsets are reset on every call, so narrowing from an earlier call
            // never carries over.
            m_c34_TopLeft = m_c3;
            m_c34_TopRight = m_c3;
            m_c34_BottomLeft = m_c3;
            m_c34_BottomRight = m_c3;

            double a = (m.x / 2);
            double b = (m.y / 2);
            // Needs m_model.sr0_Factor and dm. The case thresholds below and every helper depend
            // on this value.
            m_sr0 = SellaVia.Math.MathPlus.RoundDownCommonFactor(m_model.sr0_Factor * m_model.dm, 10);

            List<IPositionAndDirection> properties = new List<IPositionAndDirection>();

            double epsilon = 0.00001;
            // The smaller of the two radii decides which edge gets trimmed and extended. With
            // equal radii the EdgeX branch is taken.
            if (m.EdgeX.r <= m.EdgeY.r)
            {
                // If x plus EdgeY.r plus sr0_Factor·dm cannot reach 0.75·dm, an empty list is
                // returned at once, without even the corner gap point. The other corner methods
                // then transform and sort nothing.
                if (m.x + m.EdgeY.r + m.sr0_Factor * m.dm < 0.75 * m.dm - epsilon)
                {
                    return properties;
                }
                else if (m.x + m.EdgeY.r - 0.75 * m.dm < m_c4 - epsilon)
                {
                    // The top-right offset shrinks to the room along the top edge, but never below
                    // 75. For example, dm = 200 gives 0.75·dm = 150 and m_c4 = 150. With x = 40
                    // and EdgeY.r = 200, 40 + 200 − 150 = 90 < 150, so m_c34_TopRight = max(75,
                    // 90) = 90.
                    m_c34_TopRight = Math.Max(75, m.x + m.EdgeY.r - 0.75 * m.dm);
                }
            }
            else
            {
                // Mirror of the branch above with the axes swapped. It checks y plus EdgeX.r and
                // narrows the bottom-left offset.
                if (m.y + m.EdgeX.r + m.sr0_Factor * m.dm < 0.75 * m.dm - epsilon)
                {
                    return properties;
                }
                else if (m.y + m.EdgeX.r - 0.75 * m.dm < m_c4 - epsilon)
                {
                    m_c34_BottomLeft = Math.Max(75, m.y + m.EdgeX.r - 0.75 * m.dm);
                }
            }

            // Case1: both radii reach m_sr0, within 1e-5.
            if (m_model.EdgeX.r >= m_sr0 - 0.00001 && m_model.EdgeY.r >= m_sr0 - 0.00001)
            {
                properties = CreatePositionAndDirection_Case1();
            }
            else if ((m.EdgeX.r <= m.EdgeY.r && (m_sr0 > m_model.EdgeX.r && m_model.EdgeX.r >= 75 - m.y + 0.75 * m.dm - 0.00001)) ||
                    (m.EdgeY.r <= m.EdgeX.r && (m_sr0 > m_model.EdgeY.r && m_model.EdgeY.r >= 75 - m.x + 0.75 * m.dm - 0.00001)))
            {
                //1.Fall
                properties = CreatePositionAndDirection_Case2();

            }
            else if ((m.EdgeY.r <= m.EdgeX.r && (
                        75 - m.x + 0.75 * m.dm > m_model.EdgeY.r && m_model.EdgeY.r >= 0.75 * m.dm - m.x - m_sr0 - 0.00001)) ||
                    (m.EdgeX.r <= m.EdgeY.r && (75 - m.y + 0.75 * m.dm > m_model.EdgeX.r &&
                    m_model.EdgeX.r >= 0.75 * m.dm - m.y - m_sr0 - 0.00001)))
            {
                //2.Fall
                properties = CreatePositionAndDirection_Case3();
            }
            else if ((m.EdgeY.r <= m.EdgeX.r && (m.EdgeY.r < 0.75 * m.dm - m.x - m_sr0)) ||
                    (m.EdgeX.r <= m.EdgeY.r && (m.EdgeX.r < 0.75 * m.dm - m.y - m_sr0)))
            {
                //3.Fall
                properties = CreatePositionAndDirection_Case4();
            }
            else
            {
                //Kein feste Schermassverteilung vorhanden.
                properties = new List<IPositionAndDirection>();
            }

            // Every path that reaches this line, the empty else branch included, gets this gap
            // point at the reentrant corner (-x/2, y/2). Its direction is 135, the diagonal
            // between the top (90) and left (180) directions.
            var centerProperty = new PositionAndDirection(new Vector2D(-a, b), 135);
            centerProperty.IsTypeOf = EPositionAndDirection.GapPoint;

            properties.Add(centerProperty);

            // Sorting is left to the IPositionAndDirection comparison, so the order depends on
            // that implementation.
            properties?.Sort();

            if (properties == null)
                return new List<IPositionAndDirection>();

            return properties;
        }

        /// <summary>
        /// Top-right orientation: computes the top-left layout and mirrors it across the Y axis.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // The edge angles are negated only around the top-left call and negated back straight
            // after, so the model ends as it was. This goes with the single-axis mirror below,
            // which also reverses the sense of angles.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            var result = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            // WPF Matrix(M11, M12, M21, M22, OffsetX, OffsetY). This one maps (x, y) to (-x, y).
            var matrix = new System.Windows.Media.Matrix(
            -1, 0,
            0, 1,
            0, 0);

            if (result == null)
                return null;

            // Each position and direction is passed to TransformVector2D. No return value is used,
            // so the mirroring takes effect only through the vectors passed in.
            foreach (var item in result)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((SellaVia.Math.Vector2D)item.Direction);
            }

            // Sorted again because the earlier sort ran on the untransformed values.
            result.Sort();
            return result;
        }

        /// <summary>
        /// Bottom-left orientation: the top-left layout mirrored across the X axis, with the same
        /// temporary angle negation.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            var result = CreatePositionAndDirection_CornerTopLeft();
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            // Maps (x, y) to (x, -y).
            var matrix = new System.Windows.Media.Matrix(
            1, 0,
            0, -1,
            0, 0);

            if (result == null)
                return null;

            foreach (var item in result)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((SellaVia.Math.Vector2D)item.Direction);
            }

            result.Sort();
            return result;
        }

        /// <summary>
        /// Bottom-right orientation: the top-left layout turned by 180 degrees.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            // No angle negation here. Unlike the single-axis mirrors, a 180-degree rotation keeps
            // the sense of angles.
            var result = CreatePositionAndDirection_CornerTopLeft();

            // Maps (x, y) to (-x, -y).
            var matrix = new System.Windows.Media.Matrix(
            -1, 0,
            0, -1,
            0, 0);

            if (result == null)
                return null;

            foreach (var item in result)
            {
                matrix.TransformVector2D(item.Position);
                matrix.TransformVector2D((SellaVia.Math.Vector2D)item.Direction);
            }

            result.Sort();
            return result;
        }

        /// <summary>
        /// Both radii reach m_sr0. It builds the perimeter for every corner except the reentrant
        /// top-left one, then trims and extends along the edge with the smaller radius.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Case1()
        {
            var rec = m_model as IColumnRectangleModel;
            // leftTop is false because the top-left corner is the reentrant one. In the boolean
            // override, leftBottom alone still creates the left-edge rails.
            var properties = CreatePositionAndDirection(rightTop: true, leftTop: false, leftBottom: true, rightBottom: true);
            // With EdgeX.r ≤ EdgeY.r the top edge is reworked and extended, otherwise the left
            // edge. CheckRailOnEdge must come first, because the extension helper searches the
            // list it leaves behind.
            if (rec.EdgeX.r <= rec.EdgeY.r)
            {
                CheckRailOnEdge_LeftTop(rec, properties);
                CreatePositionAndDirection_MainRailY_SecondaryRailX(rec, properties);
            }
            else
            {
                CheckRailOnEdge_BottomLeft(rec, properties);
                CreatePositionAndDirection_MainRailX_SecondaryRailY(rec, properties);
            }
            return properties;
        }

        /// <summary>
        /// Like Case1, but first narrows one more corner offset so the perimeter built afterwards
        /// already uses it.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Case2()
        {
            var rec = m_model as IColumnRectangleModel;
            // The narrowed offset is the smallest of m_c3, x + EdgeY.r − 0.75·dm, y + EdgeX.r −
            // 0.75·dm and 0.75·dm. For example, with m_c3 = 150 and 0.75·dm = 150, x + EdgeY.r −
            // 150 = 90 and y + EdgeX.r − 150 = 200 give an offset of 90.
            if (rec.EdgeX.r <= rec.EdgeY.r) //lbrX=lxd
            {
                //m_lxs
                m_c34_BottomLeft = Math.Min(m_c3, Math.Min(Math.Min(
                    rec.x + rec.EdgeY.r - 0.75 * rec.dm, rec.y + rec.EdgeX.r - 0.75 * rec.dm), 0.75 * rec.dm));
            }
            else //lbrY=lyd
            {
                //m_lys
                m_c34_TopRight = Math.Min(m_c3, Math.Min(Math.Min(
                    rec.x + rec.EdgeY.r - 0.75 * rec.dm,
                    rec.y + rec.EdgeX.r - 0.75 * rec.dm), 0.75 * rec.dm));
            }

            // Must run after the narrowing above, because the override reads the m_c34 fields when
            // it is called.
            var properties = CreatePositionAndDirection(rightTop: true, leftTop: false, leftBottom: true, rightBottom: true);
            if (rec.EdgeX.r <= rec.EdgeY.r)
            {
                CheckRailOnEdge_LeftTop(rec, properties);
                CreatePositionAndDirection_MainRailY_SecondaryRailX(rec, properties);
            }
            else
            {
                CheckRailOnEdge_BottomLeft(rec, properties);
                CreatePositionAndDirection_MainRailX_SecondaryRailY(rec, properties);
            }
            return properties;

        }

        /// <summary>
        /// The smaller radius is too short for Case2. Besides the reentrant corner it also leaves
        /// out the neighbouring corner on the short side, and the corner helpers below rebuild that
        /// side instead.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Case3()
        {
            var rec = m_model as IColumnRectangleModel;
            // EdgeX.r ≤ EdgeY.r drops the bottom-left corner, so no left-edge rails come from the
            // override. Otherwise it drops the top-right corner.
            var properties = rec.EdgeX.r <= rec.EdgeY.r ?
                        CreatePositionAndDirection(rightTop: true, leftTop: false, leftBottom: false, rightBottom: true) :
                        CreatePositionAndDirection(rightTop: false, leftTop: false, leftBottom: true, rightBottom: true);

            // The Case3 helpers place rails around the dropped corner and add their own corner gap
            // point.
            if (rec.EdgeX.r <= rec.EdgeY.r)
            {
                CheckRailOnEdge_LeftTop(rec, properties);
                CreatePositionAndDirection_MainRailAndSecondaryRail_OnCorner_LeftBottom_Case3(rec, properties);
            }
            else
            {
                CheckRailOnEdge_BottomLeft(rec, properties);
                CreatePositionAndDirection_MainRailAndSecondaryRail_OnCorner_RightTop_Case3(rec, properties);
            }
            return properties;
        }

        /// <summary>
        /// Same corner selection as Case3. Its helpers type the extension rails as secondary, skip
        /// the last edge run and add no extra corner gap point.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Case4()
        {
            var rec = m_model as IColumnRectangleModel;
            var properties = rec.EdgeX.r <= rec.EdgeY.r ?
                        CreatePositionAndDirection(rightTop: true, leftTop: false, leftBottom: false, rightBottom: true) :
                        CreatePositionAndDirection(rightTop: false, leftTop: false, leftBottom: true, rightBottom: true);

            if (rec.EdgeX.r <= rec.EdgeY.r)
            {
                CheckRailOnEdge_LeftTop(rec, properties);
                CreatePositionAndDirection_MainRailAndSecondaryRail_OnCorner_LeftBottom_Case4(rec, properties);
            }
            else
            {
                CheckRailOnEdge_BottomLeft(rec, properties);
                CreatePositionAndDirection_MainRailAndSecondaryRail_OnCorner_RightTop_Case4(rec, properties);
            }
            return properties;
        }

        /// <summary>
        /// Extends the top edge leftward past the column and the left edge upward, for the case
        /// where EdgeX.r ≤ EdgeY.r. It reads the main rails already in the list, so the perimeter
        /// and CheckRailOnEdge_LeftTop must have run first. It requires a main rail on the left
        /// edge and one on the top edge.
        /// </summary>
        private void CreatePositionAndDirection_MainRailY_SecondaryRailX(IColumnRectangleModel m,
                    List<IPositionAndDirection> list)
        {
            // Zusätzliche Sekundärstäbe auf m_lys einfügen 
            // üblicherweise dürfen die Fälle 2-4 nur in die linke obere Ecke korrekt eingeordnet werden
            // angefangen bei Fall 4 darf die Randbedingung sr0 < m_lys nicht eingehalten werden
            // Die Sonderfälle die hier auftauchen können beziehen sich ausschließlich auf die linke obere Ecke. 
            // Andere (z.b. recht untere) Ecken werden ignoriert. Dadurch können andere Fälle übersehen werden.
            // Diese wurden im alten Code auch ignoriert.
            var positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.X < -m.x / 2 + 1).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            // The topmost main rail on the left edge (X within 1 of -x/2) gets a gap point 10
            // above it, with direction 180.
            list.Add(new PositionAndDirection(new Vector2D(positionAndDirection.Position.X,
                    positionAndDirection.Position.Y + 10), 180) { IsTypeOf = EPositionAndDirection.GapPoint });

            // Zusätzliche Sekundärstäbe auf m_lxs einfügen      
            // Fall 4 wie oben beschrieben nur in der linken oberen Ecke korrekt einordbar
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.Y > m.y / 2 - 1).OrderBy(n => n.Position.X).FirstOrDefault();
            // part01 is the distance from the leftmost top-edge main rail to the target X. The
            // target is the nearer of -x/2 − m_sr0 and -x/2 − EdgeY.r + 0.75·dm, taken by Max
            // because both lie left of the column.
            var part01 = positionAndDirection.Position.X - Math.Max(-m.x / 2 - m_sr0, -m.x / 2 - m.EdgeY.r + 0.75 * m.dm);

            var TX1 = m.x / 2;
            var TY1 = m.y / 2;
            var x0 = m.x1 / 2;
            var y0 = m.y1 / 2;
            double dxa = Math.Abs(m.x - m.x1);
            double dya = Math.Abs(m.y - m.y1);
            // xq and yq are true when the outer size differs from x1 or y1 by more than 1e-4. Only
            // then do the middle-stretch tests below apply.
            bool xq = dxa > 0.0001 ? true : false; // => rechteck
            bool yq = dya > 0.0001 ? true : false; // => rechteck                               
            double epsilon = 1e-5;

            // Holds the last placed position. The secondary-rail block below continues from it.
            Vector2D positionXValues = null;

            // Rails are added only when the gap exceeds 0.75·dm.
            if (part01 > 0.75 * m.dm)
            {
                // The smallest count whose spacing does not exceed 1.5·dm, spread evenly so the
                // last rail lands on the target. For example, dm = 20 and part01 = 70 give ceil(70
                // / 30) = 3 rails, 23.33 apart, at offsets −23.33, −46.67 and −70.
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                for (int i = 1; i <= Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.X -= s * i;
                    // Rails outside ±(x/2 − x1/2) are main rails. Inside that stretch they become
                    // constructive rails when IsFutherRailsAllowed is set, and are dropped
                    // otherwise.
                    if (xq)
                    {
                        if ((positionXValues.X <= 0 + epsilon && positionXValues.X <= (-TX1 + x0 + epsilon)) ||
                            (positionXValues.X >= 0 - epsilon && positionXValues.X >= (TX1 - x0 - epsilon)))
                        {
                            list.Add(new PositionAndDirection(positionXValues, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(positionXValues, 90) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 90) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                }
            }

            // The part of EdgeY.r still left beyond m_sr0 after the 0.75·dm end distance. The
            // block runs when this is at least 0.75·dm, with a tolerance of 1e-4.
            part01 = m.EdgeY.r - 0.75 * m.dm - m_sr0;
            if (part01 >= 0.75 * m.dm - 0.0001)
            {
                // Floor, so no secondary rail passes the end. For example, dm = 20, EdgeY.r = 80
                // and m_sr0 = 20 give part01 = 45 and floor(45 / 15) = 3 rails.
                int Anz2 = (int)Math.Floor(part01 / (0.75 * m.dm));
                // The step is RoundDownCommonFactor(0.75·dm, 10), not part01 / Anz2, so the
                // spacing is fixed rather than spread across the length.
                double s = SellaVia.Math.MathPlus.RoundDownCommonFactor(0.75 * m.dm, 10);

                for (int i = 1; i <= Anz2; i++)
                {
                    // Each rail steps further left from the previous one, starting at the last
                    // rail of the block above.
                    positionXValues = new Vector2D(positionXValues);
                    positionXValues.X -= s;
                    // On rectangles, positions within ±dxa/2 are skipped. The empty branch is what
                    // does the skipping.
                    if (xq && positionXValues.X <= dxa / 2 &&
                        positionXValues.X >= -dxa / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 90)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 1
                        });
                    }
                }
            }

            // The topmost left-edge main rail strictly below the top band. The run upward starts
            // from it.
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                    n.Position.X < -m.x / 2 + 1 && n.Position.Y < m.y / 2 - 1).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            // A main rail at or left of the column's left side in the top band. It exists when the
            // top-edge extension above placed one there.
            var foundStrutNext = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                    n.Position.X <= -m.x / 2 + 1 && n.Position.Y > m.y / 2 - 1).OrderBy(n => n.Position.X).FirstOrDefault();

            // Distance from that rail up to the nearer of y/2 + m_sr0 and y/2 + EdgeX.r − 0.75·dm,
            // filled with the same ceil(part01 / 1.5·dm) spacing as before.
            part01 = Math.Min(m.y / 2 + m_sr0, m.y / 2 + m.EdgeX.r - 0.75 * m.dm) - positionAndDirection.Position.Y;
            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                for (int i = 1; i <= Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.Y += s * i;

                    // Rails up to the top of ColumnBounds (Y + Height) are main rails. Rails above
                    // it are secondary.
                    var epd = positionXValues.Y <= (m.ColumnBounds.Y + m.ColumnBounds.Height) ?
                        EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail;

                    // A rail within 0.001 of that top line is secondary when a main rail already
                    // sits in the top band at or left of the column's left side, and main
                    // otherwise.
                    if (Math.Abs(positionXValues.Y - (m.ColumnBounds.Y + m.ColumnBounds.Height)) < 0.001)
                    {
                        epd = foundStrutNext != null ? EPositionAndDirection.SecondaryRail : EPositionAndDirection.MainRail;
                    }

                    // Same middle-stretch rule as the top edge, applied to Y with ±(y/2 − y1/2).
                    if (yq)
                    {
                        if ((positionXValues.Y <= 0 + epsilon && positionXValues.Y <= (-TY1 + y0 + epsilon)) ||
                            (positionXValues.Y >= 0 - epsilon && positionXValues.Y >= (TY1 - y0 - epsilon)))
                        {
                            list.Add(new PositionAndDirection(positionXValues, 180) { IsTypeOf = epd, SubCategory = 1 });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(positionXValues, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 180) { IsTypeOf = epd, SubCategory = 1 });
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Counterpart of the Y-first extension for EdgeX.r &gt; EdgeY.r. It extends the left edge
        /// upward past the column first, then the top edge leftward. It relies on
        /// CheckRailOnEdge_BottomLeft and the perimeter having run, and requires main rails on both
        /// edges.
        /// </summary>
        private void CreatePositionAndDirection_MainRailX_SecondaryRailY(IColumnRectangleModel m,
                List<IPositionAndDirection> list)
        {
            var positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.Y > m.y / 2 - 1).OrderBy(n => n.Position.X).FirstOrDefault();
            // The gap point sits 10 left of the leftmost top-edge main rail, with direction 90.
            list.Add(new PositionAndDirection(new Vector2D(positionAndDirection.Position.X - 10, positionAndDirection.Position.Y), 90)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            });

            // Zusätzliche Sekundärstäbe auf m_lxs einfügen      
            // Fall 4 wie oben beschrieben nur in der linken oberen Ecke korrekt einordbar
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.X < -m.x / 2 + 1).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            // Distance from the topmost left-edge main rail up to the nearer of y/2 + m_sr0 and
            // y/2 + EdgeX.r − 0.75·dm.
            var part01 = Math.Min(m.y / 2 + m_sr0, m.y / 2 + m.EdgeX.r - 0.75 * m.dm) - positionAndDirection.Position.Y;

            double TX1 = m.x / 2;
            double TY1 = m.y / 2;
            double x0 = m.x1 / 2;
            double y0 = m.y1 / 2;
            double dxa = Math.Abs(m.x - m.x1);
            double dya = Math.Abs(m.y - m.y1);
            bool xq = dxa > 0.0001 ? true : false; // => rechteck
            bool yq = dya > 0.0001 ? true : false; // => rechteck                               
            double epsilon = 1e-5;

            Vector2D positionXValues = null;

            // Same spacing rule as the top-edge run. For example, part01 = 70 with dm = 20 gives 3
            // rails, 23.33 apart, moving upward.
            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                for (int i = 1; i <= Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.Y += s * i;
                    if (yq)
                    {
                        if ((positionXValues.Y <= 0 + epsilon && positionXValues.Y <= (-TY1 + y0 + epsilon)) ||
                            (positionXValues.Y >= 0 - epsilon && positionXValues.Y >= (TY1 - y0 - epsilon)))
                        {
                            list.Add(new PositionAndDirection(positionXValues, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(positionXValues, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 180) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                }
            }


            // The remainder of EdgeX.r beyond m_sr0 and the 0.75·dm end distance, filled with
            // fixed steps as on the other edge.
            part01 = m.EdgeX.r - 0.75 * m.dm - m_sr0;
            if (part01 >= 0.75 * m.dm - 0.0001)
            {
                int Anz2 = (int)Math.Floor(part01 / (0.75 * m.dm));
                double s = SellaVia.Math.MathPlus.RoundDownCommonFactor(0.75 * m.dm, 10);

                for (int i = 1; i <= Anz2; i++)
                {
                    // Each step starts from the previous position, so the chain continues above
                    // the last rail of the run before.
                    positionXValues = new Vector2D(positionXValues);
                    positionXValues.Y += s;
                    if (yq && positionXValues.Y <= dya / 2 &&
                        positionXValues.Y >= -dya / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 180)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 1
                        });
                    }
                }
            }

            // The leftmost top-edge main rail still right of the column's left side. The leftward
            // run starts from it.
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.Y > m.y / 2 - 1 && n.Position.X > -m.x / 2 + 1).OrderBy(n => n.Position.X).FirstOrDefault();
            // A main rail in or above the top band and left of the column's left side, which the
            // run above may have placed.
            var foundStrutNext = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.Y >= m.y / 2 - 1 && n.Position.X < -m.x / 2 + 1).OrderByDescending(n => n.Position.Y).FirstOrDefault();

            // The target X is the nearer of -x/2 − m_sr0 and -x/2 − EdgeY.r + 0.75·dm. Adding the
            // rail's X gives the leftward distance, because the target is expressed as a negated
            // positive length.
            part01 = Math.Min(m.x / 2 + m_sr0, m.x / 2 + m.EdgeY.r - 0.75 * m.dm) + positionAndDirection.Position.X;
            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                for (int i = 1; i <= Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.X -= s * i;

                    // Rails at or right of ColumnBounds.X are main rails. Rails left of it are
                    // secondary.
                    var epd = m.ColumnBounds.X <= positionXValues.X ?
                        EPositionAndDirection.MainRail : EPositionAndDirection.SecondaryRail;
                    // A rail within 0.001 of ColumnBounds.X is secondary when a main rail already
                    // stands left of the column near the top, and main otherwise.
                    if (Math.Abs(m.ColumnBounds.X - positionXValues.X) < 0.001)
                    {
                        epd = foundStrutNext != null ? EPositionAndDirection.SecondaryRail : EPositionAndDirection.MainRail;
                    }

                    if (xq)
                    {
                        if ((positionXValues.X <= 0 + epsilon && positionXValues.X <= (-TX1 + x0 + epsilon)) ||
                            (positionXValues.X >= 0 - epsilon && positionXValues.X >= (TX1 - x0 - epsilon)))
                        {
                            list.Add(new PositionAndDirection(positionXValues, 90) { IsTypeOf = epd, SubCategory = 1 });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(positionXValues, 90) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 90) { IsTypeOf = epd, SubCategory = 1 });
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Case3 with EdgeX.r ≤ EdgeY.r, where the bottom-left corner was left out of the
        /// perimeter. It rebuilds the bottom edge toward -x/2 − m_sr0, adds two secondary rails
        /// beyond it, extends the top edge, fills the left edge upward from below the column, and
        /// ends with a corner gap point.
        /// </summary>
        private void CreatePositionAndDirection_MainRailAndSecondaryRail_OnCorner_LeftBottom_Case3(IColumnRectangleModel m,
                    List<IPositionAndDirection> list)
        {
            // The leftmost bottom-edge main rail. The bottom run goes left from it.
            var positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.Y < -m.y / 2 + 1).OrderBy(n => n.Position.X).FirstOrDefault();
            // Distance from that rail to -x/2 − m_sr0.
            var part01 = positionAndDirection.Position.X - (-m.x / 2 - m_sr0);

            var TX1 = m.x / 2;
            var TY1 = m.y / 2;
            var x0 = m.x1 / 2;
            var y0 = m.y1 / 2;
            var dxa = Math.Abs(m.x - m.x1);
            var dya = Math.Abs(m.y - m.y1);
            bool xq = dxa > 0.0001 ? true : false; // => rechteck
            bool yq = dya > 0.0001 ? true : false; // => rechteck                               
            var epsilon = 1e-5;

            Vector2D positionXValues = null;

            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                // The loop stops before Anz2, so the rail that would land on the target is not
                // placed here. The next block puts one there.
                for (int i = 1; i < Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.X -= s * i;
                    if (xq && positionXValues.X <= dxa / 2 &&
                        positionXValues.X >= -dxa / 2)
                    {

                    }
                    else
                    {
                        // No IsTypeOf is set, so the rail keeps the default type of
                        // PositionAndDirection.
                        list.Add(new PositionAndDirection(positionXValues, 270)
                        {
                            SubCategory = 1
                        });
                    }
                }
            }

            // The sum y + m_sr0 + EdgeX.r is positive for any non-negative inputs, so the two
            // rails are normally added.
            part01 = m.y + m_sr0 + m.EdgeX.r;
            if (part01 > 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    // Both rails keep the bottom rail's Y and sit at -x/2 − m_sr0 and 0.75·dm
                    // further left.
                    positionXValues.X = -m.x / 2 - m_sr0 - 0.75 * m.dm * i;
                    if (xq && positionXValues.X <= dxa / 2 &&
                        positionXValues.X >= -dxa / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 270)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 1
                        });
                    }
                }
            }

            // Same top-edge extension as in the Y-first helper, but without typing the rails as
            // main.
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.Y > m.y / 2 - 1).OrderBy(n => n.Position.X).FirstOrDefault();
            part01 = positionAndDirection.Position.X - Math.Max(-m.x / 2 - m_sr0, -m.x / 2 - m.EdgeY.r + 0.75 * m.dm);
            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                for (int i = 1; i <= Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.X -= s * i;
                    if (xq)
                    {
                        if ((positionXValues.X <= 0 + epsilon && positionXValues.X <= (-TX1 + x0 + epsilon)) ||
                            (positionXValues.X >= 0 - epsilon && positionXValues.X >= (TX1 - x0 - epsilon)))
                        {
                            list.Add(new PositionAndDirection(positionXValues, 90) { SubCategory = 1 });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(positionXValues, 90) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 90) { SubCategory = 1 });
                    }
                }
            }

            // The run up the left edge covers y + m_sr0 + EdgeX.r − 0.75·dm, starting m_sr0 below
            // the bottom edge.
            part01 = m.y + m_sr0 + m.EdgeX.r - 0.75 * m.dm;
            if (part01 >= 0)
            {
                // Ceil, plus one more rail when part01 is a whole multiple of 0.75·dm (remainder
                // below 1e-4). For example, part01 = 45 with 0.75·dm = 15 gives 3 + 1 = 4 rails at
                // offsets 0, 15, 30 and 45. part01 = 40 gives 3 rails at 0, 15 and 30.
                int Anz2 = (int)Math.Ceiling(part01 / (0.75 * m.dm));
                if (part01 % (0.75 * m.dm) < 0.0001)
                {
                    Anz2++;
                }
                // The spacing never drops below 0.75·dm. With the 40 example, 40 / 3 = 13.3 is
                // raised to 15.
                double s = Math.Max(part01 / Anz2, 0.75 * m.dm);
                // Below one spacing (0 counts, since 0 % 15 < 1e-4 makes Anz2 = 1), a single rail
                // is placed at the start point.
                if (part01 < 0.75 * m.dm)
                {
                    Anz2 = 1; // might be more exact with and extra checkbool
                }

                for (int i = 0; i < Anz2; i++)
                {
                    // Each rail is measured from the fixed start (-x/2, -y/2 − m_sr0) rather than
                    // from the previous one.
                    positionXValues = new Vector2D(-m.x / 2, -m.y / 2 - m_sr0);
                    positionXValues.Y += s * i;
                    if (yq && positionXValues.Y <= dya / 2 &&
                        positionXValues.Y >= -dya / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 180)
                        {
                            SubCategory = 1
                        });
                    }
                }
            }

            // Gap point at the column's bottom-left corner, with direction 225, the diagonal
            // between 180 and 270.
            var epd = new PositionAndDirection(new Vector2D(-TX1, -TY1), 225)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };

            list.Add(epd);
            return;
        }

        /// <summary>
        /// Mirror of the bottom-left Case3 helper for EdgeX.r &gt; EdgeY.r, where the top-right
        /// corner was left out of the perimeter. It works on the right edge upward, the left edge,
        /// and the top edge from x/2 + m_sr0 leftward.
        /// </summary>
        private void CreatePositionAndDirection_MainRailAndSecondaryRail_OnCorner_RightTop_Case3(IColumnRectangleModel m,
                List<IPositionAndDirection> list)
        {
            // The topmost main rail on the right edge. The upward run starts from it.
            var positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.X > m.x / 2 - 1).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            // Distance up to y/2 + m_sr0.
            var part01 = m.y / 2 + m_sr0 - positionAndDirection.Position.Y;

            var TX1 = m.x / 2;
            var TY1 = m.y / 2;
            var x0 = m.x1 / 2;
            var y0 = m.y1 / 2;
            var dxa = Math.Abs(m.x - m.x1);
            var dya = Math.Abs(m.y - m.y1);
            bool xq = dxa > 0.0001 ? true : false; // => rechteck
            bool yq = dya > 0.0001 ? true : false; // => rechteck                               
            var epsilon = 1e-5;

            Vector2D positionXValues = null;

            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                // The loop is exclusive at Anz2, as in the bottom-left helper. The rail on the
                // target comes from the next block.
                for (int i = 1; i < Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.Y += s * i;
                    if (yq && positionXValues.Y <= dya / 2 &&
                        positionXValues.Y >= -dya / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 0)
                        {
                            SubCategory = 1
                        });
                    }
                }
            }

            // The sum is positive for non-negative inputs. The two secondary rails keep the
            // right-edge rail's X and sit at y/2 + m_sr0 and 0.75·dm above it.
            part01 = m.x + m_sr0 + m.EdgeY.r;
            if (part01 > 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.Y = m.y / 2 + m_sr0 + 0.75 * m.dm * i;
                    if (yq && positionXValues.Y <= dya / 2 &&
                        positionXValues.Y >= -dya / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 0)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 1
                        });
                    }
                }
            }

            // Left-edge run upward, with the same target as in the X-first helper and rails left
            // untyped.
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.X < -m.x / 2 + 1).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            part01 = Math.Min(m.y / 2 + m_sr0, m.y / 2 + m.EdgeX.r - 0.75 * m.dm) - positionAndDirection.Position.Y;
            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                for (int i = 1; i <= Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.Y += s * i;
                    if (yq)
                    {
                        if ((positionXValues.Y <= 0 + epsilon && positionXValues.Y <= (-TY1 + y0 + epsilon)) ||
                            (positionXValues.Y >= 0 - epsilon && positionXValues.Y >= (TY1 - y0 - epsilon)))
                        {
                            list.Add(new PositionAndDirection(positionXValues, 180) { SubCategory = 1 });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(positionXValues, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 180) { SubCategory = 1 });
                    }
                }
            }

            // Top-edge run over x + m_sr0 + EdgeY.r − 0.75·dm. Count and spacing follow the same
            // ceil, extra-rail and minimum-spacing rules traced in the bottom-left helper.
            part01 = m.x + m_sr0 + m.EdgeY.r - 0.75 * m.dm;
            if (part01 >= 0)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (0.75 * m.dm));
                if (part01 % (0.75 * m.dm) < 0.0001)
                {
                    Anz2++;
                }
                var s = Math.Max(part01 / Anz2, 0.75 * m.dm);
                if (part01 < 0.75 * m.dm)
                {
                    Anz2 = 1; // might be more exact with and extra checkbool
                }

                for (int i = 0; i < Anz2; i++)
                {
                    // Each rail is measured from the fixed start (x/2 + m_sr0, y/2) and steps
                    // left.
                    positionXValues = new Vector2D(m.x / 2 + m_sr0, m.y / 2);
                    positionXValues.X -= s * i;
                    if (xq && positionXValues.X <= dxa / 2 &&
                        positionXValues.X >= -dxa / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 90)
                        {
                            SubCategory = 1
                        });
                    }
                }
            }

            // Gap point at the column's top-right corner, with direction 45, the diagonal between
            // 0 and 90.
            var epd = new PositionAndDirection(new Vector2D(TX1, TY1), 45)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };

            list.Add(epd);
            return;
        }

        /// <summary>
        /// Case4 variant of the bottom-left helper. The first bottom-edge run is typed secondary,
        /// and there is no left-edge fill and no corner gap point.
        /// </summary>
        private void CreatePositionAndDirection_MainRailAndSecondaryRail_OnCorner_LeftBottom_Case4(IColumnRectangleModel m,
                    List<IPositionAndDirection> list)
        {
            // Requires a main rail on the bottom edge. The leftmost one is the start.
            var positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.Y < -m.y / 2 + 1).OrderBy(n => n.Position.X).FirstOrDefault();
            var part01 = positionAndDirection.Position.X - (-m.x / 2 - m_sr0);

            var TX1 = m.x / 2;
            var x0 = m.x1 / 2;
            var dxa = Math.Abs(m.x - m.x1);
            var dya = Math.Abs(m.y - m.y1);
            bool xq = dxa > 0.0001 ? true : false; // => rechteck
            var epsilon = 1e-5;

            Vector2D positionXValues = null;

            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                // The loop is exclusive at Anz2. The position at -x/2 − m_sr0 is covered by the
                // pair of rails that follows.
                for (int i = 1; i < Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.X -= s * i;
                    if (xq && positionXValues.X <= dxa / 2 &&
                        positionXValues.X >= -dxa / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 270)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 1
                        });
                    }
                }
            }

            part01 = m.y + m_sr0 + m.EdgeX.r;
            if (part01 > 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.X = -m.x / 2 - m_sr0 - 0.75 * m.dm * i;
                    if (xq && positionXValues.X <= dxa / 2 &&
                        positionXValues.X >= -dxa / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 270)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 1
                        });
                    }
                }
            }

            // The top-edge extension is the same as in Case3.
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.Y > m.y / 2 - 1).OrderBy(n => n.Position.X).FirstOrDefault();
            part01 = positionAndDirection.Position.X - Math.Max(-m.x / 2 - m_sr0, -m.x / 2 - m.EdgeY.r + 0.75 * m.dm);
            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                double s = part01 / Anz2;

                for (int i = 1; i <= Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.X -= s * i;
                    if (xq)
                    {
                        if ((positionXValues.X <= 0 + epsilon && positionXValues.X <= (-TX1 + x0 + epsilon)) ||
                            (positionXValues.X >= 0 - epsilon && positionXValues.X >= (TX1 - x0 - epsilon)))
                        {
                            list.Add(new PositionAndDirection(positionXValues, 90) { SubCategory = 1 });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(positionXValues, 90) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 90) { SubCategory = 1 });
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Case4 variant of the top-right helper. The right-edge run is typed secondary, and there
        /// is no top-edge run and no corner gap point.
        /// </summary>
        private void CreatePositionAndDirection_MainRailAndSecondaryRail_OnCorner_RightTop_Case4(IColumnRectangleModel m,
                List<IPositionAndDirection> list)
        {
            var positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.X > m.x / 2 - 1).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            var part01 = m.y / 2 + m_sr0 - positionAndDirection.Position.Y;

            var TY1 = m.y / 2;
            var y0 = m.y1 / 2;
            var dya = Math.Abs(m.y - m.y1);
            bool yq = dya > 0.0001 ? true : false; // => rechteck                               
            var epsilon = 1e-5;

            Vector2D positionXValues = null;

            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                var s = part01 / Anz2;

                // Exclusive upper bound, as in the other corner helpers.
                for (int i = 1; i < Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.Y += s * i;
                    if (yq && positionXValues.Y <= dya / 2 &&
                        positionXValues.Y >= -dya / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 0)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 1
                        });
                    }
                }
            }

            part01 = m.x + m_sr0 + m.EdgeY.r;
            if (part01 > 0)
            {
                for (int i = 0; i < 2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.Y = m.y / 2 + m_sr0 + 0.75 * m.dm * i;
                    if (yq && positionXValues.Y <= dya / 2 &&
                        positionXValues.Y >= -dya / 2)
                    {

                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 0)
                        {
                            IsTypeOf = EPositionAndDirection.SecondaryRail,
                            SubCategory = 1
                        });
                    }
                }
            }

            // The left-edge extension is the same as in the Case3 helper.
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                n.Position.X < -m.x / 2 + 1).OrderByDescending(n => n.Position.Y).FirstOrDefault();
            part01 = Math.Min(m.y / 2 + m_sr0, m.y / 2 + m.EdgeX.r - 0.75 * m.dm) - positionAndDirection.Position.Y;

            if (part01 > 0.75 * m.dm)
            {
                int Anz2 = (int)Math.Ceiling(part01 / (1.5 * m.dm));
                var s = part01 / Anz2;

                for (int i = 1; i <= Anz2; i++)
                {
                    positionXValues = new Vector2D(positionAndDirection.Position);
                    positionXValues.Y += s * i;
                    if (yq)
                    {
                        if ((positionXValues.Y <= 0 + epsilon && positionXValues.Y <= (-TY1 + y0 + epsilon)) ||
                            (positionXValues.Y >= 0 - epsilon && positionXValues.Y >= (TY1 - y0 - epsilon)))
                        {
                            list.Add(new PositionAndDirection(positionXValues, 180) { SubCategory = 1 });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(positionXValues, 180) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    else
                    {
                        list.Add(new PositionAndDirection(positionXValues, 180) { SubCategory = 1 });
                    }
                }
            }
        }

        /// <summary>
        /// Builds the perimeter rails for the chosen corners from m_c3, m_c4 and the m_c34 offsets,
        /// adds rails from openings and returns the sorted list. Each flag controls a corner's own
        /// elements and, together with the neighbouring flag, the rails on that edge.
        /// </summary>
        protected override List<IPositionAndDirection> CreatePositionAndDirection(bool rightTop, bool leftTop, bool leftBottom, bool rightBottom)
        {
            var properties = new List<IPositionAndDirection>();
            var m = m_model as IColumnRectangleModel;
            double epsilon = 1e-5;

            // Length between the two corner offsets, with the count of rails at a spacing of at
            // most 0.75·dm. A non-positive length gives a count of 1.
            double rest_y = m.y1 - 2 * m_c3;
            double rest_x = m.x1 - 2 * m_c4;
            int AnzY = rest_y > 0 ? (int)Math.Ceiling(rest_y / (0.75 * m.dm)) : 1;
            int AnzX = rest_x > 0 ? (int)Math.Ceiling(rest_x / (0.75 * m.dm)) : 1;
            double sektorAngle = m_angle / (m_secondaryRailCount + 1);
            double primarySectors = Math.Round(90 / sektorAngle);

            double x = m.x / 2;
            double y = m.y / 2;
            double x0 = m.x1 / 2;
            double y0 = m.y1 / 2;

            double dxa = Math.Abs(m.x - m.x1);
            double dya = Math.Abs(m.y - m.y1);

            bool xq = dxa > 0.0001 ? true : false; // => rechteck
            bool yq = dya > 0.0001 ? true : false; // => rechteck                               

            // On rectangles the counts are rounded up to even, so that half of them can run from
            // each end. For example, x1 = 400, m_c4 = 75 and dm = 100 give rest_x = 250 and
            // ceil(3.33) = 4, already even.
            if (xq)
            {
                if (AnzX % 2 == 1)
                {
                    AnzX += 1;
                }
            }

            if (yq)
            {
                if (AnzY % 2 == 1)
                {
                    AnzY += 1;
                }
            }

            // Spacing for the counts. With the example above, dx = 250 / 3 = 83.3. A count of 1
            // gives 0.
            double dy = AnzY - 1 > 0 ? rest_y / (AnzY - 1) : 0;
            double dx = AnzX - 1 > 0 ? rest_x / (AnzX - 1) : 0;

            Vector2D positionAndDirection = null;
            Vector2D elmPos = null;

            // X ... rechte Kante TopRight
            positionAndDirection = new Vector2D(m.x / 2 - m_c34_TopRight, m.y / 2 - m_c34_TopRight);
            // The base helper AddConerElements receives the corner flags and that corner's offset
            // on both axes.
            if (rightTop)
            {
                this.AddConerElements(properties, AnzY, AnzX, left: false, right: true,
                    top: true, bottom: false, m_c34_TopRight, m_c34_TopRight);
            }

            if (rightTop)
            {
                // Top-edge rails left of -x/2 − EdgeY.r + 50 are skipped. For example, x = 400 and
                // EdgeY.r = 100 give a limit of −250.
                double error = -m.x / 2 - m.EdgeY.r + 50;
                if (xq)
                {
                    // Only AnzX/2 rails are placed, from x/2 − m_c34_TopRight leftward in steps of
                    // dx, all at Y = y/2.
                    for (int i = 0; i < AnzX / 2; i++) // Rechte Kante
                    {
                        elmPos = new Vector2D(0, m_c34_TopRight);
                        elmPos += positionAndDirection;
                        elmPos.X -= dx * i;
                        if (elmPos.X >= error)
                            properties.Add(new PositionAndDirection(elmPos, 90));
                    }
                    // When x ≥ x1, ±dxa/2 equals the ±(x/2 − x1/2) bound of the main-rail test, so
                    // these gap points mark the ends of the middle stretch.
                    properties.Add(new PositionAndDirection(new Vector2D(dxa / 2, y), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                    properties.Add(new PositionAndDirection(new Vector2D(-dxa / 2, y), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                }
                else
                {
                    // On squares there is one top-edge rail only, at (x/2 − m_c34_TopRight, y/2).
                    elmPos = new Vector2D(0, m_c34_TopRight);
                    elmPos += positionAndDirection;
                    if (elmPos.X >= error)
                        properties.Add(new PositionAndDirection(elmPos, 90));
                }
            }

            // X ... linke Kante TopLeft
            positionAndDirection = new Vector2D(-m.x / 2 + m_c34_TopLeft, m.y / 2 - m_c34_TopLeft);
            // When leftTop is false, as in every call from this class, the top-left corner gets no
            // elements of its own.
            if (leftTop)
            {
                AddConerElements(properties, AnzY, AnzX, left: true, right: false,
                    top: true, bottom: false, m_c34_TopLeft, m_c34_TopLeft);
            }

            if (leftTop || leftBottom)
            {
                if (yq)
                {
                    // This loop adds only the first position, as a gap point 10 above (-x/2, y/2 −
                    // m_c34_TopLeft). No rails come from it.
                    for (int i = 0; i < AnzY / 2; i++)// Obere Kante
                    {
                        elmPos = new Vector2D(-m_c34_TopLeft, 0);
                        elmPos += positionAndDirection;
                        elmPos.Y -= (dy * i);

                        if (i == 0)
                        {
                            properties.Add(new PositionAndDirection(new Vector2D(elmPos.X, elmPos.Y + 10), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                        }
                    }
                    // Gap points at the ends of the left edge's middle stretch, using the same
                    // ±dya/2 bounds as on the top edge.
                    properties.Add(new PositionAndDirection(new Vector2D(-x, dya / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                    properties.Add(new PositionAndDirection(new Vector2D(-x, -dya / 2), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                    // Left-edge rails above y/2 + EdgeX.r − 50 are skipped.
                    var error = m.y / 2 + m.EdgeX.r - 50;
                    positionAndDirection = new Vector2D(-m.x / 2, -m.y / 2 + m_c34_BottomLeft);
                    // AnzY/2 rails run upward from (-x/2, -y/2 + m_c34_BottomLeft), dy apart.
                    for (int i = 0; i < AnzY / 2; i++) // untere Kante 
                    {
                        elmPos = new Vector2D(0, 0);
                        elmPos += positionAndDirection;
                        elmPos.Y += dy * i;
                        if (elmPos.Y <= error)
                            properties.Add(new PositionAndDirection(elmPos, 180));
                    }
                }
                else
                {
                    // On squares the left edge gets a single rail at (-x/2, -y/2 +
                    // m_c34_BottomLeft).
                    positionAndDirection = new Vector2D(-m.x / 2, -m.y / 2 + m_c34_BottomLeft);
                    elmPos = new Vector2D(0, 0);
                    elmPos += positionAndDirection;
                    properties.Add(new PositionAndDirection(elmPos, 180));
                }
            }

            // X ... untere Kante BottomLeft
            positionAndDirection = new Vector2D(-m.x / 2 + m_c34_BottomLeft, -m.y / 2 + m_c34_BottomLeft);
            if (leftBottom)
            {
                AddConerElements(properties, AnzY, AnzX, left: true, right: false,
                    top: false, bottom: true, m_c34_BottomLeft, m_c34_BottomLeft);
            }

            // The bottom edge is built when either bottom corner is requested.
            if (leftBottom || rightBottom)
            {
                if (xq)
                {
                    // On rectangles the bottom edge spans the full outer width between the two
                    // bottom offsets, spaced at most 1.5·dm.
                    double z = m.x - m_c34_BottomLeft - m_c34_BottomRight;
                    // The +1 inside the ceil counts both ends. For example, x = 400, both offsets
                    // 75 and dm = 100 give z = 250, ceil(1.67 + 1) = 3 rails, 125 apart, at X =
                    // −125, 0 and 125.
                    int AnzXOben = (int)Math.Ceiling(z / (1.5 * m.dm) + 1);
                    var dxo = z / (AnzXOben - 1);

                    for (int i = 0; i < AnzXOben; i++) // Untere Kante
                    {
                        elmPos = new Vector2D(0, -m_c34_BottomLeft);
                        elmPos += positionAndDirection;
                        elmPos.X += dxo * i;
                        // With x1 = 200 in that example, the bound is ±100. X = −125 and 125
                        // become main rails, and X = 0 becomes a constructive rail or is dropped.
                        if (elmPos.X <= 0 + epsilon && elmPos.X <= (-x + x0 + epsilon) ||
                           elmPos.X >= 0 - epsilon && elmPos.X >= (x - x0 - epsilon))
                        {
                            properties.Add(new PositionAndDirection(elmPos, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            properties.Add(new PositionAndDirection(elmPos, 270) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    properties.Add(new PositionAndDirection(new Vector2D(-dxa / 2, -y), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                    properties.Add(new PositionAndDirection(new Vector2D(dxa / 2, -y), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                }
                else if (leftBottom && rightBottom)
                {
                    // On squares with both bottom corners, the span uses x1 and the 0.75·dm
                    // spacing of the other square edges.
                    double z = m.x1 - m_c34_BottomLeft - m_c34_BottomRight;
                    int AnzXOben = z > 0 ? (int)Math.Ceiling(z / (0.75 * m.dm)) : 1;
                    var dxo = AnzXOben - 1 > 0 ? z / (AnzXOben - 1) : 0;

                    for (int i = 0; i < AnzXOben; i++) // Untere Kante
                    {
                        // With a single rail the X terms cancel, so it sits at X = 0. Otherwise
                        // the rails run from -x/2 + m_c34_BottomLeft rightward, on Y = -y/2.
                        elmPos = new Vector2D(AnzXOben == 1 ? -positionAndDirection.X : 0, -m.y / 2);
                        elmPos.X += positionAndDirection.X;
                        elmPos.X += dxo * i;
                        properties.Add(new PositionAndDirection(elmPos, 270));
                    }
                }
                else
                {
                    // With only one bottom corner, a single rail is placed below that corner,
                    // using m_c3 and m_c4 rather than the per-corner offsets.
                    if (rightBottom)
                    {
                        positionAndDirection = new Vector2D(m.x / 2 - m_c4, -m.y / 2 + m_c3);
                    }
                    else
                    {
                        positionAndDirection = new Vector2D(-m.x / 2 + m_c4, -m.y / 2 + m_c3);
                    }
                    elmPos = new Vector2D(0, -m_c3);
                    elmPos += positionAndDirection;
                    properties.Add(new PositionAndDirection(elmPos, 270));
                }
            }

            // X ... rechte Kante BottomRight
            positionAndDirection = new Vector2D(m.x / 2 - m_c34_BottomRight, -m.y / 2 + m_c34_BottomRight);
            if (rightBottom)
            {
                this.AddConerElements(properties, AnzY, AnzX, left: false, right: true,
                    top: false, bottom: true, m_c34_BottomRight, m_c34_BottomRight);
            }

            // The right edge is built when either right corner is requested, mirroring the bottom
            // edge with the axes swapped.
            if (rightBottom || rightTop)
            {
                if (yq)
                {
                    // Spans the full outer height between the two right offsets, with the same +1
                    // count and 1.5·dm spacing as the bottom edge.
                    double z = m.y - m_c34_TopRight - m_c34_BottomRight;
                    int AnzYUnten = (int)Math.Ceiling(z / (1.5 * m.dm) + 1);
                    var dyu = z / (AnzYUnten - 1);

                    for (int i = 0; i < AnzYUnten; i++) // Rechte Kante
                    {
                        elmPos = new Vector2D(m_c34_BottomRight, 0);
                        elmPos += positionAndDirection;
                        elmPos.Y += dyu * i;
                        // Same main-rail, constructive or dropped rule as the bottom edge, on Y
                        // against ±(y/2 − y1/2).
                        if (elmPos.Y <= 0 + epsilon && elmPos.Y <= (-y + y0 + epsilon) ||
                            elmPos.Y >= 0 - epsilon && elmPos.Y >= (y - y0 - epsilon))
                        {
                            properties.Add(new PositionAndDirection(elmPos, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                        }
                        else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            properties.Add(new PositionAndDirection(elmPos, 0) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                    properties.Add(new PositionAndDirection(new Vector2D(x, -dya / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                    properties.Add(new PositionAndDirection(new Vector2D(x, dya / 2), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                }
                else if (rightBottom && rightTop)
                {
                    // On squares the right edge uses y1 and 0.75·dm spacing. A single rail sits at
                    // Y = 0.
                    double z = m.y1 - m_c34_TopRight - m_c34_BottomRight;
                    int AnzYUnten = z > 0 ? (int)Math.Ceiling(z / (0.75 * m.dm)) : 1;
                    var dyu = AnzYUnten - 1 > 0 ? z / (AnzYUnten - 1) : 0;

                    for (int i = 0; i < AnzYUnten; i++) // Rechte Kante
                    {
                        elmPos = new Vector2D(m.x / 2, AnzYUnten == 1 ? -positionAndDirection.Y : 0);
                        elmPos.Y += positionAndDirection.Y;
                        elmPos.Y += dyu * i;
                        properties.Add(new PositionAndDirection(elmPos, 0));
                    }
                }
                else
                {
                    // With only one right corner, a single rail is placed level with that corner
                    // at X = x/2.
                    if (rightBottom)
                    {
                        positionAndDirection = new Vector2D(m.x / 2 - m_c4, -m.y / 2 + m_c3);
                    }
                    else
                    {
                        positionAndDirection = new Vector2D(m.x / 2 - m_c4, m.y / 2 - m_c3);
                    }
                    elmPos = new Vector2D(m_c4, 0);
                    elmPos += positionAndDirection;
                    properties.Add(new PositionAndDirection(elmPos, 0));
                }
            }

            // CreatePositionAndDirectionFromOpenings is called only when the model has openings.
            // Its result is appended when it is non-empty.
            if (m_model.Openings.Count > 0)
            {
                var openingProps = CreatePositionAndDirectionFromOpenings();
                if (openingProps?.Count() > 0)
                {
                    properties.AddRange(openingProps);
                }
            }

            properties.Sort();
            return properties;
        }

        /// <summary>
        /// Reworks the top edge when it holds at most one rail between the corners and its leftmost
        /// main rail sits within 0.75·dm of the end of EdgeY. That rail and the top-edge secondary
        /// rails left of the right band are removed. A secondary rail is added at the edge end when
        /// the outward diagonal reaches it.
        /// </summary>
        private void CheckRailOnEdge_LeftTop(IColumnRectangleModel m, List<IPositionAndDirection> list)
        {
            // get outer node (positionAndDirection) on right side (which is where curr. shear_distribution starts)                  
            double rest_x = m.x1 - 2 * m_c4;
            // Same count as in the boolean override, but without rounding up to even.
            int AnzX = rest_x > 0 ? (int)Math.Ceiling(rest_x / (0.75 * m.dm)) : 1;
            if (AnzX > 1)
                return;

            var positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.Y > m.y / 2 - 1)
                                            .OrderBy(n => n.Position.X).FirstOrDefault();

            if (positionAndDirection == null)
                return;

            // x/2 + EdgeY.r + X is the distance from the rail to -x/2 − EdgeY.r. At 0.75·dm or
            // more, within 0.001, nothing changes.
            if (m.x / 2 + m.EdgeY.r + positionAndDirection.Position.X >= (0.75 * m.dm - 0.001))
                return;

            // The order matters: the rail is removed before the secondary rails, and the diagonal
            // search below sees the list without them.
            list.Remove(positionAndDirection);

            var rails = list.Where(n => n.IsTypeOf == EPositionAndDirection.SecondaryRail && n.Position.Y > m.y / 2 - 1 &&
                n.Position.X < m.x / 2 - 1).ToList();
            rails.ForEach(n => list.Remove(n));

            // Among main rails whose direction angle lies strictly between 0 and 90, the one
            // closest to 90 is taken. A matching rail must exist.
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail &&
                ((Vector2D)n.Direction).Angle > 0 && ((Vector2D)n.Direction).Angle < 90).OrderByDescending(n => ((Vector2D)n.Direction).Angle).FirstOrDefault();
            // Punkt auf EdgeX(neuer Außenstab) berechnen        
            var secondaryPositionOuter = positionAndDirection.Position + (Vector2D)positionAndDirection.Direction * m.sr0_Factor * m.dm;

            var xy01 = 0.75 * m.dm;
            var part01 = m.x - m_c4;
            var startAReihen = new Vector2D(m.x / 2 - m_c4, m.y / 2 - m_c3);
            var neueElementPosOben = new Vector2D(0, m_c4);
            neueElementPosOben += startAReihen;
            // Working through these steps gives X = -x/2 − EdgeY.r + 0.75·dm and Y = y/2 − m_c3 +
            // m_c4, which is y/2 because the two offsets are equal.
            neueElementPosOben.X -= part01 + m.EdgeY.r - xy01;
            // The secondary rail is added only when the diagonal's outer point is not left of that
            // position.
            if (secondaryPositionOuter.X >= neueElementPosOben.X)
            {
                list.Add(new PositionAndDirection(neueElementPosOben, 90)
                {
                    IsTypeOf = EPositionAndDirection.SecondaryRail,
                    SubCategory = 1
                });
            }
        }

        /// <summary>
        /// Left-edge counterpart for EdgeX.r &gt; EdgeY.r. It removes the topmost left-edge main
        /// rail when it sits within 0.75·dm of y/2 + EdgeX.r, together with the left-edge secondary
        /// rails above the bottom band. It may add a secondary rail at that end.
        /// </summary>
        private void CheckRailOnEdge_BottomLeft(IColumnRectangleModel m, List<IPositionAndDirection> list)
        {
            double rest_y = m.y1 - 2 * m_c3;
            int AnzY = rest_y > 0 ? (int)Math.Ceiling(rest_y / (0.75 * m.dm)) : 1;

            if (AnzY > 1)
                return;
            var positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail && n.Position.X < -m.x / 2 + 1)
                .OrderByDescending(n => n.Position.Y).FirstOrDefault();

            if (positionAndDirection == null)
                return;

            // y/2 + EdgeX.r − Y is the distance from the rail up to the end of EdgeX. At 0.75·dm
            // or more, within 0.001, nothing changes.
            if (m.y / 2 + m.EdgeX.r - positionAndDirection.Position.Y >= (0.75 * m.dm - 0.001))
                return;

            list.Remove(positionAndDirection);

            var rails = list.Where(n => n.IsTypeOf == EPositionAndDirection.SecondaryRail && n.Position.X < -m.x / 2 + 1 &&
                n.Position.Y > -m.y / 2 + 1).ToList();
            rails.ForEach(n => list.Remove(n));

            // Among main rails whose direction angle lies strictly between 180 and 270, the one
            // closest to 180 is taken.
            positionAndDirection = list.Where(n => n.IsTypeOf == EPositionAndDirection.MainRail && ((Vector2D)n.Direction).Angle > 180 &&
                ((Vector2D)n.Direction).Angle < 270).OrderBy(n => ((Vector2D)n.Direction).Angle).FirstOrDefault();
            // Punkt auf EdgeX(neuer Außenstab) berechnen        
            var secondaryPositionOuter = positionAndDirection.Position + (Vector2D)positionAndDirection.Direction * m.sr0_Factor * m.dm;

            var xy01 = 0.75 * m.dm;
            var part01 = m.y - m_c3;
            var startAReihen = new Vector2D(-m.x / 2 + m_c4, -m.y / 2 + m_c3);
            var neueElementPosOben = new Vector2D(-m_c4, 0);
            neueElementPosOben += startAReihen;
            // Working through these steps gives X = -x/2 and Y = y/2 + EdgeX.r − 0.75·dm.
            neueElementPosOben.Y += part01 + m.EdgeX.r - xy01;
            // The secondary rail is added only when the outer point is not above that position.
            if (secondaryPositionOuter.Y <= neueElementPosOben.Y)
            {
                list.Add(new PositionAndDirection(neueElementPosOben, 180)
                {
                    IsTypeOf = EPositionAndDirection.SecondaryRail,
                    SubCategory = 1
                });
            }
        }

        /// <summary>
        /// Treats two IPositionAndDirection items as equal when both their positions and their
        /// directions lie within 1e-4 of each other.
        /// </summary>
        private class DistinctPositionAndDirectionComparer : IEqualityComparer<IPositionAndDirection>
        {
            public bool Equals(IPositionAndDirection x, IPositionAndDirection y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x is null || y is null)
                {
                    return false;
                }

                // Both lengths must be below 1e-4. IsTypeOf and SubCategory play no part in the
                // comparison.
                return (x.Position - y.Position).Length < 0.0001 &&
                       ((Vector2D)x.Direction - (Vector2D)y.Direction).Length < 0.0001;
            }

            /// <summary>
            /// The hash is taken from IsTypeOf alone.
            /// </summary>
            public int GetHashCode(IPositionAndDirection obj) => obj.IsTypeOf.GetHashCode();
        }
    }
}
