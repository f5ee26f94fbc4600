/*
 * Plan drawing of the column: a closed contour, dimension lines and help lines.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IColumnPlanGeometry
    {
        IPolygon Contour { get; }

		List<IDimensionLineGeometry> DimensionLines { get; }

        List<IPolyline> HelpLines { get; }
    }
}
