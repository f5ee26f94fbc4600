/*
 * Data for one rail in 3D: two sheet contours, the sheet thickness and offsets, an int list,
 * anchor positions and a position-direction value. AnchorGeometries starts empty, while
 * AnchorPositions stays null until it is assigned.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Geometry
{
    internal class Rail3DGeometry : IRail3DGeometry
    {
        public Rail3DGeometry() { }

        public IPolygon SheetContour1 { get; set; }
        public IPolygon SheetContour2 { get; set; }
        public double SheetThickness { get; set; }
        public double SheetOffsetZ { get; set; }
        public List<int> AnchorGeometries { get; } = new List<int>();
        public List<Vector2D> AnchorPositions { get; set; }
        public EPositionAndDirection IsTypeOf { get; set; }
        public double AnchorOffsetZ { get; set; }
    }
}
