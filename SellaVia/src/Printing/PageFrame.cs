using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using SellaVia.Printing;

namespace SellaVia
{
    /// <summary>
    /// The frame of a printed page: header, footer and the area between them (ClientBound), in
    /// which a report is written row by row. Everything is in millimetres (the caller sets
    /// <c>g.PageUnit = Millimeter</c>).
    /// <para>Rows are counted across pages (Row 1 is the first row of page 1). A report is laid out
    /// in full for every page it prints: setting Page starts the layout again at row 1, and text is
    /// drawn only when the row it goes to lies on Page. The rows used tell the page count.</para>
    /// <para>Row r of a page spans [Current.Y - HeightRow, Current.Y]: Current.Y is the bottom of the
    /// current row.</para>
    /// </summary>
    public class PageFrame
    {
        private Print_PHYSICAL m_printer;
        private int m_page = 1;
        private int m_row = 1;
        private int m_rowsPerPage = 1;
        private float m_x;
        private RectangleF m_clientBound;
        private readonly Formulas m_formulas;

        public PageFrame()
        {
            Font = new Font("Arial", 9f);
            HeightRow = RowHeightOf(Font);
            m_formulas = new Formulas(this);
        }

        /// <summary>
        /// Binds the frame to the printer's page and sets the base font, which gives the row
        /// height; the client area is the margin area less header, footer and offsets.
        /// </summary>
        public void Init(Print_PHYSICAL printer, Font font)
        {
            m_printer = printer;
            Font = font;
            HeightRow = RowHeightOf(font);
            Rectangle margin = printer.MarginBounds;
            m_clientBound = new RectangleF(
                margin.Left + Offset_LeftRight,
                margin.Top + Header_Height + Offset_TopBottom,
                margin.Width - 2 * Offset_LeftRight,
                margin.Height - Header_Height - Footer_Height - 2 * Offset_TopBottom);
            m_rowsPerPage = System.Math.Max(1, (int)System.Math.Floor(m_clientBound.Height / HeightRow));
            m_row = 1;
            m_x = m_clientBound.X;
        }

        /// <summary>
        /// One row is half the font's size in points, in millimetres (9 pt gives 4.5 mm).
        /// </summary>
        private static float RowHeightOf(Font font)
        {
            return font.SizeInPoints * 0.5f;
        }

        public Font Font { get; set; }

        /// <summary>
        /// The area that is written in. Narrowing it moves the left edge of the text; the number
        /// of rows per page stays the one Init worked out.
        /// </summary>
        public RectangleF ClientBound
        {
            get { return m_clientBound; }
            set
            {
                m_clientBound = value;
                m_x = value.X;
            }
        }

        public float HeightRow { get; private set; }

        /// <summary>
        /// Where the next text goes: X after what was written on the row, Y the bottom of the row.
        /// </summary>
        public PointF Current
        {
            get { return new PointF(m_x, m_clientBound.Y + RowOfPage * HeightRow); }
        }

        /// <summary>
        /// The current row, counted across pages from 1.
        /// </summary>
        public int Row
        {
            get { return m_row; }
            set
            {
                m_row = System.Math.Max(1, value);
                m_x = m_clientBound.X;
            }
        }

        /// <summary>
        /// The page being drawn (from 1). Setting it starts the layout again at the first row.
        /// </summary>
        public int Page
        {
            get { return m_page; }
            set
            {
                m_page = value;
                Row = 1;
            }
        }

        /// <summary>
        /// The current row counted from the top of its page (from 1).
        /// </summary>
        public int RowOfPage
        {
            get { return (m_row - 1) % m_rowsPerPage + 1; }
        }

        /// <summary>
        /// The page on which row <paramref name="row"/> lies.
        /// </summary>
        public int get_PageOfRow(int row)
        {
            return (System.Math.Max(1, row) - 1) / m_rowsPerPage + 1;
        }

        public float Header_Height { get; set; }

        public float Footer_Height { get; set; }

        public float Offset_LeftRight { get; set; }

        public float Offset_TopBottom { get; set; }

        public string AddInfo { get; set; } = "";

        public string Copyright { get; set; } = "";

        public bool ColorBlackWhite { get; set; }

        public string WaterMarkText { get; set; } = "";

        public bool WaterMarkVisible { get; set; }

        public Formulas Formulas
        {
            get { return m_formulas; }
        }

        /// <summary>
        /// True when the current row lies on the page being drawn.
        /// </summary>
        public bool IsRowOnPage
        {
            get { return get_PageOfRow(m_row) == m_page; }
        }

        /// <summary>
        /// Goes to the first row of the next page, unless the current row is already a page's
        /// first row.
        /// </summary>
        public void NewPage()
        {
            if (RowOfPage > 1)
            {
                Row = get_PageOfRow(m_row) * m_rowsPerPage + 1;
            }
        }

        /// <summary>
        /// The rows still free on the current page, the current row included.
        /// </summary>
        public int RowDistanceToPageEnd()
        {
            return m_rowsPerPage - RowOfPage + 1;
        }

        /// <summary>
        /// Makes the row whose bottom is at or below <paramref name="y"/> on the current page the
        /// current row.
        /// </summary>
        public void SetRowAtCurrentY(double y)
        {
            int rowOfPage = (int)System.Math.Ceiling((y - m_clientBound.Y) / HeightRow - 1e-6);
            int firstRow = (get_PageOfRow(m_row) - 1) * m_rowsPerPage;
            Row = firstRow + System.Math.Max(1, rowOfPage);
        }

        /// <summary>
        /// Draws a rule at the bottom of the current row across the client area and goes to the
        /// next row.
        /// </summary>
        public void LineRow(Graphics g)
        {
            LineRow(g, 0.25f, DashStyle.Solid, Color.Black);
        }

        public void LineRow(Graphics g, float penWidth, DashStyle dashStyle, Color color)
        {
            if (IsRowOnPage)
            {
                float y = Current.Y - HeightRow / 2;
                using (Pen pen = new Pen(ColorBlackWhite ? Color.Black : color, penWidth) { DashStyle = dashStyle })
                {
                    g.DrawLine(pen, m_clientBound.Left, y, m_clientBound.Right, y);
                }
            }
            Row = m_row + 1;
        }

        /// <summary>
        /// Draws an image into the rectangle (mm) when the current row lies on the page, with a
        /// frame round it if asked.
        /// </summary>
        public void DrawImage(Graphics g, Image image, RectangleF rect, bool frame)
        {
            if (!IsRowOnPage || image == null) return;
            g.DrawImage(image, rect);
            if (frame)
            {
                using (Pen pen = new Pen(Color.Black, 0.2f))
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Ends the current row. <paramref name="nextRow"/> is kept for the callers; the row always
        /// ends.
        /// </summary>
        public void OutTextRow(bool nextRow)
        {
            Row = m_row + 1;
        }

        /// <summary>
        /// Leaves <paramref name="rows"/> rows.
        /// </summary>
        public void OutTextRow(int rows)
        {
            Row = m_row + rows;
        }

        public void OutTextRow(int rows, bool nextRow)
        {
            Row = m_row + rows;
        }

        /// <summary>
        /// Writes plain text on the current row and goes to the next row.
        /// </summary>
        public void OutTextRow(Graphics g, string text)
        {
            OutTextRow(g, text, true);
        }

        /// <summary>
        /// Writes plain text on the current row; with <paramref name="nextRow"/> false the next
        /// output goes on after it on the same row.
        /// </summary>
        public void OutTextRow(Graphics g, string text, bool nextRow)
        {
            if (IsRowOnPage && !string.IsNullOrEmpty(text))
            {
                FormattedText.DrawText(g, text, Font, Brushes.Black, m_x, TextTop(g));
            }
            if (!string.IsNullOrEmpty(text))
                m_x += FormattedText.Width(g, text, Font);
            if (nextRow) Row = m_row + 1;
        }

        public void OutTextRowf(Graphics g, string text)
        {
            OutTextRowf(g, text, true);
        }

        /// <summary>
        /// Writes text with markup (see <see cref="FormattedText"/>) on the current row.
        /// </summary>
        public void OutTextRowf(Graphics g, string text, bool nextRow)
        {
            FormattedText formatted = new FormattedText(text);
            if (IsRowOnPage)
            {
                m_x = formatted.Draw(g, Font, m_clientBound.X, m_x, TextTop(g), ColorBlackWhite);
            }
            else
            {
                m_x = Advance(g, formatted, m_x);
            }
            if (nextRow) Row = m_row + 1;
        }

        /// <summary>
        /// Writes text with markup at x (mm from the paper's edge) on the given row.
        /// </summary>
        public void OutTextRowf(Graphics g, float x, int row, string text, bool nextRow)
        {
            Row = row;
            m_x = x;
            OutTextRowf(g, text, nextRow);
        }

        /// <summary>
        /// Writes text with markup over as many rows as it needs, breaking between words at the
        /// right edge of the client area, and goes to the row after it.
        /// </summary>
        public void OutTextMultiRowf(Graphics g, string text)
        {
            FormattedText formatted = new FormattedText(text);
            List<List<FormattedText.Run>> lines = new List<List<FormattedText.Run>>();
            List<FormattedText.Run> line = new List<FormattedText.Run>();
            float x = m_x;
            foreach (FormattedText.Run run in formatted.Runs)
            {
                if (run.Tab.HasValue || run.RootDegree > 0)
                {
                    line.Add(run);
                    x = run.Tab.HasValue ? m_clientBound.X + run.Tab.Value : x;
                    continue;
                }
                using (Font f = FormattedText.FontOf(run, Font))
                {
                    foreach (string word in SplitWords(run.Text))
                    {
                        float w = FormattedText.Width(g, word, f);
                        if (x + w > m_clientBound.Right && line.Count > 0 && word.Trim().Length > 0)
                        {
                            lines.Add(line);
                            line = new List<FormattedText.Run>();
                            x = m_clientBound.X;
                        }
                        FormattedText.Run piece = run.CopyStyle();
                        piece.Text = line.Count == 0 && x == m_clientBound.X ? word.TrimStart() : word;
                        line.Add(piece);
                        x += w;
                    }
                }
            }
            lines.Add(line);
            foreach (List<FormattedText.Run> l in lines)
            {
                FormattedText part = new FormattedText("");
                part.Runs.AddRange(l);
                if (IsRowOnPage)
                    part.Draw(g, Font, m_clientBound.X, m_x, TextTop(g), ColorBlackWhite);
                Row = m_row + 1;
            }
        }

        private static IEnumerable<string> SplitWords(string text)
        {
            int start = 0;
            for (int i = 1; i <= text.Length; i++)
            {
                if (i == text.Length || text[i] == ' ')
                {
                    yield return text.Substring(start, i - start);
                    start = i;
                }
            }
        }

        /// <summary>
        /// Draws the watermark text diagonally across the client area when it is switched on.
        /// </summary>
        public void OutTextWatermark(Graphics g)
        {
            if (!WaterMarkVisible || string.IsNullOrEmpty(WaterMarkText)) return;
            GraphicsState state = g.Save();
            try
            {
                g.ResetClip();
                PointF centre = new PointF(m_clientBound.X + m_clientBound.Width / 2, m_clientBound.Y + m_clientBound.Height / 2);
                double angle = System.Math.Atan2(m_clientBound.Height, m_clientBound.Width) * 180 / System.Math.PI;
                float diagonal = (float)System.Math.Sqrt(m_clientBound.Width * m_clientBound.Width + m_clientBound.Height * m_clientBound.Height);
                using (Font probe = new Font(Font.FontFamily, 100f, FontStyle.Bold, GraphicsUnit.Millimeter))
                {
                    // As large as fits along 80 % of the diagonal.
                    float height = System.Math.Max(1f, 100f * diagonal * 0.8f / System.Math.Max(1f, FormattedText.Width(g, WaterMarkText, probe)));
                    using (Font font = new Font(Font.FontFamily, height, FontStyle.Bold, GraphicsUnit.Millimeter))
                    using (Brush brush = new SolidBrush(Color.FromArgb(60, Color.Red)))
                    {
                        float width = FormattedText.Width(g, WaterMarkText, font);
                        g.TranslateTransform(centre.X, centre.Y);
                        g.RotateTransform((float)-angle);
                        FormattedText.DrawText(g, WaterMarkText, font, brush, -width / 2, -FormattedText.HeightOf(font) / 2);
                    }
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// The top of the text on the current row: the row's bottom less the font's height.
        /// </summary>
        private float TextTop(Graphics g)
        {
            return Current.Y - FormattedText.HeightOf(Font);
        }

        private float Advance(Graphics g, FormattedText text, float x)
        {
            foreach (FormattedText.Run run in text.Runs)
            {
                if (run.Tab.HasValue)
                {
                    x = m_clientBound.X + run.Tab.Value;
                    continue;
                }
                using (Font f = FormattedText.FontOf(run, Font))
                    x += FormattedText.Width(g, run.Text, f);
            }
            return x;
        }
    }
}
