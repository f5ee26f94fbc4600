/*
 * Plain data holder for three anchor dimensions, with no logic or validation.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class AnchorGeometry : IAnchorGeometry
    {
        public AnchorGeometry()
        {

        }

        public double AnchorDiameter { get; set; }
        public double AnchorHeaderDiameter { get; set; }
        public double AnchorHeight { get; set; }
    }
}
