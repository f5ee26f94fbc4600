/*
 * Wall-end geometry model: influence length, wall thickness and three reduced counterparts. Every
 * member is settable.
 */
using System;

namespace RalroTia.Contracts
{
    public interface IColumnWallendModel : IGeometryModel, ICloneable
    {
        double LengthOfInfluence { get; set; }

        double Wallthickness { get; set; }

        double ReducedWallthickness { get; set; }

        double ReducedLengthOfInfluence { get; set; }

        double ReducedLengthOfInfluence_u0 { get; set; }
    }
}
