/*
 * Holds a centre of gravity as x and y coordinates; the parameterless constructor leaves both at
 * zero.
 */
namespace RalroTia.Calculation.ACI
{
    internal class CentreOfGravity
    {
        public CentreOfGravity()
        {
        }

        public CentreOfGravity(double x, double y)
        {
            this.ex = x;
            this.ey = y;
        }

        public double ex { get; set; }
        public double ey { get; set; }
    }
}
