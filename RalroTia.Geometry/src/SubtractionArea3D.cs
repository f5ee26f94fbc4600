/*
 * Holds a plan contour with a height and a vertical offset in millimetres, which GeometryService
 * builds for the stepped slab and the column trim.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class SubtractionArea3D  : ISubtractionArea3D
    {
        public SubtractionArea3D()
        {

        }

        public IPolygon Contour { get; set; }

        /// <summary>
        /// mm
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// mm
        /// </summary>
        public double OffsetZ { get; set; }

    }
}
