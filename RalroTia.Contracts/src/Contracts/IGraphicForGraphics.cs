/*
 * A drawable for System.Drawing: its Bounds and a Draw into a given rectangle.
 */
using System.Drawing;

namespace RalroTia.Contracts
{
    public interface IGraphicForGraphics
    {
        RectangleF Bounds { get; }

        void Draw(Graphics g, Rectangle rect);
    }
}
