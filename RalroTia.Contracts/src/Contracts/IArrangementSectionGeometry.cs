/*
 * Section drawing of an arrangement: the sheet outline, one IAnchorSectionGeometry per anchor, and
 * dimension lines.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IArrangementSectionGeometry
    {
        IPolygon SheetContour { get; }

        List<IAnchorSectionGeometry> Anchors { get; }

		List<IDimensionLineGeometry> DimensionLines { get; }
	}
}
