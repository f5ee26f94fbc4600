/*
 * Builds the perimeter around a wall end from straight lines and corner arcs set ls outside a
 * Wallthickness by LengthOfInfluence rectangle centred on the origin. CreatePerimeter requires a
 * wall-end model with exactly one edge set and dispatches on that edge's direction. Only the top
 * case is constructed directly. The other three take its result and turn each section with a
 * rotation matrix, so overriding the virtual top builder changes all four.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Windows.Media;

namespace RalroTia.Perimeter {
    internal class PerimeterStrategy_Wallend : PerimeterStrategy_Base {
        public PerimeterStrategy_Wallend() : base() {
        }

        /// <summary>
        /// Returns null unless the model is a wall-end model at a WallEnd, exactly one of EdgeX
        /// or EdgeY is set, and that edge's direction is Positive or Negative.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls) {
            if(!(model is IColumnWallendModel m)) {
                return null;
            }

            if(m.EdgeType != EColumnLocation.WallEnd) {
                return null;
            }

            // EdgeX Positive maps to top and EdgeX Negative to bottom. EdgeY Negative maps to left
            // and EdgeY Positive to right.
            if(m.EdgeX != null && m.EdgeY == null) {
                if(m.EdgeX.Direction == EMathDirection.Positive) {
                    return CreatePerimeter_EdgeTop(m, ls);
                } else if(m.EdgeX.Direction == EMathDirection.Negative) {
                    return CreatePerimeter_EdgeBottom(m, ls);
                }
            } else if(m.EdgeY != null && m.EdgeX == null) {
                if(m.EdgeY.Direction == EMathDirection.Negative) {
                    return CreatePerimeter_EdgeLeft(m, ls);
                } else if(m.EdgeY.Direction == EMathDirection.Positive) {
                    return CreatePerimeter_EdgeRight(m, ls);
                }
            }

            return null;
        }

        /// <summary>
        /// ht and hli are half the wall thickness and half the length of influence, so the wall
        /// rectangle spans x from -ht to ht and y from -hli to hli.
        /// </summary>
        protected virtual IPerimeter CreatePerimeter_EdgeTop(IColumnWallendModel model, double ls) {
            var p = new Perimeter();

            var ht = model.Wallthickness / 2;
            var hli = model.LengthOfInfluence / 2;

            // If the reduced thickness equals the full thickness within 0.0001, one continuous
            // line crosses the wall end. Otherwise two pieces of length hrt are kept at the outer
            // ends with a gap between them. For example, thickness 30 and reduced 20 give ht = 15
            // and hrt = 10, so the pieces run from -15 to -5 and from 5 to 15, leaving a gap of
            // width 10.
            bool bPerimeterIsFlat = Math.Abs(model.Wallthickness - model.ReducedWallthickness) < 0.0001;
            bool bCreateEdge = true;

            LineSection ls1;
            if(bPerimeterIsFlat) {
                var y = -(hli + ls);
                ls1 = new LineSection(-ht, y, ht, y);
                p.Sections.Add(ls1);
            } else {
                var hrt = model.ReducedWallthickness / 2;
                var y = -(hli + ls);
                ls1 = new LineSection(-ht, y, -ht + hrt, y);
                p.Sections.Add(ls1);
                ls1 = new LineSection(ht - hrt, y, ht, y);
                p.Sections.Add(ls1);
            }
            if(bCreateEdge) {
                // The side lines sit ls outside the wall faces at x = ±(ht + ls) and rise from y =
                // -hli by ReducedLengthOfInfluence.
                var x1 = -(ht + ls);
                ls1 = new LineSection(x1, -hli, x1, -hli + model.ReducedLengthOfInfluence);
                p.Sections.Add(ls1);
                x1 = -x1;
                ls1 = new LineSection(x1, -hli, x1, -hli + model.ReducedLengthOfInfluence);
                p.Sections.Add(ls1);
            }
            // Quarter arcs of radius ls about the two lower rectangle corners link the pieces. The
            // left arc runs from (-ht - ls, -hli), where the side line starts, to (-ht, -hli -
            // ls), where the bottom line starts. The right arc mirrors this, running from (ht,
            // -hli - ls) to (ht + ls, -hli).
            var as1 = new ArcSection(-ht, -hli, ls, 180, 270);
            p.Sections.Add(as1);
            as1 = new ArcSection(ht, -hli, ls, -90, 0);
            p.Sections.Add(as1);
            return p;
        }

        private IPerimeter CreatePerimeter_EdgeBottom(IColumnWallendModel model, double ls) {
            var p = CreatePerimeter_EdgeTop(model, ls);

            // A half turn about the origin. It keeps each arc's sense, so start and end stay as
            // they are.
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

        private IPerimeter CreatePerimeter_EdgeLeft(IColumnWallendModel model, double ls) {
            var p = CreatePerimeter_EdgeTop(model, ls);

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

        private IPerimeter CreatePerimeter_EdgeRight(IColumnWallendModel model, double ls) {
            var p = CreatePerimeter_EdgeTop(model, ls);

            var rotM = Matrix.Identity;
            rotM.Rotate(90);
            // The half turn composed with the quarter turn gives a three-quarter turn overall.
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
