/*
 * Defines the base reinforcement input with a settable ratio, and a variant that adds a read-only
 * effective height as a linear measurement.
 */
using System.ComponentModel;
using SellaVia.Measurement;
using SellaVia.Common;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IReinforcementInput : INotifyPropertyChanged
    {
        double ReinforcementRatio { get; set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IReinforcementInputRatioHeight : IReinforcementInput
    {
        IMeasurementProperty<Linear> EffectiveHeight { get; }
    }

}
