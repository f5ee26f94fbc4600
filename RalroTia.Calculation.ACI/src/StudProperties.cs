/*
 * Holds the data of one stud size; PerimeterFactoryPerGeometryModel receives these in a dictionary
 * keyed by size and hands them to the arrangement strategy.
 */
namespace RalroTia.Calculation.ACI
{
    internal class StudProperties
    {
        /// <summary>
        /// No range checks are made; zero or negative values are stored as given and can't be
        /// changed afterwards.
        /// </summary>
        public StudProperties(int size, double area, double headDiameter, double minRailHeight, double weight, double cost)
        {
            Size = size;
            Area = area;
            HeadDiameter = headDiameter;
            MinRailHeight = minRailHeight;
            Weight = weight;
            Cost = cost;
        }

        public int Size { get; private set; }
        public double Area { get; private set; }
        public double HeadDiameter { get; private set; }
        public double MinRailHeight { get; private set; }
        public double Weight { get; private set; }
        public double Cost { get; private set; }
    }
}
