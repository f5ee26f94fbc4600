/*
 * Load input: a shear load and two moments as measured properties, a load increase factor with its
 * ELoadIncreaseFactor mode, and a flag to apply minimum moments.
 */
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface ILoading : INotifyPropertyChanged
    {
        ELoadIncreaseFactor LoadIncreaseFactorInput { get; set; }

        double LoadIncreaseFactor { get; set; }

        IMeasurementProperty<Pointload> ShearLoad { get; }

        IMeasurementProperty<PointMoment> MomentHorizontal { get; }

        IMeasurementProperty<PointMoment> MomentVertical { get; }

        bool ApplyMinimumMoments { get; set; }
    }
}
