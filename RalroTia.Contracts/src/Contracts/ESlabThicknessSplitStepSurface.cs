/*
 * Which slab surface, top or bottom, carries the step of a thickness split.
 */
namespace RalroTia.Contracts
{
    public enum ESlabThicknessSplitStepSurface
    {
        Top,
        Bottom
    }
}
