/*
 * Produces the offset outline of a column at an internal wall corner. CreatePerimeter accepts only
 * wall-corner models and picks one of four corners from the directions of EdgeX and EdgeY. Only
 * the top-left case builds geometry directly, as two straight edges joined by an arc of radius ls.
 * The other three cases call that builder and then pass every section vector through a WPF matrix
 * that mirrors in x, mirrors in y, or turns by 180 degrees. The top-right and bottom-left cases
 * negate edge angles on the shared model before that call and negate them back after it, so the
 * model is altered while the top-left build runs.
 */
using System;
using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_InternalCorner : PerimeterStrategy_Base
    {
        public PerimeterStrategy_InternalCorner()
        {

        }

        /// <summary>
        /// Returns null for other model types, for locations other than a wall corner, when either
        /// edge is null, and for any direction pair not matched below.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var m = model as IColumnInternalCornerModel;
            if (m == null || m.EdgeType != EColumnLocation.WallCorner)
            {
                return null;
            }

            // X positive with Y negative is top-left, both positive is top-right, both negative is
            // bottom-left, and X negative with Y positive is bottom-right.
            if (m.EdgeX != null && m.EdgeY != null && m.EdgeX.Direction == EMathDirection.Positive && m.EdgeY.Direction == EMathDirection.Negative)
            {
                return this.CreatePerimeter_CornerTopLeft(m, ls);
            }
            else if (m.EdgeX != null && m.EdgeY != null && m.EdgeX.Direction == EMathDirection.Positive && m.EdgeY.Direction == EMathDirection.Positive)
            {
                return this.CreatePerimeter_CornerTopRight(m, ls);
            }
            else if (m.EdgeY != null && m.EdgeX != null && m.EdgeX.Direction == EMathDirection.Negative && m.EdgeY.Direction == EMathDirection.Negative)
            {
                return this.CreatePerimeter_CornerBottomLeft(m, ls);
            }
            else if (m.EdgeY != null && m.EdgeX != null && m.EdgeX.Direction == EMathDirection.Negative && m.EdgeY.Direction == EMathDirection.Positive)
            {
                return this.CreatePerimeter_CornerBottomRight(m, ls);
            }


            return null;
        }

        /// <summary>
        /// This method is virtual, so the three transformed corners reuse whatever a subclass
        /// builds here. With L = LengthOfInfluence and R = ReducedLengthOfInfluence, the horizontal
        /// edge lies at y = -(L/2+ls) and ends at x = L/2, and the vertical edge lies at x = L/2+ls
        /// and starts at y = -L/2; each is R long. For example, L=2, R=1.5 and ls=0.3 give
        /// (-0.5,-1.3) to (1,-1.3) and (1.3,-1) to (1.3,0.5).
        /// </summary>
        protected virtual IPerimeter CreatePerimeter_CornerTopLeft(IColumnInternalCornerModel model, double ls)
        {
            var geom = new Perimeter();

            double start = model.LengthOfInfluence / 2;
            double offset = model.LengthOfInfluence / 2;

            LineSection line;
            line = new LineSection(start - model.ReducedLengthOfInfluence, -(offset + ls), start, -(offset + ls));
            geom.Sections.Add(line);

            // The arc center (start, -offset) is exactly ls from the first line's end and from the
            // second line's start. When ls is about zero the arc is skipped, because both line
            // ends then coincide at that center.
            if (ls > 0.0001)
            {
                var arc = new ArcSection(start, -offset, ls, -90, 0);
                geom.Sections.Add(arc);
            }


            var xx = start + ls;
            line = new LineSection(xx, -offset, xx, -offset + model.ReducedLengthOfInfluence);
            geom.Sections.Add(line);

            return geom;
        }

        private IPerimeter CreatePerimeter_CornerTopRight(IColumnInternalCornerModel model, double ls)
        {
            // The angles are negated only while the top-left build runs and are negated back right
            // after it.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            //Mirror the geometry created at the top left corner !!!

            var geome = this.CreatePerimeter_CornerTopLeft(model, ls);

            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // Matrix(-1,0,0,1,0,0) maps (x,y) to (-x,y). Line direction, start and end vectors and
            // arc center, start and end vectors all go through it.
            var tr = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);
            foreach (var item in geome.Sections)
            {
                if (item is ILineSection)
                {
                    var line = item as ILineSection;
                    SellaVia.Math.Extensions.TransformVector2D(tr, (SellaVia.Math.Vector2D)line.DirectionVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, line.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, line.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arc = item as IArcSection;
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.CenterVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.EndVector);

                    // A mirror reverses the arc's turning sense, so start and end are exchanged to
                    // keep the sweep direction it had before the mirror.
                    var x = arc.StartVector.X;
                    var y = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = x;
                    arc.EndVector.Y = y;
                }
            }

            return geome;
        }

        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnInternalCornerModel model, double ls)
        {
            // Only the EdgeX angle is negated here, and only around the top-left build.
            model.EdgeX.Angle *= -1;

            var geome = this.CreatePerimeter_CornerTopLeft(model, ls);

            model.EdgeX.Angle *= -1;

            // Matrix(1,0,0,-1,0,0) maps (x,y) to (x,-y), a mirror across the x axis, so the arc
            // ends are exchanged below for the same reason as in the top-right case.
            var tr = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);
            foreach (var item in geome.Sections)
            {
                if (item is ILineSection)
                {
                    var line = item as ILineSection;
                    SellaVia.Math.Extensions.TransformVector2D(tr, (SellaVia.Math.Vector2D)line.DirectionVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, line.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, line.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arc = item as IArcSection;
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.CenterVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.EndVector);

                    var x = arc.StartVector.X;
                    var y = arc.StartVector.Y;
                    arc.StartVector.X = arc.EndVector.X;
                    arc.StartVector.Y = arc.EndVector.Y;
                    arc.EndVector.X = x;
                    arc.EndVector.Y = y;
                }
            }

            return geome;
        }

        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnInternalCornerModel model, double ls)
        {
            //Mirror the geometry created at the top left corner !!!
            var geome = this.CreatePerimeter_CornerTopLeft(model, ls);

            // Matrix(-1,0,0,-1,0,0) maps (x,y) to (-x,-y). This is a 180-degree turn rather than a
            // mirror, so orientation is kept and the arc ends stay in place; for example,
            // (1.3,0.5) becomes (-1.3,-0.5).
            var tr = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var item in geome.Sections)
            {
                if (item is ILineSection)
                {
                    var line = item as ILineSection;
                    SellaVia.Math.Extensions.TransformVector2D(tr, (SellaVia.Math.Vector2D)line.DirectionVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, line.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, line.EndVector);
                }
                else if (item is IArcSection)
                {
                    var arc = item as IArcSection;
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.CenterVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.StartVector);
                    SellaVia.Math.Extensions.TransformVector2D(tr, arc.EndVector);
                }
            }

            return geome;
        }
    }
}
