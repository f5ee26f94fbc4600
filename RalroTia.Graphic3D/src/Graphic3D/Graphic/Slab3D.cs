/*
 * Builds the concrete slab mesh. The plan contour is extruded upward from z 0 by SlabHeight, then
 * an optional subtraction box and each opening are cut out in turn by boolean differences, and the
 * cube-mapped concrete material is applied last. A null or empty contour returns early and leaves
 * the previous mesh in place.
 */
using devDept.Eyeshot.Entities;
using SellaVia.Math;
using RalroTia.Contracts;
using System.Linq;

namespace RalroTia.Graphic3D.Graphic
{
    class Slab3D
    {
        private Mesh _slabMesh = null;
        public Slab3D(IGeometry3D geometry3D)
        { }

        public Mesh Mesh => _slabMesh;

        public void Update(IGeometry3D geometry3D)
        {

            if (geometry3D == null || geometry3D.SlabContour == null || geometry3D.SlabContour.Points.Count() == 0)
                return;

            var floorPoints = geometry3D.SlabContour.Points.Select(n => new devDept.Geometry.Point3D(n.X, n.Y, 0)).ToList();
            floorPoints.Add(floorPoints[0]);

            var path = new LinearPath(floorPoints.ToList());
            var reg = new Region(new ICurve[] { path }, devDept.Geometry.Plane.XY, false);
            _slabMesh = reg.ExtrudeAsMesh(geometry3D.SlabHeight, 1, Mesh.natureType.Plain);

            if (geometry3D.SlabSubtractionArea != null)
            {
                floorPoints = geometry3D.SlabSubtractionArea.Contour.Points.Select(n => new devDept.Geometry.Point3D(n.X, n.Y, 0)).ToList();
                floorPoints.Add(floorPoints[0]);
                var rect = new Region(new ICurve[] { new LinearPath(floorPoints.ToList()) }, devDept.Geometry.Plane.XY, false);
                // The subtraction prism is built at z 0 and then raised by OffsetZ, so it covers
                // OffsetZ to OffsetZ + Height.
                Solid rectSolid = rect.ExtrudeAsSolid(0, 0, geometry3D.SlabSubtractionArea.Height);
                rectSolid.Translate(0, 0, geometry3D.SlabSubtractionArea.OffsetZ);
                Solid[] re = Solid.Difference(_slabMesh.ConvertToSolid(), rectSolid);
                if(re != null)
                {
                    _slabMesh = re[0].ConvertToMesh();
                }
            }

            // OpeningContours must not be null. Each opening prism spans the full slab thickness
            // from 0 to SlabHeight, and a null difference leaves the slab uncut by that opening.
            foreach (IPolygon item in geometry3D.OpeningContours)
            {
                floorPoints = item.Points.Select(n => new devDept.Geometry.Point3D(n.X, n.Y, 0)).ToList();
                floorPoints.Add(floorPoints[0]);
                Solid rectSolid = new Region(new ICurve[] { new LinearPath(floorPoints.ToList()) }, devDept.Geometry.Plane.XY, false).ExtrudeAsSolid(0, 0, geometry3D.SlabHeight);
                var re = Solid.Difference(_slabMesh.ConvertToSolid(), rectSolid);
                if (re != null)
                {
                    _slabMesh = re[0].ConvertToMesh();
                }
            }
            // The material is applied after all cuts so it lands on the final mesh, because each
            // difference replaces _slabMesh with a newly converted one.
            _slabMesh.ApplyMaterial("beton", devDept.Eyeshot.textureMappingType.Cubic, 1.6, 1.6);
        }
    }
}
