/*
 * Adds radial offsets sr0 and sr to the rectangular edge parameters.
 */
namespace RalroTia.Calculation.EC2.MatrixProviders
{
    public class EdgeCircularMatrixParameter : RectangularEdgeMatrixParameter
    {
        public double sr0 { get; set; }
        public double sr { get; set; }
    }
}
