using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// The perimeters drawn in plan, one entry each.
    /// </summary>
    internal class PerimeterPlanGeometry : IPerimeterPlanGeometry
    {
        public List<IPerimeterGeometry> Perimeters { get; } = new List<IPerimeterGeometry>();
    }
}
