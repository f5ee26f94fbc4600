using System;
using System.Drawing;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Rectangular column x by y. The reduced sizes x1, y1 and x1_u0, y1_u0 start at the full sizes
    /// and are lowered only where a rule applies.
    /// </summary>
    [Serializable]
    public class ColumnRectangleModel : ColumnBaseModel, IColumnRectangleModel
    {
        public ColumnRectangleModel(double x, double y)
        {
            this.x = x;
            this.y = y;
            x1 = x;
            y1 = y;
            x1_u0 = x;
            y1_u0 = y;
        }

        public override EColumnShape ColumnType => EColumnShape.Rectangular;

        public override RectangleF ColumnBounds => new RectangleF((float)(-x / 2), (float)(-y / 2), (float)x, (float)y);

        public double x { get; set; }

        public double x1 { get; set; }

        public double x1_u0 { get; set; }

        public double y { get; set; }

        public double y1 { get; set; }

        public double y1_u0 { get; set; }
    }
}
