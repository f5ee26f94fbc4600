/*
 * Holds fixed data for one stud size: its area, head diameter, minimum rail height, weight and
 * cost. Values are set once in the constructor and are read-only from outside. The base strategy
 * reads HeadDiameter to work out stud spacing.
 */
namespace RalroTia.Calculation.AUS
{
    class StudProperties
    {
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
