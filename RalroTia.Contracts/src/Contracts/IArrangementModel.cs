/*
 * Base of IEC2ArrangementModel and IAUSArrangementModel: type, geometry and dA.
 */
namespace RalroTia.Contracts
{
    public interface IArrangementModel
    {
        EArrangementType ArrangementType { get; }

        IGeometryModel GeometryModel { get; }

        double dA { get; }
    }
}
