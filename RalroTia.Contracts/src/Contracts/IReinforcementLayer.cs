/*
 * Describes one reinforcement layer: a settable direction and bars-per-metre count, plus bar
 * diameter and spacing as read-only linear measurement properties.
 */
using SellaVia.Measurement;
using SellaVia.Common;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IReinforcementLayer : INotifyPropertyChanged
    {
        EReinforcementLayerDirection Direction { get; set; }
        IMeasurementProperty<Linear> BarDiameter { get; }
        IMeasurementProperty<Linear> Spacing { get; }
        double NumberOfBarsPerMeter { get; set; }
    }
}
