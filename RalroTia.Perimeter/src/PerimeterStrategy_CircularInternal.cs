using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Perimeter of an interior round column: the circle of radius r + ls about the column
    /// centre, as two half circles. With ls = 0 it is the column face (u0).
    /// </summary>
    internal class PerimeterStrategy_CircularInternal : PerimeterStrategy_Base
    {
        public PerimeterStrategy_CircularInternal()
            : base()
        {
        }

        /// <summary>
        /// Returns null for a model that is not a circular column.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var m = model as IColumnCircleModel;
            if (m == null)
            {
                return null;
            }

            var perimeter = new Perimeter();
            double r = m.Radius;
            // The upper half runs from 0 to 180 degrees and the lower half from 180 back to 0.
            perimeter.Sections.Add(new ArcSection(0, 0, r + ls, 0, 180));
            perimeter.Sections.Add(new ArcSection(0, 0, r + ls, 180, 0));
            return perimeter;
        }
    }
}
