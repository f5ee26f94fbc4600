/*
 * A polygon given by its list of 2D points, used for contours.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SellaVia.Math;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IPolygon
    {
        List<Vector2D> Points { get; }
    }
}
