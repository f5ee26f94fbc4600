namespace RalroTia.Contracts
{
    /// <summary>
    /// Dimensions of an L-shaped column, given by the width and height of its bounding rectangle.
    /// </summary>
    public interface ILColumnDimensions : IRectangularColumnDimensions
    {
    }
}
