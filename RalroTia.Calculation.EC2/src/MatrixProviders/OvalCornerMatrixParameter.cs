/*
 * Adds radial offsets sr0 and sr to the rectangular corner parameters, read by the oval corner
 * provider.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public class OvalCornerMatrixParameter : RectangularCornerMatrixParameter
    {
        public double sr0 { get; set; }
        public double sr { get; set; }
    }
}
