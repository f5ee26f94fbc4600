/*
 * Rail placing: at the top or at the bottom.
 */
namespace RalroTia.Contracts
{
    public enum ERailPlacing
    {
        Top,
        Bottom
    }
}
