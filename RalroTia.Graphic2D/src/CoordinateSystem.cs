/*
 * Draws a two-arrow axis cross into a GDI+ Graphics, with a label at each arrow tip, inside the
 * box that starts at InsertPoint and spans _ExpensionPoint in X and Y. The quadrant picks which
 * corner of that box is the origin, and the frame is rotated so both arrows point into the box.
 * The arrows are drawn in a translated and rotated frame that is then restored. The labels are
 * drawn in a frame only shifted to InsertPoint, so their positions are worked out separately for
 * each quadrant. Draw can be called repeatedly; the only state it changes is an out-of-range
 * quadrant.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace RalroTia.Graphic2D
{
    public class CoordinateSystem
    {
        public String DrawStringH { get; internal set; }
        public String DrawStringV { get; internal set; }

        private Point _InsertPoint;
        /// <summary>
        /// Used as a width (X) and height (Y) extent of the box, not as a position.
        /// </summary>
        private Point _ExpensionPoint;
        /// <summary>
        /// Expected to be 1 to 4; Draw replaces any other value with 1 and keeps that value for
        /// later calls.
        /// </summary>
        private int _quadrant;

        private Color _FillColor;
        public Point InsertPoint
        {
            get { return _InsertPoint; }
            set { _InsertPoint = value; }
        }

        /// <summary>
        /// Uses blue for the arrows; the label colour always comes from
        /// RalroTiaColor.CoordinateSystemColor.
        /// </summary>
        public CoordinateSystem(Point insertPoint, Point expensionPoint, int quadrant, String Vstr, String Hstr)
            : this(insertPoint, expensionPoint, quadrant, Vstr, Hstr, Color.Blue)
        {
        }
        /// <summary>
        /// Shaft pen width; each shaft starts half this width before the origin so the two shafts
        /// overlap at the corner.
        /// </summary>
        private int _LineWidth = 2;
        public CoordinateSystem(Point insertPoint, Point expensionPoint, int quadrant, String Vstr, String Hstr, Color fillColor)
        {
            _InsertPoint = insertPoint;
            _ExpensionPoint = expensionPoint;
            _quadrant = quadrant;
            DrawStringH = Hstr;
            DrawStringV = Vstr;
            _FillColor = fillColor;
        }

        public void Draw(Graphics g)
        {
            using (Font font = new Font("Arial", 10))
            {
                PointF point = new PointF(0, 0);
                StringFormat sf = StringFormat.GenericTypographic;
                // One measured "X" cell is shared by the arrow length and the label offsets below.
                SizeF size = g.MeasureString("X", font, point, sf);
                // Arrow length including the tip: the smaller extent less one character cell,
                // which leaves room for a label. Example: extent (100, 80) with a cell of 7 x 15
                // gives min(93, 65) = 65.
                var ll = Math.Min(_ExpensionPoint.X - size.Width, _ExpensionPoint.Y - size.Height);

                GraphicsState state = g.Save();
                g.SmoothingMode = SmoothingMode.HighQuality;
                if (_quadrant < 1 | _quadrant > 4)
                {
                    _quadrant = 1;
                }
                // GDI+ rotates clockwise on screen for positive angles. So 1 puts the origin
                // bottom-right with arrows left and up, 2 bottom-left with up and right, 3
                // top-right with down and left, and 4 top-left with right and down.
                switch (_quadrant)
                {
                    case 1:
                        g.TranslateTransform(_InsertPoint.X + _ExpensionPoint.X, _InsertPoint.Y + _ExpensionPoint.Y);
                        g.RotateTransform(180);
                        break;
                    case 2:
                        g.TranslateTransform(_InsertPoint.X, _InsertPoint.Y + _ExpensionPoint.Y);
                        g.RotateTransform(-90);
                        break;
                    case 3:
                        g.TranslateTransform(_InsertPoint.X + _ExpensionPoint.X, _InsertPoint.Y);
                        g.RotateTransform(90);
                        break;
                    case 4:
                        g.TranslateTransform(_InsertPoint.X, _InsertPoint.Y);
                        break;
                }

                var arrowWinth = 6.0f;
                // The arrowhead is a triangle 6 wide and 12 long, with its base on the local Y
                // axis and its apex at +12, so shaft plus head equals ll.
                var arrowHeigth = arrowWinth * 2;
                PointF[] pts = new PointF[]{
                        new PointF(0, -arrowWinth / 2),
                        new PointF(arrowHeigth, 0),
                        new PointF(0, arrowWinth / 2)
                    };
                using (SolidBrush brush = new SolidBrush(_FillColor))
                {
                    // The first pass draws the horizontal arrow; the 90° rotation at the end of
                    // that pass turns the frame so the second pass draws the vertical arrow.
                    for (var i = 0; i <= 1; i++)
                    {
                        g.DrawLine(new Pen(_FillColor, _LineWidth), -_LineWidth / 2f, 0,
                            ll - arrowHeigth, 0);
                        // Only the shift to the shaft end is undone here, so the rotation below
                        // still turns about the origin.
                        var state1 = g.Save();
                        g.TranslateTransform(ll - arrowHeigth, 0);
                        g.FillPolygon(brush, pts);
                        g.DrawPolygon(new Pen(_FillColor), pts);
                        g.Restore(state1);
                        g.RotateTransform(90);
                    }
                }
                g.Restore(state);

                using (var brush = new SolidBrush(RalroTiaColor.CoordinateSystemColor))
                {
                    state = g.Save();
                    g.TranslateTransform(_InsertPoint.X, _InsertPoint.Y);
                    // Each label sits by the tip of its own arrow. For example, in quadrant 4 the
                    // H label starts one character width before the right edge, and the V label is
                    // centred on X = 0 at the bottom.
                    switch (_quadrant)
                    {
                        case 1:
                            g.DrawString(DrawStringH, font, brush,
                                                0, _ExpensionPoint.Y - size.Height / 2);
                            g.DrawString(this.DrawStringV, font, brush, _ExpensionPoint.X - size.Width, -5);
                            break;
                        case 2:
                            g.DrawString(DrawStringH, font, brush,
                                                _ExpensionPoint.X - size.Width, _ExpensionPoint.Y - size.Height / 2 - 2);
                            g.DrawString(this.DrawStringV, font, brush, -size.Width / 2, -5);
                            break;
                        case 3:
                            g.DrawString(DrawStringH, font, brush,
                                                0, -size.Height / 2);
                            g.DrawString(this.DrawStringV,
                                font, brush, _ExpensionPoint.X - size.Width / 2, _ExpensionPoint.Y - size.Height);
                            break;
                        case 4:
                            g.DrawString(DrawStringH, font, brush,
                                                _ExpensionPoint.X - size.Width, -size.Height / 2);
                            g.DrawString(this.DrawStringV, font, brush, -size.Width / 2, _ExpensionPoint.Y - size.Height);
                            break;
                    }
                }
                g.Restore(state);
            }
        }
    }
}
