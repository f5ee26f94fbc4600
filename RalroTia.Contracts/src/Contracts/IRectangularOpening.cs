/*
 * Gives an opening a width and a height as linear measurement properties without setters, and
 * notifies property changes.
 */
using SellaVia.Common;
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IRectangularOpening : IOpening, INotifyPropertyChanged
    {
        IMeasurementProperty<Linear> Width { get; }
        IMeasurementProperty<Linear> Height { get; }
    }
}
