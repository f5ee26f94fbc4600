/*
 * Builds the perimeter of a circular column at a corner from arc and line sections that lie ls
 * outside the column radius, with the column centre at the origin. CreatePerimeter checks the
 * model and picks a corner from the directions of EdgeX and EdgeY. Only the top-left geometry is
 * computed directly. The other three corners call it and then mirror or rotate every section with
 * a matrix, and the two mirrored cases negate the edge angles on the passed model around that
 * call.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Windows.Media;

namespace RalroTia.Perimeter {
    internal class PerimeterStrategy_CircularCorner_u0 : PerimeterStrategy_Base {
        public PerimeterStrategy_CircularCorner_u0() : base() {
        }

        /// <summary>
        /// Returns null for a non-circular model, a location other than Corner, a missing edge, or
        /// a direction pair that no branch matches. For example, EdgeX Negative with EdgeY Positive
        /// goes to the bottom-right builder.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls) {
            if(!(model is IColumnCircleModel m)) {
                return null;
            }

            if(m.EdgeType != EColumnLocation.Corner) {
                return null;
            }

            if(m.EdgeX != null && m.EdgeY != null
                && m.EdgeX.Direction == EMathDirection.Positive
                && m.EdgeY.Direction == EMathDirection.Negative) {
                return CreatePerimeter_CornerTopLeft(m, ls);
            } else if(m.EdgeX != null && m.EdgeY != null
                && m.EdgeX.Direction == EMathDirection.Positive
                && m.EdgeY.Direction == EMathDirection.Positive) {
                return CreatePerimeter_CornerTopRight(m, ls);
            } else if(m.EdgeY != null && m.EdgeX != null
                && m.EdgeX.Direction == EMathDirection.Negative
                && m.EdgeY.Direction == EMathDirection.Negative) {
                return CreatePerimeter_CornerBottomLeft(m, ls);
            } else if(m.EdgeY != null && m.EdgeX != null
                && m.EdgeX.Direction == EMathDirection.Negative
                && m.EdgeY.Direction == EMathDirection.Positive) {
                return CreatePerimeter_CornerBottomRight(m, ls);
            }

            return null;
        }

        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnCircleModel model, double ls) {
            // An angle above 0.1 in magnitude on either edge selects the slanting construction.
            // Otherwise one arc of radius r + ls centred on 315 is returned, so Angle_u0 = 90
            // gives an arc from 270 to 360.
            if(Math.Abs(model.EdgeX.Angle) > 0.1 || Math.Abs(model.EdgeY.Angle) > 0.1) {
                return CreatePerimeter_SlantingCornerTopLeft(model, ls);
            }

            var p = new Perimeter();
            var r = model.Radius;

            var ads1 = new ArcSection(0, 0, r + ls, 315 - model.Angle_u0 / 2, 315 + model.Angle_u0 / 2);
            p.Sections.Add(ads1);
            return p;
        }

        /// <summary>
        /// For each edge, a line through a point r + |edge r| from the origin is tilted by the edge
        /// angle, and the foot of the perpendicular from the origin onto it is found. Each segment
        /// runs parallel to that perpendicular, from the edge line to a point offset r + ls along
        /// the edge direction through the origin. Because the perpendicular is at right angles to
        /// the direction, that end lies at radius r + ls, on the closing arc.
        /// </summary>
        private IPerimeter CreatePerimeter_SlantingCornerTopLeft(IColumnCircleModel model, double ls) {
            var p = new Perimeter();
            var r = model.Radius;

            Vector2D ergPKtPoint = new Vector2D(0, 0);

            Vector2D ergVonRPoint_RE = new Vector2D(-r - Math.Abs(model.EdgeY.r), 0);
            Vector2D ergVonRPoint_REWinkel = new Vector2D(-r - Math.Abs(model.EdgeY.r), 100);

            // The second point starts 100 above the first and is turned about it by EdgeY.Angle,
            // which gives the tilted left edge line.
            ergVonRPoint_REWinkel.RotateAt(model.EdgeY.Angle, ergVonRPoint_RE);

            UnitVector2D ergRichtungspunktrichtVektor_RE = new UnitVector2D(ergVonRPoint_REWinkel - ergVonRPoint_RE);

            Vector2D ergLotVektorWinkel_RE = VectorGeo.GetPlumbPointOnLine(ergVonRPoint_RE, ergVonRPoint_REWinkel, ergPKtPoint);

            // Reversing a copy of the foot and rescaling it to the foot's length yields the
            // negated foot, so b = a - foot, which is minus the direction times r + ls.
            Vector2D ergLotVektorWinkelNeg_RE = new Vector2D(ergLotVektorWinkel_RE);
            ergLotVektorWinkelNeg_RE.Normalize();
            ergLotVektorWinkelNeg_RE.Negate();
            ergLotVektorWinkelNeg_RE *= ergLotVektorWinkel_RE.Length;

            Vector2D a = ergLotVektorWinkel_RE - (Vector2D)ergRichtungspunktrichtVektor_RE * (ls + r);

            Vector2D b = a + ergLotVektorWinkelNeg_RE;

            LineSection ls1 = new LineSection(a.X, a.Y, b.X, b.Y);
            p.Sections.Add(ls1);

            // The EdgeX line is built the same way, but the offset goes forward along its
            // direction. With a zero angle the line is y = r + |EdgeX.r| with direction (1, 0), so
            // a = (r + ls, r + |EdgeX.r|) and b = (r + ls, 0).
            Vector2D erg_UEPt = new Vector2D(0, r + Math.Abs(model.EdgeX.r));
            Vector2D erg_UEPtWinkel = new Vector2D(100, r + Math.Abs(model.EdgeX.r));
            erg_UEPtWinkel.RotateAt(model.EdgeX.Angle, erg_UEPt);
            UnitVector2D erg_RE = new UnitVector2D(erg_UEPtWinkel - erg_UEPt);
            Vector2D erg_LPkt_RE = VectorGeo.GetPlumbPointOnLine(erg_UEPt, erg_UEPtWinkel, ergPKtPoint);

            ergLotVektorWinkelNeg_RE = new Vector2D(erg_LPkt_RE);
            ergLotVektorWinkelNeg_RE.Normalize();
            ergLotVektorWinkelNeg_RE.Negate();
            ergLotVektorWinkelNeg_RE *= erg_LPkt_RE.Length;

            a = erg_LPkt_RE + (Vector2D)erg_RE * (ls + r);

            b = a + ergLotVektorWinkelNeg_RE;

            LineSection ls2 = new LineSection(a.X, a.Y, b.X, b.Y);
            p.Sections.Add(ls2);

            // The arc runs from the angle of the EdgeY segment's end to the angle of the EdgeX
            // segment's end.
            ArcSection ls3 = new ArcSection(0, 0, r + ls, ls1.EndVector.Angle, ls2.EndVector.Angle);
            p.Sections.Add(ls3);

            return p;
        }

        /// <summary>
        /// Mirrors the top-left result across the y axis. The mirror flips the sense of angles, so
        /// the edge angles are negated before the call and restored after it, which leaves the
        /// model as it was passed.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopRight(IColumnCircleModel model, double ls) {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var p = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            var rotM = new Matrix(-1, 0, 0, 1, 0, 0);
            foreach(var s in p.Sections) {
                if(s is ILineSection) {
                    var line = s as ILineSection;
                    rotM.TransformVector2D(line.DirectionVector);
                    rotM.TransformVector2D(line.StartVector);
                    rotM.TransformVector2D(line.EndVector);
                } else if(s is IArcSection) {
                    var ams = s as IArcSection;
                    rotM.TransformVector2D(ams.CenterVector);
                    rotM.TransformVector2D(ams.StartVector);
                    rotM.TransformVector2D(ams.EndVector);

                    // A mirror reverses the direction of travel along an arc, so start and end are
                    // swapped to keep the arc's original sense.
                    var t = ams.StartVector.X;
                    var u = ams.StartVector.Y;
                    ams.StartVector.X = ams.EndVector.X;
                    ams.StartVector.Y = ams.EndVector.Y;
                    ams.EndVector.X = t;
                    ams.EndVector.Y = u;
                }
            }
            return p;
        }

        /// <summary>
        /// Same steps as the top-right case, with a mirror across the x axis instead.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnCircleModel model, double ls) {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var p = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            var rotM = new Matrix(1, 0, 0, -1, 0, 0);
            foreach(var s in p.Sections) {
                if(s is ILineSection) {
                    var line = s as ILineSection;
                    rotM.TransformVector2D(line.DirectionVector);
                    rotM.TransformVector2D(line.StartVector);
                    rotM.TransformVector2D(line.EndVector);
                } else if(s is IArcSection) {
                    var ams = s as IArcSection;
                    rotM.TransformVector2D(ams.CenterVector);
                    rotM.TransformVector2D(ams.StartVector);
                    rotM.TransformVector2D(ams.EndVector);

                    var t = ams.StartVector.X;
                    var u = ams.StartVector.Y;
                    ams.StartVector.X = ams.EndVector.X;
                    ams.StartVector.Y = ams.EndVector.Y;
                    ams.EndVector.X = t;
                    ams.EndVector.Y = u;
                }
            }
            return p;
        }

        /// <summary>
        /// A half turn keeps the sense of angles and arcs, so here the edge angles are not negated
        /// and the arc ends are not swapped.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnCircleModel model, double ls) {
            var p = CreatePerimeter_CornerTopLeft(model, ls);

            var rotM = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach(var s in p.Sections) {
                if(s is ILineSection) {
                    var line = s as ILineSection;
                    rotM.TransformVector2D(line.DirectionVector);
                    rotM.TransformVector2D(line.StartVector);
                    rotM.TransformVector2D(line.EndVector);
                } else if(s is IArcSection) {
                    var ams = s as IArcSection;
                    rotM.TransformVector2D(ams.CenterVector);
                    rotM.TransformVector2D(ams.StartVector);
                    rotM.TransformVector2D(ams.EndVector);
                }
            }
            return p;
        }
    }
}
