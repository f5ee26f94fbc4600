/*
 * Rectangular column geometry model with six settable values: x, x1 and x1_u0, and the matching y
 * ones.
 */
using System;

namespace RalroTia.Contracts
{
    public interface IColumnRectangleModel : IGeometryModel, ICloneable
    {
        double x { get; set; }

        double x1 { get; set; }

        double x1_u0 { get; set; }

        double y { get; set; }

        double y1 { get; set; }

        double y1_u0 { get; set; }
    }
}
