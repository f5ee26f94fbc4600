/*
 * Draws a polygon the way its base does, but also writes each vertex's index at that vertex so
 * that break points along the line can be seen. The vertices are first mapped to window
 * coordinates through Viewport, then the shape is filled, outlined and labelled, in that order.
 */
using System.Drawing;
using FentaVan.ViewGraphic;

namespace RalroTia.Graphic2D
{
    /// <summary>Тестовый классс для отображения линии с точками разрыва</summary>
    class TestPolygon: vp_Polygon
    {
        /// <summary>Вывод</summary>
        public override void Draw(ref Graphics objG)
        {
            // The pen takes its alpha from Transparent, not from LineColor's own alpha.
            Pen pn = new Pen(Color.FromArgb((int)Transparent, LineColor), CurrentLineWith);


            PointF[] fPoints = new PointF[mPoint.Count];
            // The upper bound is Count minus one, so with two vertices it is 1 and nothing is
            // drawn.
            if (fPoints.GetUpperBound(0) < 2)
            {
                return;
            }
            pn.DashStyle = LineStyle;
            // When the pattern is empty, the plain DashStyle stays in effect.
            if (LineDashPattern.Length > 0)
            {
                pn.DashPattern = LineDashPattern;
            }
            //Перевод глобальных координат полигона в координаты оконного контроля и преобразования их в PointF
            for (int i = 0; i <= fPoints.GetUpperBound(0); i++)
            {
                // Each vertex is transformed before its XDraw and YDraw are read as window
                // coordinates.
                Viewport.TransformPoint(this[i]);
                fPoints[i] = new PointF(this[i].XDraw, this[i].YDraw);
            }
            if (Brush != null) objG.FillPolygon(Brush, fPoints);
            else
            {
                Color BaseColor = GetFillColor;
                // The fill alpha is the fill color's own alpha scaled by Transparent over 255.
                using (SolidBrush sb = new SolidBrush(Color.FromArgb(System.Convert.ToInt32((Transparent / 255) * BaseColor.A), BaseColor)))
                {
                    if (BaseColor != Color.Transparent) objG.FillPolygon(sb, fPoints);
                    sb.Dispose();
                }
            }
            // The outline is drawn after the fill so that the fill does not cover it.
            objG.DrawPolygon(pn, fPoints);       
            for (int i = 0; i <= fPoints.GetUpperBound(0); i++)
            {
                {
                    // Each label's top-left corner sits on its vertex, and the labels are numbered
                    // in vertex order from zero.
                    objG.DrawString(i.ToString(), new Font("Arial", 10), Brushes.Black, fPoints[i].X, fPoints[i].Y);
                }
            }
                pn.Dispose();
        }
    }
}
