/*
 * Takes all matrix generation unchanged from RectangularCornerMatrixProvider.
 */
namespace RalroTia.Calculation.EC2.MatrixProviders
{
    internal class WallcornerMatrixProvider : RectangularCornerMatrixProvider
    {
        public WallcornerMatrixProvider()
            : base()
        {
        }
    }
}
