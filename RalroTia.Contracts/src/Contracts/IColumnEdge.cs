/*
 * Edge position of a column plus two measured lengths, Horizontal and Vertical, changed through
 * their own members.
 */
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IColumnEdge : INotifyPropertyChanged
    {
        EColumnEdge EdgePosition { get; set; }

        IMeasurementProperty<Linear> Horizontal { get; }

        IMeasurementProperty<Linear> Vertical { get; }
    }
}
