/*
 * One drawn perimeter: its polylines, tagged with an EIdentifier such as u0 or u1.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IPerimeterGeometry
    {
        EIdentifier ID { get; }

        List<IPolyline> Lines { get; }
    }
}
