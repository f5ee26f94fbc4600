/*
 * X and Y axis drawings, each paired with an IAxxisMomentGeometry.
 */
namespace RalroTia.Contracts
{
    public interface ICoordinateSystemGeometry
    {
        IAxxisGeometry XAxxis { get; }
        IAxxisMomentGeometry Mx { get; }

        IAxxisGeometry YAxxis { get; }
        IAxxisMomentGeometry My { get; }
    }
}
