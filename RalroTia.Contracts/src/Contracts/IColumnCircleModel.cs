/*
 * Geometry model of a round column; Angle_u0 is its only settable member.
 */
using System;

namespace RalroTia.Contracts
{
    public interface IColumnCircleModel : IGeometryModel, ICloneable
    {
        double d { get; }

        double Radius { get; }

        double Angle_u0 { get; set; }
    }
}
