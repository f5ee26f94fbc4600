using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// One rail in plan: the outline of its flat steel and its anchors. Rail and Arrangement are
    /// kept so the drawing can move or turn the rail.
    /// </summary>
    internal class RailPlanGeometry : IRailPlanGeometry
    {
        public IPolygon Contour { get; set; }

        public double AnchorDiameter { get; set; }

        public List<Vector2D> AnchorPositions { get; } = new List<Vector2D>();

        public EPositionAndDirection IsTypeOf { get; set; }

        public IRail Rail { get; set; }

        public IArrangement Arrangement { get; set; }
    }
}
