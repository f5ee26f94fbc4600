using System.Collections.Generic;
using System.Drawing;

namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// Common base of everything that can be drawn: leaf objects and groups. Coordinates are world
    /// units (the drawing's own, for example mm) with Y up; angles are degrees, counter-clockwise.
    /// </summary>
    public abstract class vp_Object
    {
        /// <summary>
        /// AutoCAD colour index written to the DXF (1 red, 3 green, 5 blue, 6 magenta, 7 white);
        /// 256 (the default) takes the layer's colour.
        /// </summary>
        public int DXFColor { get; set; } = DXFWriter.ByLayer;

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

        internal abstract void Rotate(double cx, double cy, double cos, double sin, double angleDeg);

        internal abstract void Translate(double dx, double dy);

        /// <summary>
        /// Widens extent by the world area the object covers.
        /// </summary>
        internal abstract void AddTo(Extent extent);

        internal abstract void WriteDXF(DXFWriter writer);
    }

    /// <summary>
    /// A group of drawing objects that is placed into a picture as one part. Moving or rotating
    /// the group moves or rotates all its parts.
    /// </summary>
    public class vp_PartPicture : vp_Object
    {
        private readonly List<vp_Object> m_Collection = new List<vp_Object>();

        public vp_PartPicture()
        {
        }

        /// <summary>
        /// World bounding box of the parts (X, Y the lower left corner) as the last Reset found it;
        /// empty while nothing was measured.
        /// </summary>
        public RectangleF Bounds { get; private set; }

        public void Add(vp_Object child)
        {
            m_Collection.Add(child);
        }

        /// <summary>
        /// Measures the parts again, nested groups first, and sets Bounds.
        /// </summary>
        public virtual void Reset()
        {
            foreach (vp_Object child in m_Collection)
            {
                (child as vp_PartPicture)?.Reset();
            }
            Extent extent = new Extent();
            AddTo(extent);
            Bounds = extent.ToRectangleF();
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
            m_Collection.ForEach(c => c.AddTo(extent));
        }

        internal override void WriteDXF(DXFWriter writer)
        {
            m_Collection.ForEach(c => c.WriteDXF(writer));
        }
    }

    /// <summary>
    /// The window onto a picture: units, text scaling, margins and font for screen and print, and
    /// the layer the picture's objects go to in a DXF.
    /// </summary>
    public class vp_Viewport
    {
        public enum eLongMeasure { mm, cm, Millimeter }

        public enum eTextPortrayal { Text, FontSize, VARIABLE }

        private float m_MarginX;
        private float m_MarginY;

        public vp_Viewport()
        {
        }

        /// <summary>
        /// Unit of lengths on the printout.
        /// </summary>
        public eLongMeasure PrinterMeasure { get; set; }

        /// <summary>
        /// Unit of lengths shown beside the primary ones.
        /// </summary>
        public eLongMeasure SecondaryLMeasure { get; set; }

        /// <summary>
        /// How text scales with the zoom.
        /// </summary>
        public eTextPortrayal TextPortrayal { get; set; }

        public bool ColorBlackWhite { get; set; }

        public bool OptimizedForFax { get; set; }

        public Font Font { get; set; }

        /// <summary>
        /// Layer of the picture's objects in a DXF; empty or null means layer "0".
        /// </summary>
        public string DXFLayer { get; set; }

        /// <summary>
        /// Free space around the drawing on screen and paper, in the printer measure.
        /// </summary>
        public void SetMargin(float x, float y)
        {
            m_MarginX = x;
            m_MarginY = y;
        }
    }

    /// <summary>
    /// The root of a drawing: a viewport and the objects drawn through it.
    /// </summary>
    public class vp_Picture
    {
        private readonly List<vp_Object> m_Collection = new List<vp_Object>();

        public vp_Picture(vp_Viewport viewport)
        {
            Viewport = viewport;
        }

        public vp_Viewport Viewport { get; }

        public void Add(vp_Object o)
        {
            m_Collection.Add(o);
        }

        /// <summary>
        /// Writes the picture as an ASCII DXF (AutoCAD R12) in world units, every object on the
        /// viewport's DXFLayer in its own DXFColor. An existing file is overwritten.
        /// </summary>
        public void DXF(string fileName)
        {
            Extent extent = new Extent();
            m_Collection.ForEach(o => o.AddTo(extent));
            string layer = string.IsNullOrEmpty(Viewport.DXFLayer) ? "0" : Viewport.DXFLayer;
            using (DXFWriter writer = new DXFWriter(fileName, layer))
            {
                writer.Begin(extent);
                m_Collection.ForEach(o => o.WriteDXF(writer));
                writer.End();
            }
        }
    }

    /// <summary>
    /// Smallest axis-parallel box around the points added; empty until the first.
    /// </summary>
    internal class Extent
    {
        public double MinX = double.MaxValue;
        public double MinY = double.MaxValue;
        public double MaxX = double.MinValue;
        public double MaxY = double.MinValue;

        public bool IsEmpty
        {
            get { return MinX > MaxX; }
        }

        public void Add(double x, double y)
        {
            MinX = System.Math.Min(MinX, x);
            MinY = System.Math.Min(MinY, y);
            MaxX = System.Math.Max(MaxX, x);
            MaxY = System.Math.Max(MaxY, y);
        }

        public RectangleF ToRectangleF()
        {
            return IsEmpty ? RectangleF.Empty : new RectangleF((float)MinX, (float)MinY, (float)(MaxX - MinX), (float)(MaxY - MinY));
        }
    }
}
