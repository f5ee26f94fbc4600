/*
 * A point whose X, Y and Z are measured lengths with change notification; IOpening uses one as
 * Center.
 */
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface ILinearPoint : INotifyPropertyChanged
    {
        IMeasurementProperty<Linear> X { get; }

        IMeasurementProperty<Linear> Y { get; }

        IMeasurementProperty<Linear> Z { get; }
    }
}
