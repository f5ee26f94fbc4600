/*
 * Oval column dimensions: the circular diameter plus a measured Length.
 */
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IOvalColumnDimensions : ICircularColumnDimensions, IColumnDimensions, INotifyPropertyChanged
    {
        IMeasurementProperty<Linear> Length { get; }
    }
}
