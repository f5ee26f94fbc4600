/*
 * One slab edge: r, Angle and the EMathDirection side sign, all settable.
 */
namespace RalroTia.Contracts
{
    public interface IEdgeModel
    {
        double r { get; set; }

        double Angle { get; set; }

        EMathDirection Direction { get; set; }
    }
}
