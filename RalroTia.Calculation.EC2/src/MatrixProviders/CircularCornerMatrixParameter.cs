/*
 * Adds radial offsets sr0 and sr to the rectangular corner parameters used by the circular corner
 * providers.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public class CircularCornerMatrixParameter : RectangularCornerMatrixParameter
    {
        public double sr0 { get; set; }
        public double sr { get; set; }
    }
}
