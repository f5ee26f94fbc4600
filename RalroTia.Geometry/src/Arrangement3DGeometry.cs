/*
 * Groups a 3D arrangement's rail and anchor geometries in two lists that are created empty and
 * never replaced.
 */
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Geometry
{
    internal class Arrangement3DGeometry : IArrangement3DGeometry
    {
        public List<IRail3DGeometry> Rails { get; } = new List<IRail3DGeometry>();
        public List<IAnchorGeometry> AnchorGeometries { get; } = new List<IAnchorGeometry>();
    }
}
