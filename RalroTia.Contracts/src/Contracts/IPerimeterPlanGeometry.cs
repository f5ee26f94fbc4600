/*
 * All drawn perimeters of the plan view, one IPerimeterGeometry each.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IPerimeterPlanGeometry
    {
        List<IPerimeterGeometry> Perimeters { get; }
    }
}
