using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// A point in world units; added to a picture it is drawn as a small cross (DXF POINT).
    /// </summary>
    public class vp_Point : vp_Object
    {
        public vp_Point()
        {
        }

        public vp_Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// The point on the surface drawn on, as the viewport's TransformPoint last found it.
        /// </summary>
        public float XDraw { get; internal set; }

        public float YDraw { get; internal set; }

        public override void Draw(ref Graphics g)
        {
            Viewport.TransformPoint(this);
            float r = Viewport.PenWidth(LineWidth) * 2;
            using (Pen pen = CreatePen())
            {
                g.DrawLine(pen, XDraw - r, YDraw, XDraw + r, YDraw);
                g.DrawLine(pen, XDraw, YDraw - r, XDraw, YDraw + r);
            }
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            double dx = X - cx;
            double dy = Y - cy;
            X = cx + dx * cos - dy * sin;
            Y = cy + dx * sin + dy * cos;
        }

        internal override void Translate(double dx, double dy)
        {
            X += dx;
            Y += dy;
        }

        internal override void AddTo(Extent extent)
        {
            extent.Add(X, Y);
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            writer.Entity("POINT", DXFColor);
            writer.WorldPoint(10, X, Y);
        }

        internal PointF Device()
        {
            return Viewport.ToDevice(X, Y);
        }
    }

    /// <summary>
    /// A straight line between two points.
    /// </summary>
    public class vp_Line : vp_Object
    {
        private readonly vp_Point m_Start = new vp_Point();
        private readonly vp_Point m_End = new vp_Point();

        public void SetValue(double x1, double y1, double x2, double y2)
        {
            m_Start.X = x1;
            m_Start.Y = y1;
            m_End.X = x2;
            m_End.Y = y2;
        }

        public override void Draw(ref Graphics g)
        {
            using (Pen pen = CreatePen())
            {
                g.DrawLine(pen, Viewport.ToDevice(m_Start.X, m_Start.Y), Viewport.ToDevice(m_End.X, m_End.Y));
            }
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            m_Start.Rotate(cx, cy, cos, sin, angleDeg);
            m_End.Rotate(cx, cy, cos, sin, angleDeg);
        }

        internal override void Translate(double dx, double dy)
        {
            m_Start.Translate(dx, dy);
            m_End.Translate(dx, dy);
        }

        internal override void AddTo(Extent extent)
        {
            m_Start.AddTo(extent);
            m_End.AddTo(extent);
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            writer.Line(m_Start.X, m_Start.Y, m_End.X, m_End.Y, DXFColor);
        }
    }

    /// <summary>
    /// A full circle.
    /// </summary>
    public class vp_Circle : vp_Object
    {
        private readonly vp_Point m_Center = new vp_Point();
        private double m_Radius;

        public void SetValue(double x, double y, double r)
        {
            m_Center.X = x;
            m_Center.Y = y;
            m_Radius = r;
        }

        public override void Draw(ref Graphics g)
        {
            PointF c = Viewport.ToDevice(m_Center.X, m_Center.Y);
            float r = Viewport.ToDeviceLength(m_Radius);
            if (FillColor.A != 0)
            {
                using (SolidBrush brush = new SolidBrush(Viewport.FillColor(FillColor)))
                {
                    g.FillEllipse(brush, c.X - r, c.Y - r, 2 * r, 2 * r);
                }
            }
            using (Pen pen = CreatePen())
            {
                g.DrawEllipse(pen, c.X - r, c.Y - r, 2 * r, 2 * r);
            }
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            m_Center.Rotate(cx, cy, cos, sin, angleDeg);
        }

        internal override void Translate(double dx, double dy)
        {
            m_Center.Translate(dx, dy);
        }

        internal override void AddTo(Extent extent)
        {
            extent.Add(m_Center.X - m_Radius, m_Center.Y - m_Radius);
            extent.Add(m_Center.X + m_Radius, m_Center.Y + m_Radius);
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            writer.Entity("CIRCLE", DXFColor);
            writer.WorldPoint(10, m_Center.X, m_Center.Y);
            writer.Value(40, m_Radius);
        }
    }

    /// <summary>
    /// A circular arc running counter-clockwise from its start angle to its end angle (degrees
    /// from +X), as in a DXF ARC: (0, 0, r, 90, 180) is the quarter above and left of the centre.
    /// </summary>
    public class vp_Arc : vp_Object
    {
        private readonly vp_Point m_Center = new vp_Point();
        private double m_Radius;
        private double m_StartAngle;
        private double m_EndAngle;

        public void SetValue(double x, double y, double r, double startAngle, double endAngle)
        {
            m_Center.X = x;
            m_Center.Y = y;
            m_Radius = r;
            m_StartAngle = startAngle;
            m_EndAngle = endAngle;
        }

        /// <summary>
        /// Drawn as a polyline of short chords, so that it follows the group's transformation.
        /// </summary>
        public override void Draw(ref Graphics g)
        {
            double start = Normalize(m_StartAngle);
            double sweep = Normalize(m_EndAngle - m_StartAngle);
            if (sweep == 0)
            {
                sweep = 360;
            }
            int segments = System.Math.Max(4, (int)(sweep / 5));
            PointF[] points = new PointF[segments + 1];
            for (int i = 0; i <= segments; i++)
            {
                double rad = (start + sweep * i / segments) * System.Math.PI / 180.0;
                points[i] = Viewport.ToDevice(m_Center.X + m_Radius * System.Math.Cos(rad), m_Center.Y + m_Radius * System.Math.Sin(rad));
            }
            using (Pen pen = CreatePen())
            {
                g.DrawLines(pen, points);
            }
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            m_Center.Rotate(cx, cy, cos, sin, angleDeg);
            m_StartAngle += angleDeg;
            m_EndAngle += angleDeg;
        }

        internal override void Translate(double dx, double dy)
        {
            m_Center.Translate(dx, dy);
        }

        /// <summary>
        /// The two ends, and each point due right, up, left or down of the centre that the arc
        /// passes.
        /// </summary>
        internal override void AddTo(Extent extent)
        {
            double start = Normalize(m_StartAngle);
            double sweep = Normalize(m_EndAngle - m_StartAngle);
            AddPointAt(extent, start);
            AddPointAt(extent, start + sweep);
            for (int quadrant = 0; quadrant < 4; quadrant++)
            {
                if (Normalize(90 * quadrant - start) < sweep)
                {
                    AddPointAt(extent, 90 * quadrant);
                }
            }
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            writer.Entity("ARC", DXFColor);
            writer.WorldPoint(10, m_Center.X, m_Center.Y);
            writer.Value(40, m_Radius);
            writer.Value(50, Normalize(m_StartAngle));
            writer.Value(51, Normalize(m_EndAngle));
        }

        private void AddPointAt(Extent extent, double angleDeg)
        {
            double rad = angleDeg * System.Math.PI / 180.0;
            extent.Add(m_Center.X + m_Radius * System.Math.Cos(rad), m_Center.Y + m_Radius * System.Math.Sin(rad));
        }

        /// <summary>
        /// The angle in [0, 360).
        /// </summary>
        private static double Normalize(double angleDeg)
        {
            double a = angleDeg % 360.0;
            return a < 0 ? a + 360.0 : a;
        }
    }

    /// <summary>
    /// A closed outline through its vertices, in the order they were added, filled with FillColor.
    /// </summary>
    public class vp_Polygon : vp_Object
    {
        private readonly List<vp_Point> m_Points = new List<vp_Point>();

        /// <summary>
        /// The vertices.
        /// </summary>
        public List<vp_Point> mPoint
        {
            get { return m_Points; }
        }

        public vp_Point this[int index]
        {
            get
            {
                vp_Point p = m_Points[index];
                p.Viewport = Viewport;
                return p;
            }
        }

        /// <summary>
        /// Opacity of the drawing, 0 (invisible) to 255 (opaque, the default).
        /// </summary>
        public double Transparent { get; set; } = 255;

        /// <summary>
        /// The width of the outline on the surface being drawn.
        /// </summary>
        public float CurrentLineWith
        {
            get { return Viewport.PenWidth(LineWidth); }
        }

        public DashStyle LineStyle { get; set; } = DashStyle.Solid;

        /// <summary>
        /// A brush that fills the polygon instead of FillColor; null: FillColor.
        /// </summary>
        public Brush Brush { get; set; }

        /// <summary>
        /// The fill colour as drawn (grey in black and white).
        /// </summary>
        public Color GetFillColor
        {
            get { return Viewport == null ? FillColor : Viewport.FillColor(FillColor); }
        }

        public void NewPoint(double x, double y)
        {
            m_Points.Add(new vp_Point(x, y));
        }

        public void NewPoint(vp_Point p)
        {
            NewPoint(p.X, p.Y);
        }

        /// <summary>
        /// Adds the vertex (dx, dy) away from the last one (from the origin for the first).
        /// </summary>
        public void NewPointDelta(double dx, double dy)
        {
            vp_Point last = Last();
            NewPoint(last.X + dx, last.Y + dy);
        }

        /// <summary>
        /// Adds an arc from the last vertex about the centre (x, y) away from it, sweeping angleDeg
        /// (counter-clockwise when positive) in segments equal steps: the segments vertices after
        /// the last one, the final one the arc's end. From (0, 20), CreateCurve(0, -20, 180, n)
        /// runs through (-20, 0) to (0, -20).
        /// </summary>
        public void CreateCurve(double x, double y, double angleDeg, int segments)
        {
            vp_Point last = Last();
            double cx = last.X + x;
            double cy = last.Y + y;
            for (int i = 1; i <= segments; i++)
            {
                vp_Point p = new vp_Point(last.X, last.Y);
                double rad = angleDeg * i / segments * System.Math.PI / 180.0;
                p.Rotate(cx, cy, System.Math.Cos(rad), System.Math.Sin(rad), 0);
                m_Points.Add(p);
            }
        }

        /// <summary>
        /// Fill (FillColor or Brush, at the Transparent opacity), then the outline.
        /// </summary>
        public override void Draw(ref Graphics g)
        {
            if (m_Points.Count < 2)
            {
                return;
            }
            PointF[] points = m_Points.ConvertAll(p => Viewport.ToDevice(p.X, p.Y)).ToArray();
            int alpha = (int)System.Math.Max(0, System.Math.Min(255, Transparent));
            if (m_Points.Count > 2)
            {
                if (Brush != null)
                {
                    g.FillPolygon(Brush, points);
                }
                else
                {
                    Color fill = GetFillColor;
                    if (fill.A != 0)
                    {
                        using (SolidBrush brush = new SolidBrush(Color.FromArgb(fill.A * alpha / 255, fill)))
                        {
                            g.FillPolygon(brush, points);
                        }
                    }
                }
            }
            using (Pen pen = CreatePen())
            {
                pen.Color = Color.FromArgb(pen.Color.A * alpha / 255, pen.Color);
                if (LineDashPattern.Length == 0)
                {
                    pen.DashStyle = LineStyle;
                }
                g.DrawPolygon(pen, points);
            }
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            m_Points.ForEach(p => p.Rotate(cx, cy, cos, sin, angleDeg));
        }

        internal override void Translate(double dx, double dy)
        {
            m_Points.ForEach(p => p.Translate(dx, dy));
        }

        internal override void AddTo(Extent extent)
        {
            m_Points.ForEach(p => p.AddTo(extent));
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            writer.Polyline(m_Points, DXFColor);
        }

        internal List<vp_Point> Points
        {
            get { return m_Points; }
        }

        private vp_Point Last()
        {
            return m_Points.Count == 0 ? new vp_Point() : m_Points[m_Points.Count - 1];
        }
    }

    /// <summary>
    /// An open line through its vertices, in the order they were added.
    /// </summary>
    public class vp_PolyLine : vp_Object
    {
        private readonly List<vp_Point> m_Points = new List<vp_Point>();

        public void NewPoint(double x, double y)
        {
            m_Points.Add(new vp_Point(x, y));
        }

        public override void Draw(ref Graphics g)
        {
            if (m_Points.Count < 2)
            {
                return;
            }
            PointF[] points = m_Points.ConvertAll(p => Viewport.ToDevice(p.X, p.Y)).ToArray();
            using (Pen pen = CreatePen())
            {
                g.DrawLines(pen, points);
            }
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            m_Points.ForEach(p => p.Rotate(cx, cy, cos, sin, angleDeg));
        }

        internal override void Translate(double dx, double dy)
        {
            m_Points.ForEach(p => p.Translate(dx, dy));
        }

        internal override void AddTo(Extent extent)
        {
            m_Points.ForEach(p => p.AddTo(extent));
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            if (m_Points.Count > 1)
            {
                writer.Polyline(m_Points, DXFColor, false);
            }
        }
    }

    /// <summary>
    /// A rectangle, written as a closed four-sided outline so that it keeps its corners when
    /// rotated.
    /// </summary>
    public class vp_Rectangle : vp_Object
    {
        private vp_Polygon m_Outline = new vp_Polygon();

        /// <summary>
        /// The rectangle with its lower left corner at (x, y), width along X and height along Y.
        /// </summary>
        public void SetValueC(double x, double y, double w, double h)
        {
            m_Outline = new vp_Polygon();
            m_Outline.NewPoint(x, y);
            m_Outline.NewPoint(x + w, y);
            m_Outline.NewPoint(x + w, y + h);
            m_Outline.NewPoint(x, y + h);
        }

        public override void Draw(ref Graphics g)
        {
            m_Outline.Viewport = Viewport;
            m_Outline.LineColor = LineColor;
            m_Outline.FillColor = FillColor;
            m_Outline.LineWidth = LineWidth;
            m_Outline.LineDashPattern = LineDashPattern;
            m_Outline.Draw(ref g);
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            m_Outline.Rotate(cx, cy, cos, sin, angleDeg);
        }

        internal override void Translate(double dx, double dy)
        {
            m_Outline.Translate(dx, dy);
        }

        internal override void AddTo(Extent extent)
        {
            m_Outline.AddTo(extent);
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            writer.Polyline(m_Outline.Points, DXFColor);
        }
    }
}
