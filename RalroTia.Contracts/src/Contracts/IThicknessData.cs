/*
 * Holds slab thickness input: a constant thickness and two split thicknesses side by side with an
 * IsConstant flag. It also carries the split direction, the step surface and a ceiling distance,
 * and it notifies property changes.
 */
using System.ComponentModel;
using SellaVia.Measurement;
using SellaVia.Common;

namespace RalroTia.Contracts
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IThicknessData : INotifyPropertyChanged
    {
        bool IsConstant { get; set; }
        IMeasurementProperty<Linear> Constant { get; }
        IMeasurementProperty<Linear> Thickness1 { get; }
        IMeasurementProperty<Linear> Thickness2 { get; }
        ESlabThicknessSplitDirection Direction { get; set; }
        ESlabThicknessSplitStepSurface StepSurface { get; set; }
        IMeasurementProperty<Linear> DistanceCeiling { get; }

    }
}
