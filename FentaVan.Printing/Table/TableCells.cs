using System;
using System.Drawing;
using SellaVia.Printing;

namespace FentaVan.Printing.Table.TableCells
{
    /// <summary>
    /// The frame lines a cell draws round itself.
    /// </summary>
    [Flags]
    public enum EFrameCell
    {
        None = 0,
        Left = 1,
        Right = 2,
        LeftDouble = 4,
        Bottom = 8,
    }

    /// <summary>
    /// What a table cell shows; it draws itself into the cell's rectangle.
    /// </summary>
    public abstract class CellContent
    {
        protected CellContent(string text, Font font)
        {
            Text = text ?? "";
            Font = font;
        }

        public string Text { get; private set; }

        public Font Font { get; private set; }

        /// <summary>
        /// Draws the content centred in the rectangle (mm).
        /// </summary>
        public abstract void Draw(Graphics g, RectangleF cell);
    }

    /// <summary>
    /// Plain text.
    /// </summary>
    public class TextCell : CellContent
    {
        public TextCell(string text, Font font)
            : base(text, font)
        {
        }

        public override void Draw(Graphics g, RectangleF cell)
        {
            float width = FormattedText.Width(g, Text, Font);
            float height = FormattedText.HeightOf(Font);
            FormattedText.DrawText(g, Text, Font, Brushes.Black, cell.X + (cell.Width - width) / 2, cell.Y + (cell.Height - height) / 2);
        }
    }

    /// <summary>
    /// Text with the page frame's markup (bold, sub- and superscripts …), and frame lines of its
    /// own.
    /// </summary>
    public class FormatCell : CellContent
    {
        public FormatCell(string text, Font font)
            : base(text, font)
        {
        }

        public EFrameCell FrameCell { get; set; }

        public override void Draw(Graphics g, RectangleF cell)
        {
            FormattedText text = new FormattedText(Text);
            float width = text.Measure(g, Font);
            float height = FormattedText.HeightOf(Font);
            float x = cell.X + (cell.Width - width) / 2;
            float top = cell.Y + (cell.Height - height) / 2;
            text.Draw(g, Font, x, x, top, false);

            using (Pen pen = new Pen(Color.Black, 0.2f))
            {
                if ((FrameCell & EFrameCell.Left) != 0)
                    g.DrawLine(pen, cell.Left, cell.Top, cell.Left, cell.Bottom);
                if ((FrameCell & EFrameCell.LeftDouble) != 0)
                {
                    g.DrawLine(pen, cell.Left, cell.Top, cell.Left, cell.Bottom);
                    g.DrawLine(pen, cell.Left + 0.6f, cell.Top, cell.Left + 0.6f, cell.Bottom);
                }
                if ((FrameCell & EFrameCell.Right) != 0)
                    g.DrawLine(pen, cell.Right, cell.Top, cell.Right, cell.Bottom);
                if ((FrameCell & EFrameCell.Bottom) != 0)
                    g.DrawLine(pen, cell.Left, cell.Bottom, cell.Right, cell.Bottom);
            }
        }
    }
}
