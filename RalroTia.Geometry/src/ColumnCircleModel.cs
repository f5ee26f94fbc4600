using System;
using System.Drawing;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Circular column of diameter d. Angle_u0 is the arc counted for u0, the full circle until a
    /// location strategy lowers it.
    /// </summary>
    [Serializable]
    public class ColumnCircleModel : ColumnBaseModel, IColumnCircleModel
    {
        public ColumnCircleModel(double d)
        {
            this.d = d;
            Angle_u0 = 360;
        }

        public override EColumnShape ColumnType => EColumnShape.Circular;

        public override RectangleF ColumnBounds => new RectangleF((float)-Radius, (float)-Radius, (float)d, (float)d);

        public double d { get; private set; }

        public double Radius => d / 2;

        public double Angle_u0 { get; set; }
    }
}
