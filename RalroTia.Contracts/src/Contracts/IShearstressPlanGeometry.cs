/*
 * Holds the list of shear-stress perimeter geometries, and a property grid can expand it.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IShearstressPlanGeometry
    {
        List<IShearstressPerimeterGeometry> Perimeters { get; }
    }
}
