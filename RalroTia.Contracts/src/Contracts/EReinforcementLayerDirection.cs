/*
 * Direction of a reinforcement layer: horizontal or vertical.
 */
namespace RalroTia.Contracts
{
    public enum EReinforcementLayerDirection
    {
        Horizontal,
        Vertical
    }
}
