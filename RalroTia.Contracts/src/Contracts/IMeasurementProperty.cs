/*
 * A measured value: the base exposes Value. The generic form also reads and writes it in a chosen
 * unit through an indexer and formats it, with or without the unit shown.
 */
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(MeasurementPropertyConverter))]
	public interface IMeasurementProperty : INotifyPropertyChanged
    {
        double Value { get;set; }
    }

    /// <summary>
    /// MeasurementType must derive from MeasurementBase and have a public parameterless
    /// constructor.
    /// </summary>
    public interface IMeasurementProperty<MeasurementType> : IMeasurementProperty where MeasurementType : MeasurementBase, new()
    {
        double this[MeasurementUnit<MeasurementType> unit] { get; set; }

        string ToString(MeasurementUnit<MeasurementType> unit);

        string ToString(MeasurementUnit<MeasurementType> unit, bool isUnitVisible);
    }
}
