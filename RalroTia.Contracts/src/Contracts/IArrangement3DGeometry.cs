/*
 * 3D view data of an arrangement: one geometry per rail and the anchor dimensions.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IArrangement3DGeometry
    {
		List<IRail3DGeometry> Rails { get; }

		List<IAnchorGeometry> AnchorGeometries { get; }
	}
}
