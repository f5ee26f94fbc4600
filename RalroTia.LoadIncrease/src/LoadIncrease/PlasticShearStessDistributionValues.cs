/*
 * Holds two data sets: plain centroid offsets and W1 values, and the result record that the EC2
 * strategy fills with shifted moments, kx and ky, W1 values and the plastic β, exposed through the
 * results interface.
 */
using RalroTia.Contracts;
using System.Windows;
using SellaVia.Common;

namespace RalroTia.LoadIncrease
{
    class PlasticShearStessDistributionValues
    {
        public PlasticShearStessDistributionValues()
        {
        }
        /// <summary>
        /// S
        /// </summary>
        public double xs { get; set; }
        /// <summary>
        /// S
        /// </summary>
        public double ys { get; set; }
        /// <summary>
        /// W1
        /// </summary>
        public double W1x { get; set; }
        /// <summary>
        /// W1
        /// </summary>
        public double W1y { get; set; }
    }

    /// <summary>
    /// The unit-typed values are created once and are read-only; the strategy writes them through a
    /// unit indexer, e.g. W1x[Surface.mm2], and Beta holds the plastic β before Run compares it
    /// with the formula.
    /// </summary>
    class PlasticShearStessDistributionResults: IEC2PlasticShearStessDistributionResults
    {
        public double kx { get; set; }
        public double ky { get; set; }
        public SellaVia.Measurement.Surface W1x { get; } = SellaVia.Measurement.Surface.Create();
        public SellaVia.Measurement.Surface W1y { get; } = SellaVia.Measurement.Surface.Create();
        public SellaVia.Measurement.PointMoment M_Edx { get; } = SellaVia.Measurement.PointMoment.Create();
        public SellaVia.Measurement.PointMoment M_Edy { get; } = SellaVia.Measurement.PointMoment.Create();

        public double Beta { get; set; }



    }
}
