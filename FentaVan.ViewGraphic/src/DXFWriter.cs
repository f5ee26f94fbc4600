using System;
using System.Collections.Generic;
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

        public DXFWriter(string fileName, string layer)
        {
            m_Writer = new StreamWriter(fileName, false, Encoding.ASCII) { NewLine = "\r\n" };
            m_Layer = layer;
        }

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
        public void Polyline(List<vp_Point> points, int color)
        {
            int count = points.Count;
            if (count > 1 && Math.Abs(points[count - 1].X - points[0].X) < 1e-9 && Math.Abs(points[count - 1].Y - points[0].Y) < 1e-9)
            {
                count--;
            }
            Entity("POLYLINE", color);
            Integer(66, 1);
            Point(10, 0, 0);
            Integer(70, 1);
            for (int i = 0; i < count; i++)
            {
                Text(0, "VERTEX");
                Text(8, m_Layer);
                Point(10, points[i].X, points[i].Y);
            }
            Text(0, "SEQEND");
            Text(8, m_Layer);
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
