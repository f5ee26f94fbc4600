/*
 * Direction of a slab thickness split: horizontal or vertical.
 */
namespace RalroTia.Contracts
{
    public enum ESlabThicknessSplitDirection
    {
        Horizontal,
        Vertical
    }
}
