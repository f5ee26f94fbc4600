/*
 * Column input: the reference, floor level, count, shape and location are settable. Dimensions and
 * Edge are get-only objects, so they are changed through their own members.
 */
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IColumn : INotifyPropertyChanged
    {
        string ColumnReference { get; set; }

        string FloorLevel { get; set; }

        int ColumnCount { get; set; }

        EColumnShape Shape { get; set; }

        EColumnLocation Location { get; set; }

        IColumnDimensions Dimensions { get; }

        IColumnEdge Edge { get; }
    }
}
