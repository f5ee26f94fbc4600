/*
 * One shear-stress perimeter: its section geometries plus a text for the maximum value.
 */
using System.Collections.Generic;

namespace RalroTia.Contracts
{
    public interface IShearstressPerimeterGeometry
    {
        List<IShearstressSectionGeometry> Sections { get; }
        IText MaxValue { get; }
    }
}
