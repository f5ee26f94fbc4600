/*
 * Builds the plan-view geometry of a slab around a column. A subclass supplies the base
 * SlabPlanGeometry through CreateGeometry, and Create then adds to that same object in a fixed
 * order. It mirrors the slab's dimension lines to match the edge directions, then adds contour,
 * shadow, tangent and dimension geometry for each opening. It adds virtual openings only when
 * ShowVirtualOpenings is set, and a thickness-change line when the slab is not constant. All of
 * these steps read the one IGeometryModel given to the constructor.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Geometry
{
    internal abstract class SlabBaseStrategy
    {
        /// <summary>
        /// Source of every input used below: slab, edges, real and virtual openings, and column
        /// bounds.
        /// </summary>
        protected IGeometryModel m_GeometryModel;
        /// <summary>
        /// Subclass hook called first by Create; Create casts the result with "as
        /// SlabPlanGeometry", so every later step expects that concrete type.
        /// </summary>
        protected abstract ISlabPlanGeometry CreateGeometry();
        protected int _minHeight = -25;
        protected int _maxHeight = 25;
        protected int _slicesLength = 100;
        protected double m_dm_x_6;

        public SlabBaseStrategy(IGeometryModel geometryModel)
        {
            m_GeometryModel = geometryModel;
        }

        public double dm_x_6
        {
            get { return m_dm_x_6; }
            set { m_dm_x_6 = value; }
        }


        /// <summary>
        /// Read only by Create; when true, the model's VirtualOpenings list is drawn after the real
        /// openings, into the same Openings collection.
        /// </summary>
        public bool ShowVirtualOpenings { get; set; }

        /// <summary>
        /// Step order matters: the slab's own dimension lines are mirrored before any opening is
        /// added, and each opening keeps its dimension lines in its own OpeningPlanGeometry rather
        /// than in geo.DimensionLines.
        /// </summary>
        public ISlabPlanGeometry Create()
        {
            SlabPlanGeometry geo = CreateGeometry() as SlabPlanGeometry;

            TransformDimLines(geo);
            CreateOpeningsGeometries(geo);

            if (ShowVirtualOpenings)
            {
                CreateVirtualOpeningsGeometries(geo);
            }

            // A non-constant slab changes thickness somewhere, so only then is the split line
            // added.
            if (!m_GeometryModel.Slab.IsConstant)
            {
                CreateChangeInSlabDepthLine(geo);
            }

            return geo;
        }

        protected void TransformDimLines(SlabPlanGeometry geo)
        {

            // Since && binds tighter than ||, this returns when geo is null or when both edges are
            // missing; with only one edge present the other axis keeps factor 1.
            if (geo == null || m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY == null)
            {
                return;
            }

            // kx flips x when EdgeY runs in a direction other than Negative, and ky flips y when
            // EdgeX runs in a direction other than Positive. A missing edge keeps its axis as it is (factor 1).
            int kx = m_GeometryModel.EdgeY == null || m_GeometryModel.EdgeY.Direction == EMathDirection.Negative ? 1 : -1;
            int ky = m_GeometryModel.EdgeX == null || m_GeometryModel.EdgeX.Direction == EMathDirection.Positive ? 1 : -1;

            // A pure scale matrix with no translation, so points are mirrored about the axes
            // through the origin. For example, kx = -1 and ky = 1 turn (3, 2) into (-3, 2).
            Matrix plan = new Matrix(kx, 0, 0, ky, 0, 0);
            foreach (IDimensionLineGeometry line in geo.DimensionLines)
            {
                plan.TransformVector2D(line.Start);
                plan.TransformVector2D(line.End);

                var dimLine = line as DimensionLine;
                // kx and ky are each 1 or -1, so they differ only when exactly one axis is
                // flipped. A single mirror reverses the line's direction, so Swap is called; with
                // two flips or none, the direction is kept.
                if (Math.Abs(kx - ky) > 0.0001)
                {
                    dimLine.Swap();
                }
            }

        }

        private void CreateOpeningsGeometries(SlabPlanGeometry geo)
        {
            // Virtual openings are left out here and drawn only by
            // CreateVirtualOpeningsGeometries, so they cannot appear twice. Shapes other than
            // Rectangular and Circular get no geometry.
            foreach (IOpeningModel opening in m_GeometryModel.Openings.Where(n => n.OpeningType != EOpeningType.Virtual))
            {
                switch (opening.Shape)
                {
                    case EOpeningShape.Rectangular:
                        CreateRectangularOpeningGeometry(geo, opening);
                        break;
                    case EOpeningShape.Circular:
                        CreateCriclarOpeningGeometry(geo, opening);
                        break;
                }
            }
        }

        /// <summary>
        /// Same shape dispatch as for real openings, but over the separate VirtualOpenings
        /// collection; any shape other than Rectangular or Circular is again skipped.
        /// </summary>
        private void CreateVirtualOpeningsGeometries(SlabPlanGeometry geo)
        {
            foreach (IOpeningModel opening in m_GeometryModel.VirtualOpenings)
            {
                switch (opening.Shape)
                {
                    case EOpeningShape.Rectangular:
                        CreateRectangularOpeningGeometry(geo, opening);
                        break;
                    case EOpeningShape.Circular:
                        CreateCriclarOpeningGeometry(geo, opening);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a circle of radius dx / 2 (dy is ignored), a crescent shadow, up to two tangent
        /// polylines and three dimension lines, then appends the result to slabGeo.Openings.
        /// </summary>
        private void CreateCriclarOpeningGeometry(SlabPlanGeometry slabGeo, IOpeningModel opening)
        {
            OpeningPlanGeometry geometry = new OpeningPlanGeometry(opening.Shape, opening.Index) { Model = opening };
            // Virtual openings carry only Model; the Opening link is copied for real openings
            // only.
            if (opening.OpeningType != EOpeningType.Virtual)
            {
                geometry.Opening = opening.Opening;
            }

            Polygon polygon = new Polygon();
            var r = opening.dx / 2;
            //Contorno
            int GAP = 32;
            // 32 steps of 360 / 32 = 11.25, so i runs 0..31 and the last point sits one step short
            // of the first; the polygon does not repeat its start point.
            double angle = 360.0 / GAP;
            for (int i = 0; i < GAP; i++)
            {
                // The point is rotated while it is still relative to the center and is moved to
                // the center only afterwards.
                var circlePoint = new Vector2D(r, 0);
                circlePoint.Rotate(i * angle);
                circlePoint.Translate(opening.Center.X, opening.Center.Y);
                polygon.Points.Add(circlePoint);
            }
            geometry.Contour = polygon;

            polygon = new Polygon();
            Vector2D ccOpening = new Vector2D(opening.Center.X, opening.Center.Y);
            // The inner arc's center is shifted right and down by a tenth of the radius; r = 50
            // gives a shift of 5.
            var ccSombra = new Vector2D(opening.Center.X + r / 10, opening.Center.Y - r / 10);

            // With x = sin and y = cos, angles 225 to 405 inclusive (181 points) trace the outer
            // half circle from lower-left, through left and top, to upper-right.
            for (double i = 225; i <= 405; i++)
            {
                polygon.Points.Add(new Vector2D(Math.Sin(i * Math.PI / 180) * r + ccOpening.X,
                    Math.Cos(i * Math.PI / 180) * r + ccOpening.Y));
            }
            // Walks back from 29 to -120 (150 points) around the shifted center, from upper-right
            // through top and left to lower-left. The two arcs together close a crescent along the
            // upper-left rim.
            for (double i = 29; i >= -120; i += -1)
            {
                var raio = r;

                polygon.Points.Add(new Vector2D(Math.Sin(i * Math.PI / 180) * raio + ccSombra.X,
                    Math.Cos(i * Math.PI / 180) * raio + ccSombra.Y));
            }

            geometry.InnerShadow = polygon;

            // The tangent is the model's start and end points, plus a third point when
            // LengthOutTangent1 is longer than the end point's distance from the origin.
            if (opening.Tangent1 != null)
            {
                Polyline tangente = new Polyline();
                tangente.Points.Add(new Vector2D(opening.Tangent1.StartVector));
                tangente.Points.Add(new Vector2D(opening.Tangent1.EndVector));

                if (opening.LengthOutTangent1 > opening.Tangent1.EndVector.Length)
                {
                    // The extra point is DirectionVector scaled from the origin, not from the end
                    // point. For example, with an end point 300 from the origin and
                    // LengthOutTangent1 400, the point lies 400 along the direction.
                    var tan = ((Vector2D)opening.Tangent1.DirectionVector) * opening.LengthOutTangent1;
                    tangente.Points.Add(new Vector2D(tan));
                }

                geometry.Tangente1 = tangente;
            }

            // Same rule as Tangent1, using LengthOutTangent2.
            if (opening.Tangent2 != null)
            {

                Polyline tangente = new Polyline();
                tangente.Points.Add(new Vector2D(opening.Tangent2.StartVector));
                tangente.Points.Add(new Vector2D(opening.Tangent2.EndVector));

                if (opening.LengthOutTangent2 > opening.Tangent2.EndVector.Length)
                {
                    var tan = ((Vector2D)opening.Tangent2.DirectionVector) * opening.LengthOutTangent2;
                    tangente.Points.Add(new Vector2D(tan));
                }

                geometry.Tangente2 = tangente;
            }


            // Shape is always Circular here, so these conditions pick the circular distances. The third
            // line is the diameter; the rectangle uses its width and height instead.
            DimensionLine line = CreateDimensionLine(opening, opening.Shape == EOpeningShape.Rectangular ? EIdentifier.RectangularOpeningDistanceHorizontal : EIdentifier.CircularOpeningDistanceHorizontal);
            geometry.DimensionLines.Add(line);
            DimensionLine line1 = CreateDimensionLine(opening, opening.Shape == EOpeningShape.Rectangular ? EIdentifier.RectangularOpeningDistanceVertical : EIdentifier.CircularOpeningDistanceVertical);
            geometry.DimensionLines.Add(line1);
            // The diameter line is laid out by CreateDimensionLine in the same quadrant-dependent
            // way as the width line.
            DimensionLine line2 = CreateDimensionLine(opening, EIdentifier.OpeningDiameter);
            geometry.DimensionLines.Add(line2);
            slabGeo.Openings.Add(geometry);
        }

        /// <summary>
        /// Same structure as the circular case, but with a four-corner contour, an L-shaped shadow
        /// and four dimension lines (two distances, width and height).
        /// </summary>
        private void CreateRectangularOpeningGeometry(SlabPlanGeometry slabGeo, IOpeningModel opening)
        {
            OpeningPlanGeometry geometry = new OpeningPlanGeometry(opening.Shape, opening.Index) { Model = opening };
            if (opening.OpeningType != EOpeningType.Virtual)
            {
                geometry.Opening = opening.Opening;
            }

            Polygon polygon = new Polygon();
            // Half sizes, so the corners are built around the origin and then moved to the center.
            double dxOpening = opening.dx / 2;
            double dyOpening = opening.dy / 2;

            //Contorno
            polygon.Points.Add(new Vector2D(-dxOpening, -dyOpening));
            polygon.Points.Add(new Vector2D(dxOpening, -dyOpening));
            polygon.Points.Add(new Vector2D(dxOpening, dyOpening));
            polygon.Points.Add(new Vector2D(-dxOpening, dyOpening));

            // Each corner is shifted by the opening center. For example, dx 200 and dy 100 at
            // center (-300, 200) give corners from (-400, 150) to (-200, 250).
            foreach (Vector2D p in polygon.Points)
            {
                p.Translate(opening.Center.X, opening.Center.Y);
            }


            geometry.Contour = polygon;

            polygon = new Polygon();
            // The shadow thickness is a tenth of the smaller side. For example, 200 x 100 gives
            // halves 100 and 50, so shadowK = 10.
            double shadowK = Math.Min(dxOpening / 5, dyOpening / 5);
            polygon.Points.Add(new Vector2D(-dxOpening, -dyOpening));
            // With those numbers the points are (-100,-50), (-99,-50), (-90,40), (100,49),
            // (100,50), (-100,50) before translation. The shadow is a band along the left and top
            // edges, 1 unit wide at its far ends and shadowK wide at the inner corner; the 1 is an
            // absolute unit and is not scaled.
            polygon.Points.Add(new Vector2D((-dxOpening + 1), -dyOpening));
            polygon.Points.Add(new Vector2D((-dxOpening + shadowK), dyOpening - shadowK));
            polygon.Points.Add(new Vector2D(dxOpening, dyOpening - 1));
            polygon.Points.Add(new Vector2D(dxOpening, dyOpening));
            polygon.Points.Add(new Vector2D(-dxOpening, dyOpening));

            foreach (Vector2D p in polygon.Points)
            {
                p.Translate(opening.Center.X, opening.Center.Y);
            }

            geometry.InnerShadow = polygon;

            // Tangents follow the same three-point rule as in the circular case.
            if (opening.Tangent1 != null)
            {
                Polyline tangente = new Polyline();
                tangente.Points.Add(new Vector2D(opening.Tangent1.StartVector));
                tangente.Points.Add(new Vector2D(opening.Tangent1.EndVector));

                if (opening.LengthOutTangent1 > opening.Tangent1.EndVector.Length)
                {
                    var tan = ((Vector2D)opening.Tangent1.DirectionVector) * opening.LengthOutTangent1;
                    tangente.Points.Add(new Vector2D(tan));
                }

                geometry.Tangente1 = tangente;
            }

            if (opening.Tangent2 != null)
            {
                Polyline tangente = new Polyline();
                tangente.Points.Add(new Vector2D(opening.Tangent2.StartVector));
                tangente.Points.Add(new Vector2D(opening.Tangent2.EndVector));

                if (opening.LengthOutTangent2 > opening.Tangent2.EndVector.Length)
                {
                    var tan = ((Vector2D)opening.Tangent2.DirectionVector) * opening.LengthOutTangent2;
                    tangente.Points.Add(new Vector2D(tan));
                }

                geometry.Tangente2 = tangente;
            }


            // Shape is always Rectangular here, so the rectangular distance identifiers are
            // chosen; width and height replace the circle's diameter.
            DimensionLine line = CreateDimensionLine(opening, opening.Shape == EOpeningShape.Rectangular ? EIdentifier.RectangularOpeningDistanceHorizontal : EIdentifier.CircularOpeningDistanceHorizontal);
            geometry.DimensionLines.Add(line);
            DimensionLine line1 = CreateDimensionLine(opening, opening.Shape == EOpeningShape.Rectangular ? EIdentifier.RectangularOpeningDistanceVertical : EIdentifier.CircularOpeningDistanceVertical);
            geometry.DimensionLines.Add(line1);
            DimensionLine line2 = CreateDimensionLine(opening, EIdentifier.OpeningWidth);
            geometry.DimensionLines.Add(line2);
            DimensionLine line3 = CreateDimensionLine(opening, EIdentifier.OpeningHeight);
            geometry.DimensionLines.Add(line3);

            slabGeo.Openings.Add(geometry);
        }

        /// <summary>
        /// Every line is tagged with the opening index and starts editable at Distance 70. The two
        /// distance lines are raised to 250. Their endpoints depend on the quadrant of the opening
        /// center.
        /// </summary>
        private DimensionLine CreateDimensionLine(IOpeningModel opening, EIdentifier id)
        {
            DimensionLine line = new DimensionLine(id);
            line.Tag = opening.Index;
            line.Distance = 70;
            line.IsEditable = true;

            // Half the rectangle's height, or the circle's radius (for a circle, dx / 2 serves as
            // both half sizes).
            double dy = opening.Shape == EOpeningShape.Rectangular ? opening.dy / 2 : opening.dx / 2;
            // The four quadrant tests are mutually exclusive and cover every center, so exactly
            // one block runs. A center on an axis counts as non-negative. Any id not listed leaves
            // Start and End as the constructor set them.
            if (opening.Center.X < 0 && opening.Center.Y >= 0)
            {
                switch (id)
                {
                    case EIdentifier.RectangularOpeningDistanceHorizontal:
                    case EIdentifier.CircularOpeningDistanceHorizontal:
                        // The horizontal distance runs from the y-axis to the center x along the
                        // opening's outer edge (top above the x-axis, bottom below). Above the
                        // axis it runs right to left. Example: center (-300, 200) with half height
                        // 50 gives (0, 250) to (-300, 250).
                        line.Start = new Vector2D(0, opening.Center.Y + dy);
                        line.End = new Vector2D(opening.Center.X, opening.Center.Y + dy);
                        line.Distance = 250;
                        break;
                    case EIdentifier.RectangularOpeningDistanceVertical:
                    case EIdentifier.CircularOpeningDistanceVertical:
                        // The vertical distance runs along the left edge for centers left of the
                        // y-axis, always downward. With the same example, it runs from (-400, 200)
                        // to (-400, 0).
                        line.Start = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y);
                        line.End = new Vector2D(opening.Center.X - opening.dx / 2, 0);
                        line.Distance = 250;
                        break;
                    case EIdentifier.OpeningWidth:
                        // Width is measured along the top edge from right to left. With the
                        // example, it runs from (-200, 250) to (-400, 250).
                        line.Start = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y + dy);
                        line.End = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y + dy);
                        break;
                    case EIdentifier.OpeningHeight:
                        // Height is measured on the left edge from top to bottom, which gives
                        // (-400, 250) to (-400, 150) in the example.
                        line.Start = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y + dy);
                        line.End = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y - dy);
                        break;
                    case EIdentifier.OpeningDiameter:
                        // The diameter sits on the circle's top tangent line, dx / 2 above the
                        // center, which equals dy for a circle.
                        line.Start = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y + opening.dx / 2);
                        line.End = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y + opening.dx / 2);
                        break;
                    default:
                        break;
                }
            }

            // Below the x-axis, horizontal lines use the bottom edge and run left to right; the
            // vertical distance still runs downward, from the axis to the center.
            if (opening.Center.X < 0 && opening.Center.Y < 0)
            {
                switch (id)
                {
                    case EIdentifier.RectangularOpeningDistanceHorizontal:
                    case EIdentifier.CircularOpeningDistanceHorizontal:
                        line.Start = new Vector2D(opening.Center.X, opening.Center.Y - dy);
                        line.End = new Vector2D(0, opening.Center.Y - dy);
                        line.Distance = 250;
                        break;
                    case EIdentifier.RectangularOpeningDistanceVertical:
                    case EIdentifier.CircularOpeningDistanceVertical:
                        line.Start = new Vector2D(opening.Center.X - opening.dx / 2, 0);
                        line.End = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y);
                        line.Distance = 250;
                        break;
                    case EIdentifier.OpeningWidth:
                        line.Start = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y - dy);
                        line.End = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y - dy);
                        break;
                    case EIdentifier.OpeningHeight:
                        line.Start = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y + dy);
                        line.End = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y - dy);
                        break;
                    case EIdentifier.OpeningDiameter:
                        line.Start = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y - dy);
                        line.End = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y - dy);
                        break;
                    default:
                        break;
                }
            }

            // Right of the y-axis, vertical lines use the right edge and run upward; above the
            // x-axis, horizontal lines still run right to left.
            if (opening.Center.X >= 0 && opening.Center.Y >= 0)
            {
                switch (id)
                {
                    case EIdentifier.RectangularOpeningDistanceHorizontal:
                    case EIdentifier.CircularOpeningDistanceHorizontal:
                        line.Start = new Vector2D(opening.Center.X, opening.Center.Y + dy);
                        line.End = new Vector2D(0, opening.Center.Y + dy);
                        line.Distance = 250;
                        break;
                    case EIdentifier.RectangularOpeningDistanceVertical:
                    case EIdentifier.CircularOpeningDistanceVertical:
                        line.Start = new Vector2D(opening.Center.X + opening.dx / 2, 0);
                        line.End = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y);
                        line.Distance = 250;
                        break;
                    case EIdentifier.OpeningWidth:
                        line.Start = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y + dy);
                        line.End = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y + dy);
                        break;
                    case EIdentifier.OpeningHeight:
                        line.Start = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y - dy);
                        line.End = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y + dy);
                        break;
                    case EIdentifier.OpeningDiameter:
                        line.Start = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y + dy);
                        line.End = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y + dy);
                        break;
                    default:
                        break;
                }
            }

            // Lower-right quadrant: bottom edge, left-to-right horizontals, and upward verticals
            // on the right edge.
            if (opening.Center.X >= 0 && opening.Center.Y < 0)
            {
                switch (id)
                {
                    case EIdentifier.RectangularOpeningDistanceHorizontal:
                    case EIdentifier.CircularOpeningDistanceHorizontal:
                        line.Start = new Vector2D(0, opening.Center.Y - dy);
                        line.End = new Vector2D(opening.Center.X, opening.Center.Y - dy);
                        line.Distance = 250;
                        break;
                    case EIdentifier.RectangularOpeningDistanceVertical:
                    case EIdentifier.CircularOpeningDistanceVertical:
                        line.Start = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y);
                        line.End = new Vector2D(opening.Center.X + opening.dx / 2, 0);
                        line.Distance = 250;
                        break;
                    case EIdentifier.OpeningWidth:
                        line.Start = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y - dy);
                        line.End = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y - dy);
                        break;
                    case EIdentifier.OpeningHeight:
                        line.Start = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y - dy);
                        line.End = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y + dy);
                        break;
                    case EIdentifier.OpeningDiameter:
                        line.Start = new Vector2D(opening.Center.X - opening.dx / 2, opening.Center.Y - dy);
                        line.End = new Vector2D(opening.Center.X + opening.dx / 2, opening.Center.Y - dy);
                        break;
                    default:
                        break;
                }
            }

            return line;
        }

        /// <summary>
        /// Draws a straight line across the slab outline where the thickness changes. Vertical gives a
        /// vertical line at x = xPos; any other direction gives a horizontal line at y = yPos. If
        /// that position lies outside the outline, no line is set.
        /// </summary>
        private void CreateChangeInSlabDepthLine(SlabPlanGeometry geo)
        {
            Polyline item = new Polyline();
            Vector2D start = new Vector2D();
            Vector2D end = new Vector2D();

            if (m_GeometryModel.Slab.Direction == ESlabThicknessSplitDirection.Vertical)
            {
                // The split position is DistanceToColumnFace offset by half the column width. For
                // example, distance 300 and width 400 give xPos = 100.
                double xPos = m_GeometryModel.Slab.DistanceToColumnFace - m_GeometryModel.ColumnBounds.Width / 2;

                // The contour must have points, because Max and Min on an empty sequence throw.
                if (xPos > geo.Contour.Points.Max(n => n.X) || xPos < geo.Contour.Points.Min(n => n.X))
                {
                    return;
                }

                // p1 and p2 are the upper-half contour points nearest xPos on the left and on the
                // right (ties take the higher point). The upper end's Y is interpolated between
                // them.
                Vector2D p1 = geo.Contour.Points.Where(n => n.Y > 0).Where(n => n.X <= xPos).OrderByDescending(n => n.X).ThenByDescending(n => n.Y).FirstOrDefault();
                Vector2D p2 = geo.Contour.Points.Where(n => n.Y > 0).Where(n => n.X >= xPos).OrderBy(n => n.X).ThenByDescending(n => n.Y).FirstOrDefault();

                start.X = xPos;


                // When EdgeX runs Positive and xPos falls within the edge outline's x range, the
                // upper end snaps to the column's half height plus EdgeX.r instead of the contour.
                if (m_GeometryModel.EdgeX != null
                        && m_GeometryModel.EdgeX.Direction == EMathDirection.Positive
                        && geo.Edges != null)
                {
                    double minXPoint = geo.Edges.Points.Min(n => n.X);
                    double maxXPoint = geo.Edges.Points.Max(n => n.X);
                    if (xPos >= minXPoint
                        && xPos <= maxXPoint)
                    {
                        start.Y = m_GeometryModel.ColumnBounds.Height / 2 + m_GeometryModel.EdgeX.r;
                    }
                    else
                    {
                        start.Y = this.Interpolation(p1.X, p1.Y, p2.X, p2.Y, xPos);
                    }
                }
                else
                {
                    start.Y = this.Interpolation(p1.X, p1.Y, p2.X, p2.Y, xPos);
                }

                // Lower-half counterparts of p1 and p2; ties take the lower point because of
                // ThenBy on Y.
                Vector2D p3 = geo.Contour.Points.Where(n => n.Y < 0).Where(n => n.X <= xPos).OrderByDescending(n => n.X).ThenBy(n => n.Y).FirstOrDefault();
                Vector2D p4 = geo.Contour.Points.Where(n => n.Y < 0).Where(n => n.X >= xPos).OrderBy(n => n.X).ThenBy(n => n.Y).FirstOrDefault();

                end.X = xPos;
                // The lower end checks EdgeX against direction Negative, the opposite of the upper end,
                // so at most one end of the line snaps to the edge.
                if (m_GeometryModel.EdgeX != null
                        && m_GeometryModel.EdgeX.Direction == EMathDirection.Negative
                        && geo.Edges != null)
                {
                    double minXPoint = geo.Edges.Points.Min(n => n.X);
                    double maxXPoint = geo.Edges.Points.Max(n => n.X);
                    if (xPos >= minXPoint
                        && xPos <= maxXPoint)
                    {
                        end.Y = -(m_GeometryModel.ColumnBounds.Height / 2 + m_GeometryModel.EdgeX.r);
                    }
                    else
                    {
                        end.Y = this.Interpolation(p3.X, p3.Y, p4.X, p4.Y, xPos);
                    }
                }
                else
                {
                    end.Y = this.Interpolation(p3.X, p3.Y, p4.X, p4.Y, xPos);
                }
            }
            else
            {
                // The split height is measured down from the column's top face. For example,
                // height 400 and distance 300 give yPos = -100.
                double yPos = m_GeometryModel.ColumnBounds.Height / 2 - m_GeometryModel.Slab.DistanceToColumnFace;
                if (yPos > geo.Contour.Points.Max(n => n.Y) || yPos < geo.Contour.Points.Min(n => n.Y))
                {
                    return;
                }

                // p1 and p2 bracket yPos on the left half of the contour (ties take the leftmost
                // point). Their coordinates are passed swapped so that Interpolation returns X as
                // a function of Y.
                Vector2D p1 = geo.Contour.Points.Where(n => n.X < 0).Where(n => n.Y <= yPos).OrderByDescending(n => n.Y).ThenBy(n => n.X).FirstOrDefault();
                Vector2D p2 = geo.Contour.Points.Where(n => n.X < 0).Where(n => n.Y >= yPos).OrderBy(n => n.Y).ThenBy(n => n.X).FirstOrDefault();

                start.Y = yPos;
                // When EdgeY runs Negative and yPos lies within the edge outline's y range, the
                // left end snaps to -(half width + EdgeY.r).
                if (m_GeometryModel.EdgeY != null
                        && m_GeometryModel.EdgeY.Direction == EMathDirection.Negative
                        && geo.Edges != null)
                {
                    double minYPoint = geo.Edges.Points.Min(n => n.Y);
                    double maxYPoint = geo.Edges.Points.Max(n => n.Y);
                    if (yPos >= minYPoint
                        && yPos <= maxYPoint)
                    {
                        start.X = -(m_GeometryModel.ColumnBounds.Width / 2 + m_GeometryModel.EdgeY.r);
                    }
                    else
                    {
                        start.X = this.Interpolation(p1.Y, p1.X, p2.Y, p2.X, yPos);
                    }
                }
                else
                {
                    start.X = this.Interpolation(p1.Y, p1.X, p2.Y, p2.X, yPos);
                }

                // Right-half bracketing points (ties take the rightmost); the right end snaps only
                // when EdgeY runs Positive.
                Vector2D p3 = geo.Contour.Points.Where(n => n.X > 0).Where(n => n.Y <= yPos).OrderByDescending(n => n.Y).ThenByDescending(n => n.X).FirstOrDefault();
                Vector2D p4 = geo.Contour.Points.Where(n => n.X > 0).Where(n => n.Y >= yPos).OrderBy(n => n.Y).ThenByDescending(n => n.X).FirstOrDefault();

                end.Y = yPos;
                if (m_GeometryModel.EdgeY != null
                        && m_GeometryModel.EdgeY.Direction == EMathDirection.Positive
                        && geo.Edges != null)
                {
                    double minYPoint = geo.Edges.Points.Min(n => n.Y);
                    double maxYPoint = geo.Edges.Points.Max(n => n.Y);
                    if (yPos >= minYPoint
                        && yPos <= maxYPoint)
                    {
                        end.X = m_GeometryModel.ColumnBounds.Width / 2 + m_GeometryModel.EdgeY.r;
                    }
                    else
                    {
                        end.X = this.Interpolation(p3.Y, p3.X, p4.Y, p4.X, yPos);
                    }
                }
                else
                {
                    end.X = this.Interpolation(p3.Y, p3.X, p4.Y, p4.X, yPos);
                }
            }

            // Start is always the upper or left end, and end the lower or right end.
            item.Points.Add(start);
            item.Points.Add(end);

            // Set only when no early return happened, so an out-of-range position leaves any
            // earlier value untouched.
            geo.ChangeInSlabDepthLine = item;
        }

        /// <summary>
        /// Linear interpolation of Y at X between (X1, Y1) and (X2, Y2). For example, (0, 10), (20,
        /// 30) and X = 5 give 20 * 5 / 20 + 10 = 15.
        /// </summary>
        private double Interpolation(double X1, double Y1, double X2, double Y2, double X)
        {
            // Equal X values happen when p1 and p2 are the same contour vertex lying exactly at
            // the split position; Y1 is returned then instead of dividing by zero.
            if (X2 - X1 != 0)
            {
                return (Y2 - Y1) * (X - X1) / (X2 - X1) + Y1;
            }
            else
            {
                return Y1;
            }
        }
    }
}
