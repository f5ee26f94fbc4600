using System.Collections.Generic;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// The calculated arrangement in plan: its rails, perimeter lines and dimension lines.
    /// </summary>
    internal class ArrangementPlanGeometry : IArrangementPlanGeometry
    {
        public bool MarkRails { get; set; }

        public List<IRailPlanGeometry> Rails { get; } = new List<IRailPlanGeometry>();

        public List<IPolyline> PerimeterLines { get; } = new List<IPolyline>();

        public List<IDimensionLineGeometry> DimensionLines { get; } = new List<IDimensionLineGeometry>();
    }
}
