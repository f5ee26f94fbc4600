/*
 * Builds the closed control perimeter around a rectangular column with no free edge: four sides
 * offset ls from the faces of a column centred at the origin. Each side is a single line, or two
 * lines around a centred gap when x1 or y1 differs from x or y by 0.0001 or more.
 */
using RalroTia.Contracts;
using System;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_RectangularInternal_AS3600 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularInternal_AS3600() : base()
        {

        }
        /// <summary>
        /// Any rectangular column model is accepted whatever its EdgeType; any other model gets
        /// null.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            if (!(model is IColumnRectangleModel modelRec))
            { return null; };
            var perimeter = new Perimeter();
            double columnHalfX = modelRec.x / 2;
            double columnHalfY = modelRec.y / 2;
            bool xucXich = Math.Abs(modelRec.x - modelRec.x1) < 0.0001;
            bool yucXich = Math.Abs(modelRec.y - modelRec.y1) < 0.0001;
            LineSection section;
            if (xucXich)
            {
                // The top and bottom lines span -(x/2 + ls) to x/2 + ls at y = y/2 + ls and its
                // negation, so their ends meet the vertical sides at the four corners.
                double y = columnHalfY + ls;
                section = new LineSection(-columnHalfX - ls, y, columnHalfX + ls, y);
                perimeter.Sections.Add(section);
                y = -y;
                section = new LineSection(-columnHalfX - ls, y, columnHalfX + ls, y);
                perimeter.Sections.Add(section);
            }
            else
            {
                // Example: x = 400, x1 = 100 and ls = 50 give segments from -250 to -150 and from
                // 150 to 250, leaving a gap 300 wide, which is x - x1.
                double xGo = modelRec.x1 / 2;
                double y = columnHalfY + ls;
                section = new LineSection(-columnHalfX - ls, y, -columnHalfX + xGo, y);
                perimeter.Sections.Add(section);
                section = new LineSection(columnHalfX - xGo, y, columnHalfX + ls, y);
                perimeter.Sections.Add(section);
                y = -y;
                section = new LineSection(-columnHalfX - ls, y, -columnHalfX + xGo, y);
                perimeter.Sections.Add(section);
                section = new LineSection(columnHalfX - xGo, y, columnHalfX + ls, y);
                perimeter.Sections.Add(section);
            }

            if (yucXich)
            {
                double x = -(columnHalfX + ls);
                section = new LineSection(x, -columnHalfY - ls, x, columnHalfY + ls);
                perimeter.Sections.Add(section);
                x = -x;
                section = new LineSection(x, -columnHalfY - ls, x, columnHalfY + ls);
                perimeter.Sections.Add(section);
            }
            else
            {
                // The vertical sides at x = -(x/2 + ls) and its negation split the same way,
                // breaking between -y/2 + y1/2 and y/2 - y1/2.
                double yGo = modelRec.y1 / 2;
                double x = -(columnHalfX + ls);
                section = new LineSection(x, -columnHalfY - ls, x, -columnHalfY + yGo);
                perimeter.Sections.Add(section);
                section = new LineSection(x, columnHalfY - yGo, x, columnHalfY + ls);
                perimeter.Sections.Add(section);
                x = -x;
                section = new LineSection(x, -columnHalfY - ls, x, -columnHalfY + yGo);
                perimeter.Sections.Add(section);
                section = new LineSection(x, columnHalfY - yGo, x, columnHalfY + ls);
                perimeter.Sections.Add(section);
            }
            return perimeter;
        }
    }
}
