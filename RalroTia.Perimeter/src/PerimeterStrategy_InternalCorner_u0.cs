using RalroTia.Contracts;
using System.Linq;
using SellaVia.Math;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Builds the internal-corner perimeter from a line along the bottom, an optional quarter arc
    /// of radius ls, and a vertical line up the side.
    /// </summary>
    internal class PerimeterStrategy_InternalCorner_u0 : PerimeterStrategy_InternalCorner
    {

        protected override IPerimeter CreatePerimeter_CornerTopLeft(IColumnInternalCornerModel model, double ls)
        {
            var perimeter = new Perimeter();

            // Define the x and y values from the middle of the support.
            var x = model.LengthOfInfluence / 2d;
            // Define the height of the support.
            var height = model.LengthOfInfluence / 2d;

            // Define the horizontal line that runs along the bottom up to the corner.
            var section = new LineSection(x - (model.ReducedLengthOfInfluence_u0), -(height + ls), x, -(height + ls));
            perimeter.Sections.Add(section);

            // Next, handle the corner arc.
            if (ls > 0.0001)
            {
                var arc = new ArcSection(x, -height, ls, -90d, 0d);
                perimeter.Sections.Add(arc);
            }

            // Define final bit.
            var xx = x + ls;
            // The rise reuses ReducedLengthOfInfluence_u0, so both legs have the same length.
            section = new LineSection(xx, -height, xx, -height + model.ReducedLengthOfInfluence_u0);
            perimeter.Sections.Add(section);

            return perimeter;
        }


    }
}
