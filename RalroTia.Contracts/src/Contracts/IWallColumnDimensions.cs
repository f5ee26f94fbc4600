/*
 * Wall column dimensions: a thickness and an effective length as linear measurements, with a flag
 * marking whether the effective length is automatic.
 */
using System.ComponentModel;
using SellaVia.Common;
using SellaVia.Measurement;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IWallColumnDimensions : IColumnDimensions, INotifyPropertyChanged
    {
        IMeasurementProperty<Linear> Thickness { get; }
        bool IsAutoEffectiveLength { get; set; }
        IMeasurementProperty<Linear> EffectiveLength { get; }
    }
}
