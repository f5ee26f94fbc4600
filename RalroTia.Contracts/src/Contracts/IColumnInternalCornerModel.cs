/*
 * Read-only corner geometry: influence length, wall thickness and two reduced influence lengths.
 */
using System;

namespace RalroTia.Contracts
{
    public interface IColumnInternalCornerModel : IGeometryModel, ICloneable
    {
        double LengthOfInfluence { get; }

        double Wallthickness { get; }

        double ReducedLengthOfInfluence { get; }

        double ReducedLengthOfInfluence_u0 { get; }
    }
}
