/*
 * Takes all edge matrix generation unchanged from RectangularEdgeMatrixProvider.
 */
namespace RalroTia.Calculation.EC2.MatrixProviders
{
    internal class WallendMatrixProvider : RectangularEdgeMatrixProvider
    {
        public WallendMatrixProvider()
            : base()
        {
        }
    }
}
