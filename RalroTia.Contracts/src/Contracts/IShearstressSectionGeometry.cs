/*
 * Holds the drawing parts of one shear-stress section: help polylines, one stress polyline and a
 * list of text labels.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    // nur lesbare Zugriffe, deswegen ist das getter-only-interface
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IShearstressSectionGeometry
    {
        List<IPolyline> Helplines { get; }

        IPolyline StressLine { get; }

        List<IText> Labels { get; }
    }

}
