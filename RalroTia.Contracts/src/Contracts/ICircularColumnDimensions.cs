/*
 * Dimensions of a round column: one diameter as a measured length, with change notification.
 */
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface ICircularColumnDimensions : IColumnDimensions, INotifyPropertyChanged
    {
        IMeasurementProperty<Linear> Diameter { get; }
    }
}
