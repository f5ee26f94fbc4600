using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// The window onto a picture: the world-to-device transform (the drawing fitted into the target
    /// rectangle with the margins, times the zoom, plus the pan), units, text scaling, margins and
    /// font for screen and print, the layer the picture's objects go to in a DXF, and the mouse
    /// dispatch of the drawing surface.
    /// </summary>
    public class vp_Viewport : IMouseOverHandler, IMouseClickHandler
    {
        public enum eLongMeasure { mm, cm, Millimeter }

        public enum eTextPortrayal { Text, FontSize, VARIABLE }

        private readonly List<IMouseOverObserver> m_MouseOverObservers = new List<IMouseOverObserver>();
        private readonly List<IMouseClickObserver> m_MouseClickObservers = new List<IMouseClickObserver>();
        private readonly List<IDragable> m_Dragables = new List<IDragable>();
        private readonly Stack<Matrix> m_Transformations = new Stack<Matrix>();
        private float m_MarginX;
        private float m_MarginY;
        private RectangleF m_Target = new RectangleF(0, 0, 100, 100);
        private double m_Zoom = 1;
        private float m_PanX;
        private float m_PanY;
        private double m_Scale = 1;
        private double m_WorldCenterX;
        private double m_WorldCenterY;
        private float m_DeviceCenterX = 50;
        private float m_DeviceCenterY = 50;
        private Matrix m_World;
        private float m_UnitsPerMm = 1;
        private bool m_PhysicalUnits;
        private object m_MouseOverObject;

        public vp_Viewport()
        {
        }

        /// <summary>
        /// Unit of lengths on the printout and of measured lengths.
        /// </summary>
        public eLongMeasure PrinterMeasure { get; set; }

        /// <summary>
        /// Unit of lengths shown beside the primary ones.
        /// </summary>
        public eLongMeasure SecondaryLMeasure { get; set; }

        /// <summary>
        /// How text scales with the zoom: Text keeps the font's size, FontSize and VARIABLE grow and
        /// shrink with the zoom.
        /// </summary>
        public eTextPortrayal TextPortrayal { get; set; }

        public bool ColorBlackWhite { get; set; }

        public bool OptimizedForFax { get; set; }

        private Font m_Font;

        /// <summary>
        /// Font of the texts that take the viewport's; Arial 8 unless set.
        /// </summary>
        public Font Font
        {
            get { return m_Font ?? (m_Font = new Font("Arial", 8)); }
            set { m_Font = value; }
        }

        /// <summary>
        /// Layer of the picture's objects in a DXF; empty or null means layer "0".
        /// </summary>
        public string DXFLayer { get; set; }

        /// <summary>
        /// The groups whose own Transformation applies to their parts.
        /// </summary>
        public List<vp_PartPicture> SubTransformationAeras { get; } = new List<vp_PartPicture>();

        /// <summary>
        /// Transformation through which groups measure their parts while it is set (null: none).
        /// </summary>
        public Matrix Transformation { get; set; }

        /// <summary>
        /// Set while a group measures itself in a pass whose bounds are not the final ones.
        /// </summary>
        public bool MinMaxXYLocked { get; set; }

        /// <summary>
        /// The control the picture is drawn on (the edit window's drawing surface); null when the
        /// picture is only printed or exported.
        /// </summary>
        public Control Cover { get; internal set; }

        internal vp_Picture Picture { get; set; }

        internal bool IsDrawing { get; private set; }

        /// <summary>
        /// Set while the picture is drawn for a printer, whose default page unit is 1/100 inch.
        /// </summary>
        internal bool Printing { get; set; }

        /// <summary>
        /// The zoom factor relative to the fitted drawing.
        /// </summary>
        internal double Zoom
        {
            get { return m_Zoom; }
        }

        /// <summary>
        /// Free space around the drawing, in mm.
        /// </summary>
        public void SetMargin(float x, float y)
        {
            m_MarginX = x;
            m_MarginY = y;
        }

        /// <summary>
        /// The target rectangle (in the units of the Graphics drawn on) into which the drawing is
        /// fitted.
        /// </summary>
        public void Size(int x, int y, int width, int height, bool redraw = true)
        {
            m_Target = new RectangleF(x, y, width, height);
            if (redraw)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Back to the whole drawing: zoom 1, no pan.
        /// </summary>
        public void Reset()
        {
            m_Zoom = 1;
            m_PanX = 0;
            m_PanY = 0;
        }

        /// <summary>
        /// Repaints the drawing surface.
        /// </summary>
        public void Refresh()
        {
            Cover?.Invalidate();
        }

        /// <summary>
        /// Zooms by factor about the device point (x, y), which stays where it is.
        /// </summary>
        public void ZoomAt(double factor, float x, float y)
        {
            float cx = m_Target.X + m_Target.Width / 2 + m_PanX;
            float cy = m_Target.Y + m_Target.Height / 2 + m_PanY;
            m_PanX += (float)((x - cx) * (1 - factor));
            m_PanY += (float)((y - cy) * (1 - factor));
            m_Zoom *= factor;
            Refresh();
        }

        /// <summary>
        /// Zooms so that the device rectangle fills the target.
        /// </summary>
        public void ZoomTo(RectangleF device)
        {
            if (device.Width < 2 || device.Height < 2)
            {
                return;
            }
            double factor = System.Math.Min(m_Target.Width / device.Width, m_Target.Height / device.Height);
            float x = device.X + device.Width / 2;
            float y = device.Y + device.Height / 2;
            // The rectangle's centre moves to the target's centre, then the zoom is about it.
            m_PanX += m_Target.X + m_Target.Width / 2 - x;
            m_PanY += m_Target.Y + m_Target.Height / 2 - y;
            ZoomAt(factor, m_Target.X + m_Target.Width / 2, m_Target.Y + m_Target.Height / 2);
        }

        /// <summary>
        /// The zoom and pan, to put back with RestoreView after drawing the whole picture elsewhere.
        /// </summary>
        internal float[] SaveView()
        {
            return new[] { (float)m_Zoom, m_PanX, m_PanY };
        }

        internal void RestoreView(float[] view)
        {
            m_Zoom = view[0];
            m_PanX = view[1];
            m_PanY = view[2];
        }

        public void Pan(float dx, float dy)
        {
            m_PanX += dx;
            m_PanY += dy;
            Refresh();
        }

        /// <summary>
        /// World X of a device (pixel) X.
        /// </summary>
        public double get_X_phys(int x)
        {
            return m_WorldCenterX + (x - m_DeviceCenterX) / m_Scale;
        }

        /// <summary>
        /// World Y of a device (pixel) Y.
        /// </summary>
        public double get_Y_phys(int y)
        {
            return m_WorldCenterY - (y - m_DeviceCenterY) / m_Scale;
        }

        /// <summary>
        /// Sets p's XDraw and YDraw, its place on the surface being drawn.
        /// </summary>
        public void TransformPoint(vp_Point p)
        {
            PointF d = ToDevice(p.X, p.Y);
            p.XDraw = d.X;
            p.YDraw = d.Y;
        }

        /// <summary>
        /// A world length in the unit of PrinterMeasure.
        /// </summary>
        public double LConv(double value)
        {
            return PrinterMeasure == eLongMeasure.cm ? value / 10.0 : value;
        }

        public string UnitSymbol()
        {
            return PrinterMeasure == eLongMeasure.cm ? "cm" : "mm";
        }

        public void MouseDragAdd(IDragable dragable)
        {
            if (!m_Dragables.Contains(dragable))
            {
                m_Dragables.Add(dragable);
            }
        }

        public void Attach(IMouseOverObserver observer)
        {
            if (!m_MouseOverObservers.Contains(observer))
            {
                m_MouseOverObservers.Add(observer);
            }
        }

        public void Detach(IMouseOverObserver observer)
        {
            m_MouseOverObservers.Remove(observer);
        }

        public void Attach(IMouseClickObserver observer)
        {
            if (!m_MouseClickObservers.Contains(observer))
            {
                m_MouseClickObservers.Add(observer);
            }
        }

        public void Detach(IMouseClickObserver observer)
        {
            m_MouseClickObservers.Remove(observer);
        }

        /// <summary>
        /// The device point of a world point, through the transformation of the group being drawn.
        /// </summary>
        internal PointF ToDevice(double x, double y)
        {
            if (m_World != null)
            {
                PointF[] p = { new PointF((float)x, (float)y) };
                m_World.TransformPoints(p);
                x = p[0].X;
                y = p[0].Y;
            }
            return new PointF((float)(m_DeviceCenterX + (x - m_WorldCenterX) * m_Scale),
                (float)(m_DeviceCenterY - (y - m_WorldCenterY) * m_Scale));
        }

        /// <summary>
        /// A world length on the device.
        /// </summary>
        internal float ToDeviceLength(double length)
        {
            return (float)(length * m_Scale);
        }

        /// <summary>
        /// Starts drawing a drawing whose world box is bounds onto g: fits it into the target.
        /// </summary>
        internal void BeginDraw(Graphics g, RectangleF bounds)
        {
            m_PhysicalUnits = Printing || (g.PageUnit != GraphicsUnit.Pixel && g.PageUnit != GraphicsUnit.Display);
            m_UnitsPerMm = UnitsPerMm(g);
            float marginX = m_MarginX * m_UnitsPerMm;
            float marginY = m_MarginY * m_UnitsPerMm;
            double width = System.Math.Max(m_Target.Width - 2 * marginX, 1);
            double height = System.Math.Max(m_Target.Height - 2 * marginY, 1);
            double fit;
            if (bounds.Width <= 0 && bounds.Height <= 0)
            {
                fit = 1;
            }
            else if (bounds.Width <= 0)
            {
                fit = height / bounds.Height;
            }
            else if (bounds.Height <= 0)
            {
                fit = width / bounds.Width;
            }
            else
            {
                fit = System.Math.Min(width / bounds.Width, height / bounds.Height);
            }
            m_Scale = fit * m_Zoom;
            m_WorldCenterX = bounds.X + bounds.Width / 2.0;
            m_WorldCenterY = bounds.Y + bounds.Height / 2.0;
            m_DeviceCenterX = m_Target.X + m_Target.Width / 2 + m_PanX;
            m_DeviceCenterY = m_Target.Y + m_Target.Height / 2 + m_PanY;
            m_World = null;
            m_Transformations.Clear();
            IsDrawing = true;
        }

        internal void EndDraw()
        {
            IsDrawing = false;
            m_World = null;
            m_Transformations.Clear();
        }

        internal void PushTransformation(Matrix transformation)
        {
            m_Transformations.Push(m_World);
            m_World = Extent.Combine(m_World, transformation);
        }

        internal void PopTransformation()
        {
            m_World = m_Transformations.Count > 0 ? m_Transformations.Pop() : null;
        }

        /// <summary>
        /// The pen width on the surface being drawn: the printer width (mm) on paper or a report
        /// page, the screen width (pixels) on screen.
        /// </summary>
        internal float PenWidth(cLineWith width)
        {
            if (width == null)
            {
                return m_PhysicalUnits ? 0.1f * m_UnitsPerMm : 1f;
            }
            return m_PhysicalUnits ? width.Printer * m_UnitsPerMm : width.Screen;
        }

        /// <summary>
        /// A line or text colour, black when drawing black and white.
        /// </summary>
        internal Color DrawColor(Color color)
        {
            return ColorBlackWhite && color.A != 0 ? Color.Black : color;
        }

        /// <summary>
        /// A fill colour, its grey when drawing black and white.
        /// </summary>
        internal Color FillColor(Color color)
        {
            if (!ColorBlackWhite || color.A == 0)
            {
                return color;
            }
            int grey = (int)(0.3 * color.R + 0.59 * color.G + 0.11 * color.B);
            return Color.FromArgb(color.A, grey, grey, grey);
        }

        /// <summary>
        /// Font size factor of text: the zoom when text scales with it.
        /// </summary>
        internal float TextScale
        {
            get { return TextPortrayal == eTextPortrayal.Text ? 1f : (float)System.Math.Max(0.2, System.Math.Min(m_Zoom, 20)); }
        }

        internal void OnMouseMove(MouseEventArgs e)
        {
            object over = Picture?.HitTest(e);
            if (!ReferenceEquals(over, m_MouseOverObject))
            {
                m_MouseOverObject = over;
                MouseOverEventArgs args = new MouseOverEventArgs(over);
                foreach (IMouseOverObserver observer in m_MouseOverObservers.ToArray())
                {
                    observer.MouseOverChanged(this, args);
                }
            }
        }

        /// <summary>
        /// Tells the click observers about a click; returns the object clicked on, if any.
        /// </summary>
        internal object OnMouseClick(MouseEventArgs e)
        {
            object clicked = Picture?.HitTest(e);
            MouseClickEventArgs args = new MouseClickEventArgs(clicked, e.X, e.Y);
            foreach (IMouseClickObserver observer in m_MouseClickObservers.ToArray())
            {
                observer.MouseClick(this, args);
            }
            return clicked;
        }

        /// <summary>
        /// The draggable object the press hits, if any (the last registered first).
        /// </summary>
        internal IDragable FindDragable(MouseEventArgs e)
        {
            for (int i = m_Dragables.Count - 1; i >= 0; i--)
            {
                if (m_Dragables[i].IsMouseOver(e))
                {
                    return m_Dragables[i];
                }
            }
            return null;
        }

        internal void ClearDragables()
        {
            m_Dragables.Clear();
        }

        private float UnitsPerMm(Graphics g)
        {
            switch (g.PageUnit)
            {
                case GraphicsUnit.Millimeter:
                    return 1f;
                case GraphicsUnit.Inch:
                    return 1f / 25.4f;
                case GraphicsUnit.Point:
                    return 72f / 25.4f;
                case GraphicsUnit.Document:
                    return 300f / 25.4f;
                case GraphicsUnit.Display:
                    return Printing ? 100f / 25.4f : g.DpiX / 25.4f;
                default:
                    return g.DpiX / 25.4f;
            }
        }
    }
}
