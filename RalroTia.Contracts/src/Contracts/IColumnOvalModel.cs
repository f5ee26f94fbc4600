/*
 * Oval column model built on the rectangle model, adding settable L1_u0 and Angle_u0.
 */
using System;

namespace RalroTia.Contracts
{
    public interface IColumnOvalModel : IColumnRectangleModel, IGeometryModel, ICloneable
    {
        double L1_u0 { get; set; }
        double Angle_u0 { get; set; }
    }
}
