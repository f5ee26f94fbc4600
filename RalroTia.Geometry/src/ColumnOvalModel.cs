/*
 * Oval column that extends the rectangle column model, reports its shape as Oval, and adds two
 * settable values.
 */
using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    [Serializable]
    public class ColumnOvalModel : ColumnRectangleModel, IColumnOvalModel
    {
        /// <summary>
        /// Passes the position unchanged to the base constructor.
        /// </summary>
        public ColumnOvalModel(double x, double y) : base(x, y) { }

        public override EColumnShape ColumnType => EColumnShape.Oval;

        public double L1_u0 { get; set; }

        public double Angle_u0 { get; set; }
    }
}
