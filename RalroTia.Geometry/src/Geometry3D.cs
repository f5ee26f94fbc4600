/*
 * Mutable container for the slab, column, openings, optional subtraction areas and anchor
 * arrangement that make up the 3D view. GeometryService fills a single instance in place, and
 * every reference starts as null.
 */
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Geometry
{
    internal class Geometry3D : IGeometry3D
    {
        public Geometry3D()
        {
        }

        public IPolygon SlabContour { get; set; }

        public IPolygon ColumnContour { get; set; }

        public double SlabHeight { get; set; }

        public double ColumnHeight { get; set; }

        public List<IPolygon> OpeningContours { get; set; }

        public IArrangement3DGeometry Arrangement { get; set; }

        public ISubtractionArea3D SlabSubtractionArea { get; set; }

        public ISubtractionArea3D ColumnSubtractionArea { get; set; }

        public double ColumnAddHeight { get; set; }
    }
}
