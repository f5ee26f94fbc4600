/*
 * A text to draw, with its string, an anchor point and a unit direction.
 */
using SellaVia.Math;


namespace RalroTia.Contracts
{
    public interface IText
    {
        Vector2D Point { get; }
        string Text { get; }
        UnitVector2D Direction { get; }
    }
}
