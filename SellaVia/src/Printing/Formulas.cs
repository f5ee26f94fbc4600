/*
 * Parses a small LaTeX subset into a tree of boxes and draws it on the frame's current row.
 * ParseList, ParseArgument and Command walk the string with one shared index and build Row, Text,
 * Scripts, Fraction, Root and Bar boxes. Write then lays out the whole tree with a font Scale
 * millimetres high, draws it from the computed baseline, and finally moves the frame on. Layout
 * must run before Draw, because each Draw relies on the Width, Ascent and Descent that Layout
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace SellaVia.Printing
{
    /// <summary>
    /// Writes formulas in a small LaTeX subset on the rows of a PageFrame: letters in italics,
    /// <c>\text{}</c> upright, <c>_{}</c> and <c>^{}</c>, <c>\frac{}{}</c>, <c>\sqrt{}</c> and <c>\sqrt[n]{}</c>,
    /// <c>\bar{}</c>, <c>\left( \right)</c>, Greek letters (<c>\alpha</c>, <c>\Delta</c> …) and the signs
    /// <c>\cdot \le \ge \times \pm</c>. A formula is centred on its row; tall parts (fractions)
    /// reach into the rows above and below.
    /// </summary>
    public class Formulas
    {
        /// <summary>
        /// Maps command names to the text drawn for them. Spacing commands (",", " ", ";") become
        /// one space and "quad" two, since ReadName returns a single non-letter character as the
        /// name. Names not listed here are drawn as their own letters in upright type.
        /// </summary>
        private static readonly Dictionary<string, string> Symbols = new Dictionary<string, string>
        {
            { "alpha", "α" }, { "beta", "β" }, { "gamma", "γ" }, { "delta", "δ" }, { "epsilon", "ε" }, { "varepsilon", "ε" },
            { "zeta", "ζ" }, { "eta", "η" }, { "theta", "θ" }, { "kappa", "κ" }, { "lambda", "λ" }, { "mu", "μ" },
            { "nu", "ν" }, { "xi", "ξ" }, { "pi", "π" }, { "rho", "ρ" }, { "sigma", "σ" }, { "tau", "τ" },
            { "phi", "φ" }, { "varphi", "φ" }, { "chi", "χ" }, { "psi", "ψ" }, { "omega", "ω" },
            { "Gamma", "Γ" }, { "Delta", "Δ" }, { "Theta", "Θ" }, { "Lambda", "Λ" }, { "Sigma", "Σ" }, { "Phi", "Φ" },
            { "Psi", "Ψ" }, { "Omega", "Ω" }, { "cdot", "·" }, { "times", "×" }, { "le", "≤" }, { "leq", "≤" },
            { "ge", "≥" }, { "geq", "≥" }, { "pm", "±" }, { "approx", "≈" }, { "neq", "≠" }, { "infty", "∞" },
            { "varnothing", "Ø" }, { "emptyset", "Ø" }, { "%", "%" }, { ",", " " }, { " ", " " }, { ";", " " }, { "quad", "  " },
        };

        /// <summary>
        /// Supplies the current position, row height, font and row counter, and is moved on after
        /// each formula.
        /// </summary>
        private readonly PageFrame m_frame;

        /// <summary>
        /// With these defaults, lines come out 0.1 mm wide (the floor applied in Write) and letters
        /// 3.2 mm high.
        /// </summary>
        public Formulas(PageFrame frame)
        {
            m_frame = frame;
            PenWidth = 0.01;
            Scale = 3.2;
        }

        /// <summary>
        /// Width of the lines (fraction bars, roots), in millimetres.
        /// </summary>
        public double PenWidth { get; set; }

        /// <summary>
        /// Height of the formula's letters, in millimetres.
        /// </summary>
        public double Scale { get; set; }

        public void OutTextRow(Graphics g, string latex)
        {
            OutTextRow(g, latex, true);
        }

        public void OutTextRow(Graphics g, string latex, bool nextRow)
        {
            // Takes the frame's current X as it is, while the overloads with x add the client
            // area's left edge.
            Write(g, m_frame.Current.X, latex, nextRow);
        }

        /// <summary>
        /// Writes the formula from x (mm from the left edge of the client area) on the current row.
        /// </summary>
        public void OutTextRow(Graphics g, float x, string latex)
        {
            OutTextRow(g, x, latex, true);
        }

        public void OutTextRow(Graphics g, float x, string latex, bool nextRow)
        {
            Write(g, m_frame.ClientBound.X + x, latex, nextRow);
        }

        private void Write(Graphics g, float x, string latex, bool nextRow)
        {
            int i = 0;
            // The end character '\0' makes the parse run to the end of the string; a stray '}' at
            // top level is then drawn as plain text.
            Box box = ParseList(latex ?? "", ref i, '\0');
            using (Font font = new Font(m_frame.Font.FontFamily, (float)Scale, FontStyle.Regular, GraphicsUnit.Millimeter))
            {
                // Layout runs even when the row is not on the page, so box.Width is still there
                // for the same-row case below.
                box.Layout(g, font);
                if (m_frame.IsRowOnPage)
                {
                    // The baseline sits a fifth of a row height above the frame's current Y;
                    // fractions reach up and down from it by their own Ascent and Descent.
                    float baseline = m_frame.Current.Y - m_frame.HeightRow * 0.2f;
                    // Fraction bars and root strokes are never thinner than 0.1 mm, whatever
                    // PenWidth holds.
                    using (Pen pen = new Pen(m_frame.ColorBlackWhite ? Color.Black : Color.Black, (float)System.Math.Max(PenWidth, 0.1)))
                        box.Draw(g, font, pen, x, baseline);
                }
            }
            if (nextRow)
            {
                m_frame.Row = m_frame.Row + 1;
            }
            else
            {
                // The next output goes on after the formula on the same row.
                int row = m_frame.Row;
                // Passes the x where the formula ends, together with the unchanged row number and
                // empty text.
                m_frame.OutTextRowf(g, x + box.Width, row, "", false);
            }
        }

        /// <summary>
        /// Collects items into one Row until the end character, which is consumed. Letters are
        /// buffered into one italic Text, and flush closes the buffer before any other item, so in
        /// "ab_c" the subscript attaches to the whole "ab".
        /// </summary>
        private static Box ParseList(string s, ref int i, char end)
        {
            Row row = new Row();
            StringBuilder text = new StringBuilder();
            Action flush = () =>
            {
                if (text.Length > 0) row.Items.Add(new Text(text.ToString(), true));
                text.Clear();
            };
            while (i < s.Length)
            {
                char c = s[i];
                if (c == end) { i++; break; }
                if (c == '{')
                {
                    flush(); i++;
                    row.Items.Add(ParseList(s, ref i, '}'));
                }
                else if (c == '_' || c == '^')
                {
                    flush(); i++;
                    Box script = ParseArgument(s, ref i);
                    // A script with nothing before it, as in "^2" at the start of a group, gets an
                    // empty nucleus.
                    Box nucleus = row.Items.Count > 0 ? row.Items[row.Items.Count - 1] : new Text("", false);
                    if (row.Items.Count > 0) row.Items.RemoveAt(row.Items.Count - 1);
                    // Reuses an existing Scripts box so both scripts land on one nucleus. For
                    // "x_{i}^2", '_' wraps Text("x") and sets Sub to the group, then '^' finds
                    // that Scripts and sets Sup to an upright "2".
                    Scripts scripts = nucleus as Scripts ?? new Scripts(nucleus);
                    if (c == '_') scripts.Sub = script; else scripts.Sup = script;
                    row.Items.Add(scripts);
                }
                else if (c == '\\')
                {
                    flush(); i++;
                    string name = ReadName(s, ref i);
                    row.Items.Add(Command(name, s, ref i));
                }
                else if (c == ' ')
                {
                    i++;
                }
                else
                {
                    // A letter stands as a variable; digits and signs are upright and spaced.
                    if (char.IsLetter(c)) text.Append(c);
                    else { flush(); row.Items.Add(new Text(c == '=' || c == '+' || c == '<' || c == '>' ? " " + c + " " : c.ToString(), false)); }
                    // Only '=', '+', '<' and '>' get spaces around them; '-', digits and brackets
                    // are drawn tight.
                    i++;
                }
            }
            flush();
            return row;
        }

        /// <summary>
        /// Reads a run of letters. If the next character is not a letter it is taken alone as the
        /// name, as in "\," or "\%". At the end of the string the name is empty, and Command then
        /// returns an empty Text.
        /// </summary>
        private static string ReadName(string s, ref int i)
        {
            int start = i;
            while (i < s.Length && char.IsLetter(s[i])) i++;
            if (i == start && i < s.Length) i++;
            return s.Substring(start, i - start);
        }

        /// <summary>
        /// Reads one argument after skipping spaces: a braced group, a command, or a single
        /// character, which is italic only if it is a letter. "\frac12" therefore yields the
        /// numerator "1" and the denominator "2".
        /// </summary>
        private static Box ParseArgument(string s, ref int i)
        {
            while (i < s.Length && s[i] == ' ') i++;
            if (i >= s.Length) return new Text("", false);
            if (s[i] == '{') { i++; return ParseList(s, ref i, '}'); }
            if (s[i] == '\\') { i++; return Command(ReadName(s, ref i), s, ref i); }
            return new Text(s[i++].ToString(), char.IsLetter(s[i - 1]));
        }

        private static Box Command(string name, string s, ref int i)
        {
            switch (name)
            {
                case "text":
                case "mathrm":
                    {
                        // The character right after the name is skipped as the opening brace, and
                        // nested braces are counted. For "\text{max}" the loop stops just past
                        // '}', and the length i - start - 1 keeps "max" without the brace.
                        int start = ++i;
                        int depth = 1;
                        while (i < s.Length && depth > 0)
                        {
                            if (s[i] == '{') depth++;
                            if (s[i] == '}') depth--;
                            i++;
                        }
                        return new Text(s.Substring(start, System.Math.Max(0, i - start - 1)), false);
                    }
                case "frac":
                    // C# evaluates arguments left to right, so the first argument read becomes the
                    // numerator.
                    return new Fraction(ParseArgument(s, ref i), ParseArgument(s, ref i));
                case "sqrt":
                    {
                        // An empty degree means a plain square root with no index drawn.
                        string degree = "";
                        if (i < s.Length && s[i] == '[')
                        {
                            int close = s.IndexOf(']', i);
                            if (close < 0) close = s.Length - 1;
                            // The degree is kept as raw text between the brackets and is not
                            // parsed as a number.
                            degree = s.Substring(i + 1, close - i - 1);
                            i = close + 1;
                        }
                        return new Root(ParseArgument(s, ref i), degree);
                    }
                case "bar":
                case "overline":
                    return new Bar(ParseArgument(s, ref i));
                case "left":
                case "right":
                    // The delimiter that follows is returned as an ordinary box, so "\left(" draws
                    // an upright "(" at normal height.
                    return ParseArgument(s, ref i);
            }
            string symbol;
            // An unknown command such as "\sin" is drawn as its name in upright letters.
            return new Text(Symbols.TryGetValue(name, out symbol) ? symbol : name, false);
        }

        /// <summary>
        /// A laid-out part of a formula: width, and height above (Ascent) and below (Descent) its
        /// baseline, in millimetres.
        /// </summary>
        private abstract class Box
        {
            /// <summary>
            /// These are filled by Layout and read by the parent's Layout and Draw, all in the
            /// font's units, which Write sets to millimetres.
            /// </summary>
            public float Width, Ascent, Descent;
            public abstract void Layout(Graphics g, Font font);
            public abstract void Draw(Graphics g, Font font, Pen pen, float x, float baseline);
        }

        private class Text : Box
        {
            private readonly string m_text;
            private readonly bool m_italic;

            public Text(string text, bool italic)
            {
                m_text = text;
                m_italic = italic;
            }

            public override void Layout(Graphics g, Font font)
            {
                using (Font f = Styled(font))
                    Width = FormattedText.Width(g, m_text, f);
                // Every text gets the same ascent and descent (0.75 and 0.25 of the font size)
                // whatever its letters, so rows line up on one baseline.
                Ascent = font.Size * 0.75f;
                Descent = font.Size * 0.25f;
            }

            /// <summary>
            /// The glyph box's top is placed 0.95 of the size above the baseline, as DrawText
            /// positions by the top left corner.
            /// </summary>
            public override void Draw(Graphics g, Font font, Pen pen, float x, float baseline)
            {
                using (Font f = Styled(font))
                using (Brush brush = new SolidBrush(pen.Color))
                    FormattedText.DrawText(g, m_text, f, brush, x, baseline - font.Size * 0.95f);
            }

            private Font Styled(Font font)
            {
                return new Font(font.FontFamily, font.Size, m_italic ? FontStyle.Italic : FontStyle.Regular, font.Unit);
            }
        }

        private class Row : Box
        {
            public readonly List<Box> Items = new List<Box>();

            public override void Layout(Graphics g, Font font)
            {
                Width = 0;
                // Starting from a letter's height lets an empty group still take one line of
                // height.
                Ascent = font.Size * 0.75f;
                Descent = font.Size * 0.25f;
                foreach (Box item in Items)
                {
                    item.Layout(g, font);
                    Width += item.Width;
                    Ascent = System.Math.Max(Ascent, item.Ascent);
                    Descent = System.Math.Max(Descent, item.Descent);
                }
            }

            public override void Draw(Graphics g, Font font, Pen pen, float x, float baseline)
            {
                foreach (Box item in Items)
                {
                    item.Draw(g, font, pen, x, baseline);
                    x += item.Width;
                }
            }
        }

        private class Scripts : Box
        {
            private readonly Box m_nucleus;
            public Box Sub, Sup;

            public Scripts(Box nucleus)
            {
                m_nucleus = nucleus;
            }

            public override void Layout(Graphics g, Font font)
            {
                m_nucleus.Layout(g, font);
                using (Font small = Small(font))
                {
                    Sub?.Layout(g, small);
                    Sup?.Layout(g, small);
                }
                // Sub and superscript stack at the same x, so only the wider one adds to the
                // width.
                Width = m_nucleus.Width + System.Math.Max(Sub?.Width ?? 0, Sup?.Width ?? 0);
                // With Scale 3.2 the superscript baseline is raised 1.44 mm and its 0.7 size font
                // has an ascent of 1.68 mm, so the ascent becomes max(2.4, 3.12) = 3.12 mm. The
                // descent works the same way: 0.8 + 0.56 = 1.36 mm.
                Ascent = System.Math.Max(m_nucleus.Ascent, Sup != null ? font.Size * 0.45f + Sup.Ascent : 0);
                Descent = System.Math.Max(m_nucleus.Descent, Sub != null ? font.Size * 0.25f + Sub.Descent : 0);
            }

            public override void Draw(Graphics g, Font font, Pen pen, float x, float baseline)
            {
                m_nucleus.Draw(g, font, pen, x, baseline);
                using (Font small = Small(font))
                {
                    Sub?.Draw(g, small, pen, x + m_nucleus.Width, baseline + font.Size * 0.25f);
                    Sup?.Draw(g, small, pen, x + m_nucleus.Width, baseline - font.Size * 0.45f);
                }
            }

            private static Font Small(Font font)
            {
                // A script inside a script gets 0.7 of an already reduced size, so each nesting
                // level shrinks again.
                return new Font(font.FontFamily, font.Size * 0.7f, font.Style, font.Unit);
            }
        }

        private class Fraction : Box
        {
            private readonly Box m_numerator, m_denominator;

            public Fraction(Box numerator, Box denominator)
            {
                m_numerator = numerator;
                m_denominator = denominator;
            }

            public override void Layout(Graphics g, Font font)
            {
                m_numerator.Layout(g, font);
                m_denominator.Layout(g, font);
                // The bar extends 0.15 of the size beyond the wider part on each side, and Draw
                // insets its ends by 0.1.
                Width = System.Math.Max(m_numerator.Width, m_denominator.Width) + font.Size * 0.3f;
                // The bar sits 0.3 of the size above the baseline. With Scale 3.2 and two plain
                // texts, the ascent is 0.96 + 2.4 + 0.8 + 0.32 = 4.48 mm and the descent is 2.4 +
                // 0.8 - 0.96 + 0.32 = 2.56 mm.
                float axis = font.Size * 0.3f;
                Ascent = axis + m_numerator.Ascent + m_numerator.Descent + font.Size * 0.1f;
                Descent = m_denominator.Ascent + m_denominator.Descent - axis + font.Size * 0.1f;
            }

            public override void Draw(Graphics g, Font font, Pen pen, float x, float baseline)
            {
                float axis = baseline - font.Size * 0.3f;
                g.DrawLine(pen, x + font.Size * 0.1f, axis, x + Width - font.Size * 0.1f, axis);
                // Numerator and denominator are centred in the width, with their descent and
                // ascent kept 0.1 of the size clear of the bar.
                m_numerator.Draw(g, font, pen, x + (Width - m_numerator.Width) / 2, axis - font.Size * 0.1f - m_numerator.Descent);
                m_denominator.Draw(g, font, pen, x + (Width - m_denominator.Width) / 2, axis + font.Size * 0.1f + m_denominator.Ascent);
            }
        }

        private class Root : Box
        {
            private readonly Box m_body;
            private readonly string m_degree;

            public Root(Box body, string degree)
            {
                m_body = body;
                m_degree = degree;
            }

            public override void Layout(Graphics g, Font font)
            {
                m_body.Layout(g, font);
                // The hook takes 0.6 of the size and a 0.1 gap follows it, which is where Draw
                // starts the body.
                Width = m_body.Width + font.Size * 0.7f;
                Ascent = m_body.Ascent + font.Size * 0.15f;
                Descent = m_body.Descent;
            }

            public override void Draw(Graphics g, Font font, Pen pen, float x, float baseline)
            {
                // The top stroke runs 0.15 of the size above the body and extends to the full
                // width; the index is drawn at half size over the hook's left end and takes no
                // width of its own.
                float top = baseline - Ascent;
                float w = font.Size * 0.6f;
                g.DrawLines(pen, new[]
                {
                    new PointF(x, baseline - font.Size * 0.3f),
                    new PointF(x + w * 0.3f, baseline - font.Size * 0.35f),
                    new PointF(x + w * 0.6f, baseline + Descent),
                    new PointF(x + w, top),
                    new PointF(x + Width, top),
                });
                if (m_degree.Length > 0)
                {
                    using (Font small = new Font(font.FontFamily, font.Size * 0.5f, font.Style, font.Unit))
                    using (Brush brush = new SolidBrush(pen.Color))
                        FormattedText.DrawText(g, m_degree, small, brush, x, top);
                }
                m_body.Draw(g, font, pen, x + w + font.Size * 0.1f, baseline);
            }
        }

        private class Bar : Box
        {
            private readonly Box m_body;

            public Bar(Box body)
            {
                m_body = body;
            }

            public override void Layout(Graphics g, Font font)
            {
                m_body.Layout(g, font);
                Width = m_body.Width;
                Ascent = m_body.Ascent + font.Size * 0.15f;
                Descent = m_body.Descent;
            }

            public override void Draw(Graphics g, Font font, Pen pen, float x, float baseline)
            {
                // The line sits at the top of the raised ascent, 0.15 of the size above the body's
                // own top.
                float y = baseline - Ascent;
                g.DrawLine(pen, x, y, x + Width, y);
                m_body.Draw(g, font, pen, x, baseline);
            }
        }
    }
}
