/*
 * Plan drawing of an arrangement: rail geometry, perimeter lines and dimension lines. MarkRails is
 * its only settable member.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IArrangementPlanGeometry
    {
        bool MarkRails { get; set; }

        List<IRailPlanGeometry> Rails { get; }

        List<IPolyline> PerimeterLines { get; }

		List<IDimensionLineGeometry> DimensionLines { get; }
	}
}
