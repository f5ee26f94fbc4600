/*
 * An edge type with its X and Y edge models, all settable.
 */
namespace RalroTia.Contracts
{
    public interface IInnerPerimeterAdditionalProperties
    {
        EColumnLocation EdgeType { get; set; }

        IEdgeModel EdgeX { get; set; }

        IEdgeModel EdgeY { get; set; }
    }
}
