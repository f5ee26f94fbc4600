/*
 * A point list, like IPolygon, but a separate type for line drawings.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SellaVia.Math;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IPolyline
    {
        List<Vector2D> Points { get; }
    }
}
