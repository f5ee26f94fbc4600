using System.Drawing;
using System.Windows.Forms;

namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// A single-line text anchored at a world point. HorizontalAlignment Near puts the anchor at the
    /// text's left, Far at its right; VerticalAlignment Near at its top, Far at its bottom. The text
    /// turns counter-clockwise by Angle_DEG about the anchor.
    /// </summary>
    public class vp_Text : vp_Object
    {
        /// <summary>
        /// Height of DXF text per point of font size, in world units (mm): the font's height as
        /// printed at 1:20.
        /// </summary>
        internal const double DXFHeightPerPoint = 25.4 / 72.0 * 20.0;

        private readonly vp_Point m_Anchor = new vp_Point();
        private string m_Text = string.Empty;

        public Color Color { get; set; } = Color.Black;

        /// <summary>
        /// The text's font; null takes the viewport's.
        /// </summary>
        public Font Font { get; set; }

        public StringAlignment HorizontalAlignment { get; set; } = StringAlignment.Near;

        public StringAlignment VerticalAlignment { get; set; } = StringAlignment.Near;

        public double Angle_DEG { get; set; }

        /// <summary>
        /// The text written to a DXF instead of the drawn one; null writes the drawn one.
        /// </summary>
        public string DXFText { get; set; }

        public string Text
        {
            get { return m_Text; }
        }

        public void SetValue(double x, double y, string text)
        {
            m_Anchor.X = x;
            m_Anchor.Y = y;
            m_Text = text ?? string.Empty;
        }

        public override void Draw(ref Graphics g)
        {
            DrawString(g, Viewport, Viewport.ToDevice(m_Anchor.X, m_Anchor.Y), m_Text, Font ?? Viewport.Font, Color,
                Angle_DEG, HorizontalAlignment, VerticalAlignment);
        }

        /// <summary>
        /// Draws text at the device point, turned counter-clockwise by angleDeg, in the font's size
        /// times the viewport's text scale.
        /// </summary>
        internal static void DrawString(Graphics g, vp_Viewport viewport, PointF at, string text, Font font, Color color,
            double angleDeg, StringAlignment horizontal, StringAlignment vertical)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            try
            {
                using (Font scaled = new Font(font.FontFamily, font.SizeInPoints * viewport.TextScale, font.Style, GraphicsUnit.Point))
                using (SolidBrush brush = new SolidBrush(viewport.DrawColor(color)))
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = horizontal;
                    format.LineAlignment = vertical;
                    g.TranslateTransform(at.X, at.Y);
                    if (angleDeg != 0)
                    {
                        g.RotateTransform((float)-angleDeg);
                    }
                    g.DrawString(text, scaled, brush, 0, 0, format);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// DXF horizontal justification of an alignment: 0 left, 1 centre, 2 right.
        /// </summary>
        internal static int DXFHorizontal(StringAlignment alignment)
        {
            return alignment == StringAlignment.Near ? 0 : alignment == StringAlignment.Center ? 1 : 2;
        }

        /// <summary>
        /// DXF vertical justification of an alignment: 3 top, 2 middle, 1 bottom.
        /// </summary>
        internal static int DXFVertical(StringAlignment alignment)
        {
            return alignment == StringAlignment.Near ? 3 : alignment == StringAlignment.Center ? 2 : 1;
        }

        internal static double DXFHeight(Font font, vp_Viewport viewport)
        {
            Font f = font ?? viewport?.Font;
            return (f == null ? 8 : f.SizeInPoints) * DXFHeightPerPoint;
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            m_Anchor.Rotate(cx, cy, cos, sin, angleDeg);
            Angle_DEG = (Angle_DEG + angleDeg) % 360;
        }

        internal override void Translate(double dx, double dy)
        {
            m_Anchor.Translate(dx, dy);
        }

        internal override void AddTo(Extent extent)
        {
            m_Anchor.AddTo(extent);
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            writer.TextEntity(m_Anchor.X, m_Anchor.Y, DXFHeight(Font, Viewport ?? writer.Viewport), DXFText ?? m_Text, Angle_DEG,
                DXFHorizontal(HorizontalAlignment), DXFVertical(VerticalAlignment), DXFColor);
        }
    }

    /// <summary>
    /// A dimension: the line between two points, drawn ML_Abst world units to the right of the
    /// direction start → end (outside a counter-clockwise outline), with extension lines from the points, ticks at its ends and the text
    /// followed by the length (in the viewport's unit) above its middle. Editable dimensions react
    /// to the mouse.
    /// </summary>
    public class vp_Dimensional_Line : vp_Object, IEditable
    {
        private readonly vp_Point m_Start = new vp_Point();
        private readonly vp_Point m_End = new vp_Point();
        private string m_Text = string.Empty;

        public vp_Dimensional_Line(ref vp_Viewport viewport)
        {
            Viewport = viewport;
        }

        /// <summary>
        /// Offset of the dimension line from the measured points, in world units; positive to the
        /// right of start → end.
        /// </summary>
        public float ML_Abst { get; set; }

        public bool allowEdit { get; set; }

        public bool allowMouseOver { get; set; }

        public bool allowMouseClick { get; set; }

        /// <summary>
        /// Lets the application map an edit back to what the dimension measures.
        /// </summary>
        public string ID { get; set; }

        public vp_Point StartPoint
        {
            get { return m_Start; }
        }

        public vp_Point EndPoint
        {
            get { return m_End; }
        }

        /// <summary>
        /// The label as drawn: the text and the length.
        /// </summary>
        public string Label
        {
            get
            {
                double length = Geo.Distance(m_Start, m_End);
                double value = Viewport == null ? length : Viewport.LConv(length);
                return m_Text + value.ToString("0.#");
            }
        }

        public void SetValue(double x1, double y1, double x2, double y2, string text)
        {
            m_Start.X = x1;
            m_Start.Y = y1;
            m_End.X = x2;
            m_End.Y = y2;
            m_Text = text ?? string.Empty;
        }

        public override void Draw(ref Graphics g)
        {
            double[] d = Geometry();
            if (d == null)
            {
                return;
            }
            PointF p1 = Viewport.ToDevice(m_Start.X, m_Start.Y);
            PointF p2 = Viewport.ToDevice(m_End.X, m_End.Y);
            PointF a = Viewport.ToDevice(d[0], d[1]);
            PointF b = Viewport.ToDevice(d[2], d[3]);
            float tick = Viewport.PenWidth(LineWidth) * 4 + 2;
            using (Pen pen = CreatePen())
            {
                g.DrawLine(pen, a, b);
                DrawExtension(g, pen, p1, a, tick);
                DrawExtension(g, pen, p2, b, tick);
                float dx = b.X - a.X;
                float dy = b.Y - a.Y;
                float length = (float)System.Math.Sqrt(dx * dx + dy * dy);
                if (length > 0)
                {
                    // 45° ticks across the line's ends.
                    float tx = (dx - dy) / length * tick / 1.4142f;
                    float ty = (dy + dx) / length * tick / 1.4142f;
                    g.DrawLine(pen, a.X - tx, a.Y - ty, a.X + tx, a.Y + ty);
                    g.DrawLine(pen, b.X - tx, b.Y - ty, b.X + tx, b.Y + ty);
                }
                double angle = -System.Math.Atan2(dy, dx) * 180 / System.Math.PI;
                if (angle > 90.1 || angle < -89.9)
                {
                    angle += 180;
                }
                vp_Text.DrawString(g, Viewport, new PointF((a.X + b.X) / 2, (a.Y + b.Y) / 2), Label, Viewport.Font, LineColor,
                    angle, StringAlignment.Center, StringAlignment.Far);
            }
        }

        internal override object HitTest(MouseEventArgs e)
        {
            if (!Visible || !allowMouseOver || Viewport == null)
            {
                return null;
            }
            double[] d = Geometry();
            if (d == null)
            {
                return null;
            }
            PointF a = Viewport.ToDevice(d[0], d[1]);
            PointF b = Viewport.ToDevice(d[2], d[3]);
            return DistanceToSegment(e.X, e.Y, a, b) <= 5 ? this : null;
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
            double[] d = Geometry();
            m_Start.AddTo(extent);
            m_End.AddTo(extent);
            if (d != null)
            {
                extent.Add(d[0], d[1]);
                extent.Add(d[2], d[3]);
            }
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            double[] d = Geometry();
            if (d == null)
            {
                return;
            }
            writer.Line(d[0], d[1], d[2], d[3], DXFColor);
            writer.Line(m_Start.X, m_Start.Y, d[0], d[1], DXFColor);
            writer.Line(m_End.X, m_End.Y, d[2], d[3], DXFColor);
            double angle = System.Math.Atan2(d[3] - d[1], d[2] - d[0]) * 180 / System.Math.PI;
            if (angle > 90.1 || angle < -89.9)
            {
                angle += 180;
            }
            angle = (angle + 360) % 360;
            writer.TextEntity((d[0] + d[2]) / 2, (d[1] + d[3]) / 2, vp_Text.DXFHeight(null, Viewport ?? writer.Viewport), Label, angle, 1, 1, DXFColor);
        }

        /// <summary>
        /// The ends of the dimension line (x1, y1, x2, y2); null for a zero length.
        /// </summary>
        private double[] Geometry()
        {
            double dx = m_End.X - m_Start.X;
            double dy = m_End.Y - m_Start.Y;
            double length = System.Math.Sqrt(dx * dx + dy * dy);
            if (length < 1e-9)
            {
                return null;
            }
            double nx = dy / length * ML_Abst;
            double ny = -dx / length * ML_Abst;
            return new[] { m_Start.X + nx, m_Start.Y + ny, m_End.X + nx, m_End.Y + ny };
        }

        /// <summary>
        /// The extension line from the measured point to a little beyond the dimension line.
        /// </summary>
        private static void DrawExtension(Graphics g, Pen pen, PointF from, PointF to, float beyond)
        {
            float dx = to.X - from.X;
            float dy = to.Y - from.Y;
            float length = (float)System.Math.Sqrt(dx * dx + dy * dy);
            if (length < 0.01f)
            {
                return;
            }
            g.DrawLine(pen, from, new PointF(to.X + dx / length * beyond, to.Y + dy / length * beyond));
        }

        private static double DistanceToSegment(float x, float y, PointF a, PointF b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double lengthSquared = dx * dx + dy * dy;
            double t = lengthSquared == 0 ? 0 : ((x - a.X) * dx + (y - a.Y) * dy) / lengthSquared;
            t = System.Math.Max(0, System.Math.Min(1, t));
            double px = a.X + t * dx - x;
            double py = a.Y + t * dy - y;
            return System.Math.Sqrt(px * px + py * py);
        }
    }
}
