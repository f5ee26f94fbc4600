/*
 * Adds radial offsets sr0 and sr, read by the internal oval provider, to the internal rectangular
 * parameters.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public class InternalOvalMatrixParameter : InternalRectangularMatrixParameter
    {
        public double sr0 { get; set; }
        public double sr { get; set; }
    }
}
