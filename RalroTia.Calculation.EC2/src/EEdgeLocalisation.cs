/*
 * Picks which row or column of an edge matrix the edge reduction changes.
 */
namespace RalroTia.Calculation.EC2
{
    public enum EEdgeLocalisation
    {
        Top,
        Bottom,
        Left,
        Right,
    }
}
