/*
 * Read-only anchor dimensions; IArrangement3DGeometry lists them as AnchorGeometries.
 */
namespace RalroTia.Contracts
{
    public interface IAnchorGeometry
    {
        double AnchorDiameter { get; }

        double AnchorHeaderDiameter { get; }

        double AnchorHeight { get; }
    }
}
