/*
 * Whether static height is entered directly or taken from reinforcement.
 */
namespace RalroTia.Contracts
{
    public enum EStaticHeightInput
    {
        Direct,
        Reinforcement
    }
}
