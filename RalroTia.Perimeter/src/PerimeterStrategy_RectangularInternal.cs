/*
 * Builds a closed outline around a rectangular model, set outward by ls on all four sides. Each
 * side is one run, or two runs with a middle gap when x differs from x1 (or y from y1) by 0.0001
 * or more. The corners are rounded with radius-ls arcs, which are added after the lines.
 */
using FentaVan;
using FentaVan.Converter;
using RalroTia.Contracts;
using System;

namespace RalroTia.Perimeter
{
    internal class PerimeterStrategy_RectangularInternal : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularInternal()
          : base(){}

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var m = model as IColumnRectangleModel;
            // EdgeType is not checked, so any rectangle model gets the closed outline, and a model
            // that is not a rectangle gets null.
            if (m == null) return null;
            var ip = new Perimeter();
            double b1 = m.x / 2;
            double b2 = m.y / 2;

            var isRectX = System.Math.Abs(m.x - m.x1) < 0.0001;
            var isRectY = System.Math.Abs(m.y - m.y1) < 0.0001;

            LineSection ls1;
            
            if (isRectX)
            {
                // The top and bottom runs mirror each other at y = ±(b2 + ls) and stop at ±b1, so
                // the corner arcs span the ls offset at each end.
                double d = b2 + ls;
                ls1 = new LineSection(-b1, d, b1, d);
                ip.Sections.Add(ls1);
                d = -d;
                ls1 = new LineSection(-b1, d, b1, d);
                ip.Sections.Add(ls1);
            }
            else
            {
                // With x = 0.6 and x1 = 0.4, d1 = 0.2, so each split side covers -0.3..-0.1 and
                // 0.1..0.3 and leaves x - x1 = 0.2 open.
                double d1 = m.x1 / 2;
                double d = b2 + ls;
                ls1 = new LineSection(-b1, d, -b1 + d1, d);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(b1 - d1, d, b1, d);
                ip.Sections.Add(ls1);
                d = -d;
                ls1 = new LineSection(-b1, d, -b1 + d1, d);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(b1 - d1, d, b1, d);
                ip.Sections.Add(ls1);
            }

            if (isRectY)
            {
                double d = -(b1 + ls);
                ls1 = new LineSection(d, -b2, d, b2);
                ip.Sections.Add(ls1);

                d = -d;
                ls1 = new LineSection(d, -b2, d, b2);
                ip.Sections.Add(ls1);
            }
            else
            {
                double d1 = m.y1 / 2;
                double d = -(b1 + ls);
                ls1 = new LineSection(d, -b2, d, -b2 + d1);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(d, b2 - d1, d, b2);
                ip.Sections.Add(ls1);
                d = -d;
                ls1 = new LineSection(d, -b2, d, -b2 + d1);
                ip.Sections.Add(ls1);
                ls1 = new LineSection(d, b2 - d1, d, b2);
                ip.Sections.Add(ls1);
            }

            // Arcs are skipped when ls is at most 0.0001, because the runs then meet at the
            // corners on their own.
            if (ls > 0.0001)
            {
                var s1 = new ArcSection(-b1, -b2, ls, 180, 270);
                ip.Sections.Add(s1);
                s1 = new ArcSection(b1, -b2, ls, -90, 0);
                ip.Sections.Add(s1);
                s1 = new ArcSection(b1, b2, ls, 0, 90);
                ip.Sections.Add(s1);
                s1 = new ArcSection(-b1, b2, ls, 90, 180);
                ip.Sections.Add(s1);
            }

            return ip;
        }
    }
}
