using System;
using System.Drawing;
using FentaVan.Printing.Table.TableCells;
using SellaVia;

namespace FentaVan.Printing.Table
{
    /// <summary>
    /// One cell of a table: its content (may stay empty) and whether a frame is drawn round it.
    /// </summary>
    public class TableCell
    {
        public CellContent Content { get; set; }

        public bool IsDrawCellFrame { get; set; } = true;
    }

    /// <summary>
    /// A table on a report page: a header row and <c>rowCount</c> rows, placed in millimetres and
    /// drawn onto the rows of a page frame.
    /// </summary>
    public class Table
    {
        private readonly double m_left;
        private readonly double m_top;
        private readonly double m_width;
        private readonly double[] m_columnWidths;

        /// <param name="left">left edge (mm)</param>
        /// <param name="top">top edge of the header (mm)</param>
        /// <param name="width">room the table may take (mm); the columns may use less</param>
        /// <param name="rowCount">rows below the header</param>
        /// <param name="columnWidths">width of each column (mm)</param>
        public Table(double left, double top, double width, int rowCount, double[] columnWidths)
        {
            m_left = left;
            m_top = top;
            m_width = width;
            m_columnWidths = columnWidths ?? new double[0];
            int rows = Math.Max(0, rowCount);
            Cells = new TableCell[rows, Colums];
            HeaderCells = new TableCell[Colums];
            for (int col = 0; col < Colums; col++)
            {
                HeaderCells[col] = new TableCell();
                for (int row = 0; row < rows; row++)
                    Cells[row, col] = new TableCell();
            }
        }

        /// <summary>
        /// Number of columns.
        /// </summary>
        public int Colums
        {
            get { return m_columnWidths.Length; }
        }

        public TableCell[,] Cells { get; private set; }

        public TableCell[] HeaderCells { get; private set; }

        public double HeaderHeight { get; set; } = 5;

        public double RowHeight { get; set; } = 5;

        /// <summary>
        /// Blank rows the page frame leaves under the table.
        /// </summary>
        public int EmptyLinesUnderTheTable { get; set; }

        /// <summary>
        /// Draws the table when the page frame's current row lies on the page being drawn, then
        /// moves the frame's current row below the table (and the blank rows), whichever page is
        /// drawn, so the layout is the same on every pass.
        /// </summary>
        public void Draw(Graphics g, PageFrame pageFrame)
        {
            int rows = Cells.GetLength(0);
            double bottom = m_top + HeaderHeight + rows * RowHeight;
            if (pageFrame.Page == pageFrame.get_PageOfRow(pageFrame.Row))
            {
                DrawRow(g, HeaderCells, m_top, HeaderHeight);
                for (int row = 0; row < rows; row++)
                {
                    TableCell[] cells = new TableCell[Colums];
                    for (int col = 0; col < Colums; col++)
                        cells[col] = Cells[row, col];
                    DrawRow(g, cells, m_top + HeaderHeight + row * RowHeight, RowHeight);
                }
            }
            pageFrame.SetRowAtCurrentY(bottom + pageFrame.HeightRow);
            if (EmptyLinesUnderTheTable > 0)
                pageFrame.OutTextRow(EmptyLinesUnderTheTable);
        }

        private void DrawRow(Graphics g, TableCell[] cells, double top, double height)
        {
            double x = m_left;
            using (Pen pen = new Pen(Color.Black, 0.2f))
            {
                for (int col = 0; col < cells.Length; col++)
                {
                    RectangleF rect = new RectangleF((float)x, (float)top, (float)m_columnWidths[col], (float)height);
                    TableCell cell = cells[col];
                    if (cell != null)
                    {
                        cell.Content?.Draw(g, rect);
                        if (cell.IsDrawCellFrame)
                            g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                    }
                    x += m_columnWidths[col];
                }
            }
        }
    }
}
