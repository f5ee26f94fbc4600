/*
 * Shear-stress results split into per-section lists of point results, with the maximum point
 * exposed separately.
 */
using System.ComponentModel;
using System.Collections.Generic;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IACI318ShearstressResults
    {
        List<IACI318ShearstressSectionResults> ShearstressSections { get; }
        IACI318ShearstressPointResults MaxPoint { get; }
    }
}
