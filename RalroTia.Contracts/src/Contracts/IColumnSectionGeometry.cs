/*
 * Column section drawing; its contour is a list of polylines, not one IPolygon as in plan.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IColumnSectionGeometry
    {
        List<IPolyline> Contour { get; }

        List<IDimensionLineGeometry> DimensionLines { get; }

        List<IPolyline> HelpLines { get; }
    }
}
