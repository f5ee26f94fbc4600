/*
 * Opening shapes; IOpening, IOpeningModel and IOpeningPlanGeometry each expose one as Shape.
 */
namespace RalroTia.Contracts
{
    public enum EOpeningShape
    {
        Rectangular,
        Circular,
    }
}
