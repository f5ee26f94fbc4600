/*
 * Extends reinforcement input with a layer collection, its own layer input mode and an effective
 * height; the inherited ratio stays settable.
 */
using System.ComponentModel;
using SellaVia.Common;
using SellaVia.Measurement;


namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IReinforcementInputLayers : IReinforcementInput
    {
        EReinforcementLayerInputMode InputMode { get; set; }
        IReinforcementLayerCollection Layers { get; }
        IMeasurementProperty<Linear> EffectiveHeight { get; }
    }
}
