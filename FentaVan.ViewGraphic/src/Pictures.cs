using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// Common base of everything that can be drawn: leaf objects and groups. Coordinates are world
    /// units (the drawing's own, for example mm) with Y up; angles are degrees, counter-clockwise.
    /// </summary>
    public abstract class vp_Object
    {
        private float[] m_LineDashPattern = new float[0];

        /// <summary>
        /// The viewport the object is drawn through; groups hand theirs to the parts added to them.
        /// </summary>
        public vp_Viewport Viewport { get; set; }

        public Color LineColor { get; set; } = Color.Black;

        /// <summary>
        /// Fill of closed objects; Color.Transparent (the default) means no fill.
        /// </summary>
        public Color FillColor { get; set; } = Color.Transparent;

        /// <summary>
        /// Dash and gap lengths in line widths, as a GDI+ pen takes them; empty means solid.
        /// </summary>
        public float[] LineDashPattern
        {
            get { return m_LineDashPattern; }
            set { m_LineDashPattern = value ?? new float[0]; }
        }

        public cLineWith LineWidth { get; set; } = new cLineWith();

        public void SetLineWidth(float screen, float printer)
        {
            LineWidth = new cLineWith { Screen = screen, Printer = printer };
        }

        /// <summary>
        /// AutoCAD colour index written to the DXF (1 red, 3 green, 5 blue, 6 magenta, 7 white);
        /// 256 (the default) takes the layer's colour.
        /// </summary>
        public int DXFColor { get; set; } = DXFWriter.ByLayer;

        /// <summary>
        /// Hidden objects are neither drawn, measured, hit nor exported.
        /// </summary>
        public bool Visible { get; set; } = true;

        public object Tag { get; set; }

        /// <summary>
        /// Rotates the object about center by angleDeg, counter-clockwise for a positive angle.
        /// </summary>
        public void Drive(vp_Point center, double angleDeg)
        {
            double rad = angleDeg * System.Math.PI / 180.0;
            Rotate(center.X, center.Y, System.Math.Cos(rad), System.Math.Sin(rad), angleDeg);
        }

        /// <summary>
        /// Moves the object by (dx, dy) world units.
        /// </summary>
        public void Move(double dx, double dy)
        {
            Translate(dx, dy);
        }

        /// <summary>
        /// Whether the mouse (pixels of the drawing surface) is on the object: within a few pixels
        /// of the box around it on screen.
        /// </summary>
        public virtual bool IsMouseOver(ref MouseEventArgs e)
        {
            if (!Visible || Viewport == null)
            {
                return false;
            }
            Extent extent = new Extent();
            AddTo(extent);
            if (extent.IsEmpty)
            {
                return false;
            }
            PointF a = Viewport.ToDevice(extent.MinX, extent.MinY);
            PointF b = Viewport.ToDevice(extent.MaxX, extent.MaxY);
            const float tolerance = 3;
            return e.X >= System.Math.Min(a.X, b.X) - tolerance && e.X <= System.Math.Max(a.X, b.X) + tolerance
                && e.Y >= System.Math.Min(a.Y, b.Y) - tolerance && e.Y <= System.Math.Max(a.Y, b.Y) + tolerance;
        }

        /// <summary>
        /// Draws the object onto g through its viewport's scale and offset.
        /// </summary>
        public virtual void Draw(ref Graphics g)
        {
        }

        /// <summary>
        /// The pen of the outline: colour (black in black-and-white), the screen or printer width
        /// of the surface being drawn, the dash pattern.
        /// </summary>
        protected Pen CreatePen()
        {
            Pen pen = new Pen(Viewport.DrawColor(LineColor), Viewport.PenWidth(LineWidth));
            if (LineDashPattern.Length > 0)
            {
                pen.DashPattern = LineDashPattern;
            }
            return pen;
        }

        internal abstract void Rotate(double cx, double cy, double cos, double sin, double angleDeg);

        internal abstract void Translate(double dx, double dy);

        /// <summary>
        /// Widens extent by the world area the object covers.
        /// </summary>
        internal abstract void AddTo(Extent extent);

        internal abstract void WriteDXF(DXFWriter writer);

        /// <summary>
        /// The object itself when it reacts to the mouse at (x, y), else null.
        /// </summary>
        internal virtual object HitTest(MouseEventArgs e)
        {
            return null;
        }
    }

    /// <summary>
    /// A group of drawing objects that is placed into a picture as one part. Moving or rotating
    /// the group moves or rotates all its parts. A group registered in its viewport's
    /// SubTransformationAeras draws and measures its parts through its own Transformation.
    /// </summary>
    public class vp_PartPicture : vp_Object
    {
        private readonly List<vp_Object> m_Collection = new List<vp_Object>();

        public vp_PartPicture()
        {
        }

        public vp_PartPicture(vp_Viewport viewport)
        {
            Viewport = viewport;
        }

        /// <summary>
        /// World bounding box of the parts (X, Y the lower left corner) as the last Reset found it;
        /// empty while nothing was measured.
        /// </summary>
        public RectangleF Bounds { get; private set; }

        public List<vp_Object> Collection
        {
            get { return m_Collection; }
        }

        /// <summary>
        /// Transformation of the parts when the group is one of the viewport's
        /// SubTransformationAeras; null means none.
        /// </summary>
        public Matrix Transformation { get; set; }

        public void Add(vp_Object child)
        {
            if (child.Viewport == null)
            {
                child.Viewport = Viewport;
            }
            m_Collection.Add(child);
        }

        public void Clear()
        {
            m_Collection.Clear();
        }

        /// <summary>
        /// Measures the parts again, nested groups first, and sets Bounds; while the viewport has a
        /// Transformation, the parts are measured through it.
        /// </summary>
        public virtual void Reset()
        {
            foreach (vp_Object child in m_Collection)
            {
                (child as vp_PartPicture)?.Reset();
            }
            SetBounds();
        }

        /// <summary>
        /// Measures the parts as they are, without resetting nested groups.
        /// </summary>
        public void SetBounds()
        {
            Extent extent = new Extent();
            extent.Transform = Viewport?.Transformation;
            m_Collection.ForEach(c => { if (c.Visible) c.AddTo(extent); });
            Bounds = extent.ToRectangleF();
        }

        /// <summary>
        /// Moves the group so that the lower left corner of its Bounds comes to (x, y).
        /// </summary>
        public void MoveTo(int x, int y)
        {
            Translate(x - Bounds.X, y - Bounds.Y);
            SetBounds();
        }

        public override void Draw(ref Graphics g)
        {
            if (!Visible || Viewport == null)
            {
                return;
            }
            if (!Viewport.IsDrawing)
            {
                // Drawn on its own: the group is the whole drawing and fits the viewport's area.
                Viewport.BeginDraw(g, Bounds);
                try
                {
                    DrawParts(ref g);
                }
                finally
                {
                    Viewport.EndDraw();
                }
                return;
            }
            DrawParts(ref g);
        }

        public override bool IsMouseOver(ref MouseEventArgs e)
        {
            for (int i = 0; i < m_Collection.Count; i++)
            {
                if (m_Collection[i].IsMouseOver(ref e))
                {
                    return true;
                }
            }
            return false;
        }

        internal override object HitTest(MouseEventArgs e)
        {
            if (!Visible)
            {
                return null;
            }
            bool own = OwnTransformation != null;
            if (own)
            {
                Viewport.PushTransformation(OwnTransformation);
            }
            try
            {
                for (int i = m_Collection.Count - 1; i >= 0; i--)
                {
                    object hit = m_Collection[i].HitTest(e);
                    if (hit != null)
                    {
                        return hit;
                    }
                }
                return null;
            }
            finally
            {
                if (own)
                {
                    Viewport.PopTransformation();
                }
            }
        }

        private void DrawParts(ref Graphics g)
        {
            bool own = OwnTransformation != null;
            if (own)
            {
                Viewport.PushTransformation(OwnTransformation);
            }
            try
            {
                foreach (vp_Object child in m_Collection)
                {
                    if (child.Visible)
                    {
                        if (child.Viewport == null)
                        {
                            child.Viewport = Viewport;
                        }
                        child.Draw(ref g);
                    }
                }
            }
            finally
            {
                if (own)
                {
                    Viewport.PopTransformation();
                }
            }
        }

        /// <summary>
        /// The Transformation when the group is one of the viewport's transformation areas.
        /// </summary>
        private Matrix OwnTransformation
        {
            get { return Viewport != null && Viewport.SubTransformationAeras.Contains(this) ? Transformation : null; }
        }

        internal override void Rotate(double cx, double cy, double cos, double sin, double angleDeg)
        {
            m_Collection.ForEach(c => c.Rotate(cx, cy, cos, sin, angleDeg));
        }

        internal override void Translate(double dx, double dy)
        {
            m_Collection.ForEach(c => c.Translate(dx, dy));
        }

        internal override void AddTo(Extent extent)
        {
            Matrix own = OwnTransformation;
            Matrix outer = extent.Transform;
            if (own != null)
            {
                extent.Transform = Extent.Combine(outer, own);
            }
            m_Collection.ForEach(c => { if (c.Visible) c.AddTo(extent); });
            extent.Transform = outer;
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            if (!Visible)
            {
                return;
            }
            Matrix own = OwnTransformation;
            Matrix outer = writer.Transform;
            if (own != null)
            {
                writer.Transform = Extent.Combine(outer, own);
            }
            m_Collection.ForEach(c => { if (c.Visible) c.WriteDXF(writer); });
            writer.Transform = outer;
        }
    }

    /// <summary>
    /// The root of a drawing: a viewport and the objects drawn through it.
    /// </summary>
    public class vp_Picture
    {
        private readonly vp_PartPicture m_Root;
        private vp_ContextMenuProvider m_ContextMenuProvider;

        public vp_Picture(vp_Viewport viewport)
        {
            Viewport = viewport;
            viewport.Picture = this;
            m_Root = new vp_PartPicture(viewport);
            MeasureDistance = new vp_MeasureDistance();
        }

        public vp_Viewport Viewport { get; }

        public bool Visible { get; set; } = true;

        /// <summary>
        /// World bounding box of the picture as the last Reset found it.
        /// </summary>
        public RectangleF Bounds
        {
            get { return m_Root.Bounds; }
        }

        public List<vp_Object> Collection
        {
            get { return m_Root.Collection; }
        }

        /// <summary>
        /// The context menu of the drawing surface (zoom, copy, print, DXF) and the default name of
        /// exported files.
        /// </summary>
        public vp_ContextMenuProvider ContextMenuProvider
        {
            get { return m_ContextMenuProvider ?? (m_ContextMenuProvider = new vp_ContextMenuProvider()); }
        }

        /// <summary>
        /// The last distance measured with the mouse.
        /// </summary>
        public vp_MeasureDistance MeasureDistance { get; }

        public void Add(vp_Object o)
        {
            m_Root.Add(o);
        }

        public void Clear()
        {
            m_Root.Clear();
        }

        /// <summary>
        /// Measures the picture again (every group, nested ones first).
        /// </summary>
        public void Reset()
        {
            m_Root.Reset();
        }

        /// <summary>
        /// Draws the whole picture onto g, fitted into target (in g's units) with the viewport's
        /// margins, at the viewport's zoom.
        /// </summary>
        public void Draw(Graphics g, Rectangle target)
        {
            if (!Visible)
            {
                return;
            }
            Viewport.Size(target.X, target.Y, target.Width, target.Height, false);
            m_Root.Reset();
            Graphics graphics = g;
            m_Root.Draw(ref graphics);
        }

        /// <summary>
        /// Prints the picture on one page, fitted into the page's margins.
        /// </summary>
        public void Print(System.Drawing.Printing.PrintPageEventArgs e)
        {
            Draw(e.Graphics, e.MarginBounds);
            e.HasMorePages = false;
        }

        /// <summary>
        /// Writes the picture as an ASCII DXF (AutoCAD R12) in world units, every object on the
        /// viewport's DXFLayer in its own DXFColor. An existing file is overwritten.
        /// </summary>
        public void DXF(string fileName)
        {
            Extent extent = new Extent();
            m_Root.AddTo(extent);
            string layer = string.IsNullOrEmpty(Viewport.DXFLayer) ? "0" : Viewport.DXFLayer;
            using (DXFWriter writer = new DXFWriter(fileName, layer, Viewport))
            {
                writer.Begin(extent);
                m_Root.WriteDXF(writer);
                writer.End();
            }
        }

        internal object HitTest(MouseEventArgs e)
        {
            return Visible ? m_Root.HitTest(e) : null;
        }

        internal void DrawOnScreen(Graphics g)
        {
            if (!Visible)
            {
                return;
            }
            m_Root.Reset();
            Graphics graphics = g;
            m_Root.Draw(ref graphics);
        }
    }

    /// <summary>
    /// The context menu of a drawing surface. The window fills it with its commands; GetFileName
    /// gives the default name of exported files.
    /// </summary>
    public class vp_ContextMenuProvider
    {
        private ContextMenuStrip m_ContextMenu;

        public System.Func<string> GetFileName { get; set; }

        public ContextMenuStrip ContextMenu
        {
            get { return m_ContextMenu ?? (m_ContextMenu = new ContextMenuStrip()); }
        }
    }

    /// <summary>
    /// A distance measured between two points picked with the mouse (world units).
    /// </summary>
    public class vp_MeasureDistance
    {
        /// <summary>
        /// Null while nothing has been measured.
        /// </summary>
        public vp_Point StartPoint { get; internal set; }

        public vp_Point EndPoint { get; internal set; }

        public double Distance
        {
            get { return StartPoint == null || EndPoint == null ? 0 : Geo.Distance(StartPoint, EndPoint); }
        }
    }

    /// <summary>
    /// Smallest axis-parallel box around the points added; empty until the first. Points are added
    /// through Transform when it is set.
    /// </summary>
    internal class Extent
    {
        public double MinX = double.MaxValue;
        public double MinY = double.MaxValue;
        public double MaxX = double.MinValue;
        public double MaxY = double.MinValue;

        public Matrix Transform;

        public bool IsEmpty
        {
            get { return MinX > MaxX; }
        }

        public void Add(double x, double y)
        {
            if (Transform != null)
            {
                PointF[] p = { new PointF((float)x, (float)y) };
                Transform.TransformPoints(p);
                x = p[0].X;
                y = p[0].Y;
            }
            MinX = System.Math.Min(MinX, x);
            MinY = System.Math.Min(MinY, y);
            MaxX = System.Math.Max(MaxX, x);
            MaxY = System.Math.Max(MaxY, y);
        }

        public RectangleF ToRectangleF()
        {
            return IsEmpty ? RectangleF.Empty : new RectangleF((float)MinX, (float)MinY, (float)(MaxX - MinX), (float)(MaxY - MinY));
        }

        /// <summary>
        /// inner applied first, then outer; either may be null.
        /// </summary>
        public static Matrix Combine(Matrix outer, Matrix inner)
        {
            if (outer == null)
            {
                return inner;
            }
            if (inner == null)
            {
                return outer;
            }
            Matrix m = inner.Clone();
            m.Multiply(outer, MatrixOrder.Append);
            return m;
        }
    }
}
