/*
 * IArrangementModel plus read-only sr0 and sr, as IAUSArrangementModel also has.
 */
namespace RalroTia.Contracts
{
    public interface IEC2ArrangementModel : IArrangementModel
    {
        double sr0 { get; }

        double sr { get; }
    }
}
