/*
 * A round IOpening whose size is one diameter; IOpenings keeps these in CircularOpenings.
 */
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface ICircularOpening : IOpening, INotifyPropertyChanged
    {
        IMeasurementProperty<Linear> Diameter { get; }
    }
}
