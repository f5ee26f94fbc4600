/*
 * Builds a wall-end perimeter around the end at y = −length: a line ls beyond the end, side lines
 * ls outside both faces, and arcs of radius ls joining them at the two end corners. The end line
 * splits into two pieces at the outer faces when the reduced thickness differs from the full one.
 * The side lines run only ReducedLengthOfInfluence_u0 up from the end.
 */
using RalroTia.Contracts;
using System;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 针对墙端的处理，
    /// </summary>
    class PerimeterStrategy_Wallend_u0 : PerimeterStrategy_Wallend
    {
        public PerimeterStrategy_Wallend_u0() : base() { }

        /// <summary>
        /// 顶部墙端计算程序，u0等于原计算程序
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        protected override IPerimeter CreatePerimeter_EdgeTop(IColumnWallendModel model, double ls)
        {
            Perimeter perimeter = new Perimeter();
            double wallThickness = model.Wallthickness / 2;
            double length = model.LengthOfInfluence / 2;

            LineSection line;
            double heightline;
            if (Math.Abs(model.Wallthickness - model.ReducedWallthickness) < 0.0001)
            {
                heightline = -(length + ls);
                line = new LineSection(-wallThickness, heightline, wallThickness, heightline);
                perimeter.Sections.Add(line);
            }
            else
            {
                // Each piece is half the reduced thickness long, measured inward from a face;
                // Wallthickness 300 and ReducedWallthickness 200 give pieces from −150 to −50 and
                // from 50 to 150.
                double redcueWallthickness = model.ReducedWallthickness / 2;
                heightline = -(length + ls);
                line = new LineSection(-wallThickness, heightline, -wallThickness + redcueWallthickness, heightline);
                perimeter.Sections.Add(line);
                line = new LineSection(wallThickness - redcueWallthickness, heightline, wallThickness, heightline);
                perimeter.Sections.Add(line);
            }

            double widthline = -(wallThickness + ls);
            line = new LineSection(widthline, -length, widthline, -length + model.ReducedLengthOfInfluence_u0);
            perimeter.Sections.Add(line);
            widthline = -widthline;
            line = new LineSection(widthline, -length, widthline, -length + model.ReducedLengthOfInfluence_u0);
            perimeter.Sections.Add(line);


            // The arcs centre on (∓half thickness, −length) and sweep 180–270 and −90–0 degrees,
            // linking the end line at y = −(length + ls) to the side lines at x = ±(half thickness
            // + ls).
            ArcSection arcSection = new ArcSection(-wallThickness, -length, ls, 180, 270);
            perimeter.Sections.Add(arcSection);
            arcSection = new ArcSection(wallThickness, -length, ls, -90, 0);
            perimeter.Sections.Add(arcSection);

            return perimeter;
        }
    }
}
