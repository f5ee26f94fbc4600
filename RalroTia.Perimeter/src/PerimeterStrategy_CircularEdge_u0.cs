/*
 * Builds the perimeter of a circular column standing on one straight edge, as arcs ls outside the
 * radius with the column centre at the origin. CreatePerimeter reads the location and the edges
 * from InnerPerimeterAdditionalProperties and dispatches on which single edge is set and on its
 * direction. Only the top case is constructed directly. Bottom, left and right take that result
 * and turn each section's vectors with a rotation matrix.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Windows.Media;

namespace RalroTia.Perimeter {
    internal class PerimeterStrategy_CircularEdge_u0 : PerimeterStrategy_Base {
        public PerimeterStrategy_CircularEdge_u0() : base() {
        }

        /// <summary>
        /// Returns null unless the model is a circular column at an Edge, exactly one edge
        /// is set, and its direction is Left or Right.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls) {
            if(!(model is IColumnCircleModel m)) {
                return null;
            }

            if(m.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge) {
                return null;
            }

            // EdgeX Positive maps to top and EdgeX Negative to bottom. EdgeY Negative maps to left
            // and EdgeY Positive to right. Having both edges set, or neither, falls through to
            // null.
            if(m.InnerPerimeterAdditionalProperties.EdgeX != null && m.InnerPerimeterAdditionalProperties.EdgeY == null) {
                if(m.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive) {
                    return CreatePerimeter_EdgeTop(m, ls);
                } else if(m.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative) {
                    return CreatePerimeter_EdgeBottom(m, ls);
                }
            } else if(m.InnerPerimeterAdditionalProperties.EdgeY != null && m.InnerPerimeterAdditionalProperties.EdgeX == null) {
                if(m.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative) {
                    return CreatePerimeter_EdgeLeft(m, ls);
                } else if(m.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive) {
                    return CreatePerimeter_EdgeRight(m, ls);
                }
            }

            return null;
        }

        /// <summary>
        /// Builds two arcs of radius r + ls about the origin, split at 270 so that each covers half
        /// of Angle_u0. For example, Angle_u0 = 180 gives one arc from 180 to 270 and one from 270
        /// to 360.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop(IColumnCircleModel model, double ls) {
            var p = new Perimeter();
            var r = model.Radius;

            var ads1 = new ArcSection(0, 0, r + ls, 270 - model.Angle_u0 / 2, 270);
            p.Sections.Add(ads1);
            ads1 = new ArcSection(0, 0, r + ls, 270, 270 + model.Angle_u0 / 2);
            p.Sections.Add(ads1);

            return p;
        }

        /// <summary>
        /// Works like the slanting corner construction, but on one edge. From the foot of the
        /// perpendicular onto the tilted EdgeX line, one segment is offset r + ls backward and one
        /// forward along the line. The ends of both segments lie at radius r + ls, and the arc
        /// joins those ends.
        /// </summary>
        private IPerimeter CreatePerimeter_SlantingEdgeTop(IColumnCircleModel model, double ls) {
            var p = new Perimeter();
            var r = model.Radius;

            Vector2D ergPKtPoint = new Vector2D(0, 0);

            Vector2D ergVonRPoint_RE = new Vector2D(0, r + Math.Abs(model.EdgeX.r));
            Vector2D ergVonRPoint_REWinkel = new Vector2D(100, r + Math.Abs(model.EdgeX.r));

            ergVonRPoint_REWinkel.RotateAt(model.EdgeX.Angle, ergVonRPoint_RE);

            UnitVector2D ergRichtungspunktrichtVektor_RE = new UnitVector2D(ergVonRPoint_REWinkel - ergVonRPoint_RE);

            Vector2D ergLotVektorWinkel_RE = VectorGeo.GetPlumbPointOnLine(ergVonRPoint_RE, ergVonRPoint_REWinkel, ergPKtPoint);

            Vector2D ergLotVektorWinkelNeg_RE = new Vector2D(ergLotVektorWinkel_RE);
            ergLotVektorWinkelNeg_RE.Normalize();
            ergLotVektorWinkelNeg_RE.Negate();
            ergLotVektorWinkelNeg_RE *= ergLotVektorWinkel_RE.Length;

            Vector2D a = ergLotVektorWinkel_RE - (Vector2D)ergRichtungspunktrichtVektor_RE * (ls + r);

            Vector2D b = a + ergLotVektorWinkelNeg_RE;

            LineSection ls1 = new LineSection(a.X, a.Y, b.X, b.Y);
            p.Sections.Add(ls1);

            // Same foot as before, but offset forward, so this segment is the mirror partner of
            // the first one on the other side of the perpendicular.
            a = ergLotVektorWinkel_RE + (Vector2D)ergRichtungspunktrichtVektor_RE * (ls + r);

            b = a + ergLotVektorWinkelNeg_RE;

            LineSection ls2 = new LineSection(a.X, a.Y, b.X, b.Y);
            p.Sections.Add(ls2);

            ArcSection ls3 = new ArcSection(0, 0, r + ls, ls1.EndVector.Angle, ls2.EndVector.Angle);
            p.Sections.Add(ls3);

            return p;
        }

        private IPerimeter CreatePerimeter_EdgeBottom(IColumnCircleModel model, double ls) {
            var p = CreatePerimeter_EdgeTop(model, ls);

            // A half turn about the origin. Rotations keep the sense of each arc, so unlike the
            // mirrored corner cases no start and end swap is needed.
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

        private IPerimeter CreatePerimeter_EdgeLeft(IColumnCircleModel model, double ls) {
            var p = CreatePerimeter_EdgeTop(model, ls);

            // Matrix is a value type, so Rotate(90) changes only this local copy, making it a
            // quarter turn given in degrees.
            var rotM = Matrix.Identity;
            rotM.Rotate(90);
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

        private IPerimeter CreatePerimeter_EdgeRight(IColumnCircleModel model, double ls) {
            var p = CreatePerimeter_EdgeTop(model, ls);

            var rotM = Matrix.Identity;
            rotM.Rotate(90);
            // Composing the half turn with the quarter turn gives a three-quarter turn, which
            // moves the top result to the right side.
            rotM = new Matrix(-1, 0, 0, -1, 0, 0) * rotM;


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
