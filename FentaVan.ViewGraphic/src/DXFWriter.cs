using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;

namespace FentaVan.ViewGraphic
{
    /// <summary>
    /// Writes a plain ASCII DXF of AutoCAD R12 (AC1009): HEADER, TABLES (the CONTINUOUS line type
    /// and the one layer), ENTITIES and EOF, each value as a group code line and a value line.
    /// Coordinates go out as they are, in the drawing's own units, with z = 0.
    /// </summary>
    internal sealed class DXFWriter : IDisposable
    {
        /// <summary>
        /// Colour index that takes the layer's colour.
        /// </summary>
        public const int ByLayer = 256;

        private readonly StreamWriter m_Writer;
        private readonly string m_Layer;

        public DXFWriter(string fileName, string layer, vp_Viewport viewport = null)
        {
            m_Writer = new StreamWriter(fileName, false, Encoding.ASCII) { NewLine = "\r\n" };
            m_Layer = layer;
            Viewport = viewport;
        }

        /// <summary>
        /// The viewport of the picture written (its font and units), if any.
        /// </summary>
        public vp_Viewport Viewport { get; }

        /// <summary>
        /// Transformation of the group being written, applied to the entities' points; null: none.
        /// </summary>
        public Matrix Transform { get; set; }

        /// <summary>
        /// HEADER with the version and the drawing's extent, TABLES, and the start of ENTITIES.
        /// </summary>
        public void Begin(Extent extent)
        {
            Section("HEADER");
            Text(9, "$ACADVER");
            Text(1, "AC1009");
            Text(9, "$INSBASE");
            Point(10, 0, 0);
            if (!extent.IsEmpty)
            {
                Text(9, "$EXTMIN");
                Point(10, extent.MinX, extent.MinY);
                Text(9, "$EXTMAX");
                Point(10, extent.MaxX, extent.MaxY);
            }
            Text(0, "ENDSEC");

            Section("TABLES");
            Table("LTYPE");
            Text(0, "LTYPE");
            Text(2, "CONTINUOUS");
            Integer(70, 0);
            Text(3, "Solid line");
            Integer(72, 65);
            Integer(73, 0);
            Value(40, 0);
            Text(0, "ENDTAB");
            Table("LAYER");
            Text(0, "LAYER");
            Text(2, m_Layer);
            Integer(70, 0);
            Integer(62, 7);
            Text(6, "CONTINUOUS");
            Text(0, "ENDTAB");
            Text(0, "ENDSEC");

            Section("ENTITIES");
        }

        /// <summary>
        /// Ends ENTITIES and the file.
        /// </summary>
        public void End()
        {
            Text(0, "ENDSEC");
            Text(0, "EOF");
        }

        /// <summary>
        /// Starts an entity on the layer in the given colour; its values follow.
        /// </summary>
        public void Entity(string type, int color)
        {
            Text(0, type);
            Text(8, m_Layer);
            Integer(62, color);
        }

        /// <summary>
        /// A closed POLYLINE through the points, with its VERTEX entities and SEQEND. A last point on
        /// top of the first is left out, as closing the outline joins them.
        /// </summary>
        public void Polyline(List<vp_Point> points, int color, bool closed = true)
        {
            int count = points.Count;
            if (closed && count > 1 && Math.Abs(points[count - 1].X - points[0].X) < 1e-9 && Math.Abs(points[count - 1].Y - points[0].Y) < 1e-9)
            {
                count--;
            }
            Entity("POLYLINE", color);
            Integer(66, 1);
            Point(10, 0, 0);
            Integer(70, closed ? 1 : 0);
            for (int i = 0; i < count; i++)
            {
                Text(0, "VERTEX");
                Text(8, m_Layer);
                WorldPoint(10, points[i].X, points[i].Y);
            }
            Text(0, "SEQEND");
            Text(8, m_Layer);
        }

        /// <summary>
        /// A LINE from (x1, y1) to (x2, y2).
        /// </summary>
        public void Line(double x1, double y1, double x2, double y2, int color)
        {
            Entity("LINE", color);
            WorldPoint(10, x1, y1);
            WorldPoint(11, x2, y2);
        }

        /// <summary>
        /// A TEXT of the given height at (x, y), rotated by angleDeg; horizontal 0 left, 1 centre,
        /// 2 right; vertical 0 baseline, 1 bottom, 2 middle, 3 top.
        /// </summary>
        public void TextEntity(double x, double y, double height, string text, double angleDeg, int horizontal, int vertical, int color)
        {
            Entity("TEXT", color);
            WorldPoint(10, x, y);
            Value(40, height);
            Text(1, text ?? string.Empty);
            if (angleDeg != 0)
            {
                Value(50, angleDeg);
            }
            if (horizontal != 0 || vertical != 0)
            {
                Integer(72, horizontal);
                WorldPoint(11, x, y);
                Integer(73, vertical);
            }
        }

        /// <summary>
        /// A point of an entity, through Transform.
        /// </summary>
        public void WorldPoint(int code, double x, double y)
        {
            if (Transform != null)
            {
                PointF[] p = { new PointF((float)x, (float)y) };
                Transform.TransformPoints(p);
                x = p[0].X;
                y = p[0].Y;
            }
            Point(code, x, y);
        }

        /// <summary>
        /// A point as its x (code), y (code + 10) and z (code + 20) values.
        /// </summary>
        public void Point(int code, double x, double y)
        {
            Value(code, x);
            Value(code + 10, y);
            Value(code + 20, 0);
        }

        public void Value(int code, double value)
        {
            Text(code, value.ToString("0.0###########", CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
            m_Writer.Dispose();
        }

        private void Integer(int code, int value)
        {
            Text(code, value.ToString(CultureInfo.InvariantCulture));
        }

        private void Section(string name)
        {
            Text(0, "SECTION");
            Text(2, name);
        }

        private void Table(string name)
        {
            Text(0, "TABLE");
            Text(2, name);
            Integer(70, 1);
        }

        private void Text(int code, string value)
        {
            m_Writer.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            m_Writer.WriteLine(value);
        }
    }
}
