/*
 * Load increase results that add kx, ky, W1x, W1y, Beta and two point moments; IEC2Results exposes
 * them as PlasticShearStessDistribution.
 */
using SellaVia.Measurement;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IEC2PlasticShearStessDistributionResults : ILoadIncreaseResults
    {
        double kx { get; }

        double ky { get; }

        Surface W1x { get; }

        Surface W1y { get; }

        double Beta { get; }

        PointMoment M_Edx { get; }

        PointMoment M_Edy { get; }
    }
}
