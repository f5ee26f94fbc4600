/*
 * A perimeter as a list of ISection pieces, such as arcs and lines, and its length.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IPerimeter
    {
        List<ISection> Sections { get; }

        double length { get; }
    }
}
