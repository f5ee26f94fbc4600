/*
 * Adds the radial offsets sr0 and sr to the internal rectangular column parameters.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public class InternalCircularMatrixParameter : InternalRectangularMatrixParameter
    {
        public double sr0 { get; set; }
        public double sr { get; set; }
    }
}
