/*
 * Adds a width and a height to column dimensions as linear measurement properties without setters,
 * and raises property-change notifications.
 */
using SellaVia.Common;
using SellaVia.Measurement;
using System.ComponentModel;
namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IRectangularColumnDimensions : IColumnDimensions, INotifyPropertyChanged
    {
        IMeasurementProperty<Linear> Width { get; }
        IMeasurementProperty<Linear> Height { get; }
    }
}
