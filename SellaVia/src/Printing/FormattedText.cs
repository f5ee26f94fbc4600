using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace SellaVia.Printing
{
    /// <summary>
    /// Text with inline markup, as RalroTia's PageFrameFormatProvider writes it:
    /// <c>&lt;/BOLD/x/&gt;</c>, <c>&lt;/ITA/x/&gt;</c>, <c>&lt;/UNL/x/&gt;</c>, <c>&lt;/BOT/x/&gt;</c> (subscript),
    /// <c>&lt;/TOP/x/&gt;</c> (superscript), <c>&lt;/SYM/x/&gt;</c> (Symbol-font letters, drawn as Greek),
    /// combinations joined by '+', <c>&lt;/TAB/12.5/&gt;</c> or <c>&lt;/TAB[12]/&gt;</c> (jump to x mm from the
    /// left edge), <c>&lt;/SQR/n/&gt;x&lt;/SQR/E/&gt;</c> (n-th root) and <c>&lt;/COLOR/red/&gt;x&lt;/COLOR/&gt;</c>.
    /// Tags nest: <c>&lt;/BOLD/V&lt;/BOT/Ed/&gt;/&gt;</c>.
    /// </summary>
    public class FormattedText
    {
        /// <summary>
        /// A piece of text in one style, or a tab stop (Tab set, Text empty).
        /// </summary>
        public class Run
        {
            public string Text = "";
            public bool Bold, Italic, Underline, Sub, Sup, Symbol;
            public Color Color = Color.Black;
            public float? Tab;
            /// <summary>Index of the root this run lies under; -1 for none.</summary>
            public int Root = -1;
            /// <summary>Degree of the root this run opens (its first run); 0 for none.</summary>
            public int RootDegree;

            public Run CopyStyle()
            {
                return new Run { Bold = Bold, Italic = Italic, Underline = Underline, Sub = Sub, Sup = Sup, Symbol = Symbol, Color = Color, Root = Root };
            }
        }

        private const string Greek = "αβχδεφγηιϕκλμνοπθρστυϖωξψζ";
        private const string GreekUpper = "ΑΒΧΔΕΦΓΗΙϑΚΛΜΝΟΠΘΡΣΤΥςΩΞΨΖ";

        private static readonly StringFormat Format = CreateFormat();

        public FormattedText(string text)
        {
            Runs = new List<Run>();
            int i = 0;
            int roots = 0;
            Parse(text ?? "", ref i, new Run(), false, ref roots);
        }

        public List<Run> Runs { get; private set; }

        private static StringFormat CreateFormat()
        {
            StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            return format;
        }

        /// <summary>
        /// Reads runs until the end of the text, or, inside a tag, until the "/>" closing it.
        /// </summary>
        private void Parse(string text, ref int i, Run style, bool inTag, ref int roots)
        {
            StringBuilder sb = new StringBuilder();
            while (i < text.Length)
            {
                if (inTag && string.CompareOrdinal(text, i, "/>", 0, 2) == 0)
                {
                    i += 2;
                    break;
                }
                if (string.CompareOrdinal(text, i, "</", 0, 2) == 0)
                {
                    int end = text.IndexOfAny(new[] { '/', '>' }, i + 2);
                    if (end > i + 2)
                    {
                        Flush(sb, style);
                        string tag = text.Substring(i + 2, end - i - 2).ToUpperInvariant();
                        i = end;
                        ReadTag(text, ref i, tag, ref style, ref roots);
                        continue;
                    }
                }
                sb.Append(text[i]);
                i++;
            }
            Flush(sb, style);
        }

        private void ReadTag(string text, ref int i, string tag, ref Run style, ref int roots)
        {
            // i stands on the '/' or '>' after the tag name.
            if (tag.StartsWith("TAB[", StringComparison.Ordinal))
            {
                Runs.Add(new Run { Tab = Number(tag.Substring(4).TrimEnd(']')) });
                Skip(text, ref i);
                return;
            }
            string argument = null;
            if (string.CompareOrdinal(text, i, "/>", 0, 2) == 0)
            {
                i += 2;
            }
            else if (text[i] == '/')
            {
                i++;
                if (tag == "TAB" || tag == "COLOR" || tag == "SQR")
                {
                    int end = text.IndexOf("/>", i, StringComparison.Ordinal);
                    if (end < 0) end = text.Length;
                    argument = text.Substring(i, end - i);
                    i = System.Math.Min(text.Length, end + 2);
                }
            }
            switch (tag)
            {
                case "TAB":
                    Runs.Add(new Run { Tab = Number(argument) });
                    return;
                case "COLOR":
                    // Opens a colour that lasts until "</COLOR/>"; the closing tag has no argument.
                    style = style.CopyStyle();
                    style.Color = argument == null ? Color.Black : Color.FromName(argument.Trim());
                    return;
                case "SQR":
                    style = style.CopyStyle();
                    if (argument == null || argument.Trim().ToUpperInvariant() == "E")
                    {
                        style.Root = -1;
                    }
                    else
                    {
                        int degree;
                        int.TryParse(argument.Trim(), out degree);
                        style.Root = roots++;
                        Runs.Add(new Run { Root = style.Root, RootDegree = System.Math.Max(2, degree) });
                    }
                    return;
            }
            Run inner = style.CopyStyle();
            foreach (string part in tag.Split('+'))
            {
                switch (part)
                {
                    case "BOLD": inner.Bold = true; break;
                    case "ITA": inner.Italic = true; break;
                    case "UNL": inner.Underline = true; break;
                    case "BOT": inner.Sub = true; break;
                    case "TOP": inner.Sup = true; break;
                    case "SYM": inner.Symbol = true; break;
                }
            }
            Parse(text, ref i, inner, true, ref roots);
        }

        private static void Skip(string text, ref int i)
        {
            int end = text.IndexOf("/>", i, StringComparison.Ordinal);
            i = end < 0 ? text.Length : end + 2;
        }

        private static float Number(string value)
        {
            // The provider formats tab stops with the current culture.
            float number;
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number)) return number;
            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return number;
            return 0;
        }

        private void Flush(StringBuilder sb, Run style)
        {
            if (sb.Length == 0) return;
            Run run = style.CopyStyle();
            run.Text = style.Symbol ? ToGreek(sb.ToString()) : sb.ToString();
            Runs.Add(run);
            sb.Clear();
        }

        /// <summary>
        /// The letters of the Symbol font as the Greek letters it shows for them.
        /// </summary>
        public static string ToGreek(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c >= 'a' && c <= 'z') sb.Append(Greek[c - 'a']);
                else if (c >= 'A' && c <= 'Z') sb.Append(GreekUpper[c - 'A']);
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static Font FontOf(Run run, Font font)
        {
            FontStyle style = font.Style;
            if (run.Bold) style |= FontStyle.Bold;
            if (run.Italic) style |= FontStyle.Italic;
            if (run.Underline) style |= FontStyle.Underline;
            float size = run.Sub || run.Sup ? font.Size * 0.7f : font.Size;
            return new Font(font.FontFamily, size, style, font.Unit);
        }

        /// <summary>
        /// Line height of the font in millimetres, whatever unit the Graphics draws in.
        /// </summary>
        public static float HeightOf(Font font)
        {
            return font.SizeInPoints * 25.4f / 72f * 1.15f;
        }

        /// <summary>
        /// Width of the text in the Graphics' page units. It is measured in pixels and converted,
        /// because libgdiplus (System.Drawing on Mono) measures in pixels whatever the page unit.
        /// </summary>
        public static float Width(Graphics g, string text, Font font)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            GraphicsUnit unit = g.PageUnit;
            float scale = g.PageScale;
            float pixels;
            try
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.PageScale = 1;
                pixels = g.MeasureString(text, font, PointF.Empty, Format).Width;
            }
            finally
            {
                g.PageUnit = unit;
                g.PageScale = scale;
            }
            return pixels * UnitsPerPixel(unit, g.DpiX) / scale;
        }

        private static float UnitsPerPixel(GraphicsUnit unit, float dpi)
        {
            switch (unit)
            {
                case GraphicsUnit.Millimeter: return 25.4f / dpi;
                case GraphicsUnit.Inch: return 1f / dpi;
                case GraphicsUnit.Point: return 72f / dpi;
                case GraphicsUnit.Document: return 300f / dpi;
                case GraphicsUnit.Display: return 100f / dpi;
                default: return 1f;
            }
        }

        /// <summary>
        /// Draws the text with its top left corner at (x, y). The point is moved to by a
        /// translation, because libgdiplus leaves the page unit off a string's origin.
        /// </summary>
        public static void DrawText(Graphics g, string text, Font font, Brush brush, float x, float y)
        {
            if (string.IsNullOrEmpty(text)) return;
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            try
            {
                g.TranslateTransform(x, y);
                g.DrawString(text, font, brush, 0, 0, Format);
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// Width of the text without tab stops.
        /// </summary>
        public float Measure(Graphics g, Font font)
        {
            float width = 0;
            foreach (Run run in Runs)
            {
                if (run.Tab.HasValue) continue;
                using (Font f = FontOf(run, font))
                    width += Width(g, run.Text, f) + (run.RootDegree > 0 ? HeightOf(font) * 0.6f : 0);
            }
            return width;
        }

        /// <summary>
        /// Draws the text from x with the top of the line at top; tab stops are measured from left.
        /// Returns the x where the text ends.
        /// </summary>
        public float Draw(Graphics g, Font font, float left, float x, float top, bool blackWhite)
        {
            float height = HeightOf(font);
            Dictionary<int, float> rootStart = new Dictionary<int, float>();
            Dictionary<int, float> rootEnd = new Dictionary<int, float>();
            foreach (Run run in Runs)
            {
                if (run.Tab.HasValue)
                {
                    x = left + run.Tab.Value;
                    continue;
                }
                if (run.RootDegree > 0)
                {
                    x = DrawRadical(g, font, run.RootDegree, x, top, height);
                    rootStart[run.Root] = x;
                    continue;
                }
                using (Font f = FontOf(run, font))
                using (Brush brush = new SolidBrush(blackWhite ? Color.Black : run.Color))
                {
                    float y = top;
                    if (run.Sub) y += height * 0.45f;
                    if (run.Sup) y -= height * 0.1f;
                    DrawText(g, run.Text, f, brush, x, y);
                    x += Width(g, run.Text, f);
                }
                if (run.Root >= 0) rootEnd[run.Root] = x;
            }
            // The bar of each root runs over the text under it.
            using (Pen pen = new Pen(Color.Black, height * 0.05f))
            {
                foreach (KeyValuePair<int, float> start in rootStart)
                {
                    float end;
                    if (rootEnd.TryGetValue(start.Key, out end))
                        g.DrawLine(pen, start.Value, top, end, top);
                }
            }
            return x;
        }

        private static float DrawRadical(Graphics g, Font font, int degree, float x, float top, float height)
        {
            float w = height * 0.5f;
            using (Pen pen = new Pen(Color.Black, height * 0.05f))
            {
                if (degree != 2)
                {
                    using (Font small = new Font(font.FontFamily, font.Size * 0.5f, font.Style, font.Unit))
                        DrawText(g, degree.ToString(CultureInfo.InvariantCulture), small, Brushes.Black, x, top);
                }
                g.DrawLines(pen, new[]
                {
                    new PointF(x, top + height * 0.6f),
                    new PointF(x + w * 0.3f, top + height * 0.55f),
                    new PointF(x + w * 0.6f, top + height),
                    new PointF(x + w, top),
                });
            }
            return x + w + height * 0.1f;
        }
    }
}
