/*
 * Builds the column as a prism extruded from its plan contour, optionally with a box region
 * subtracted, and exposes it through Mesh. A null or empty contour returns without touching the
 * previous mesh, while a contour with an area below 1 sets it to null.
 */
using devDept.Eyeshot.Entities;
using SellaVia.Math;
using RalroTia.Contracts;
using System.Linq;

namespace RalroTia.Graphic3D.Graphic
{
    class Column3D
    {
        private Mesh _columnMesh = null;
        public Column3D(IGeometry3D geometry3D)
        { }

        public Mesh Mesh => _columnMesh;

        public void Update(IGeometry3D geometry3D)
        {
            if (geometry3D == null || geometry3D.ColumnContour == null || geometry3D.ColumnContour.Points.Count() == 0)
                return;

            // The base sits at −(ColumnHeight + ColumnAddHeight). The extrusion of ColumnHeight −
            // 1 + 2·ColumnAddHeight puts the top at ColumnAddHeight − 1, so a height of 300 with
            // an add of 20 spans −320 to 19.
            var floorPoints = geometry3D.ColumnContour.Points.Select(n => new devDept.Geometry.Point3D(n.X, n.Y, -geometry3D.ColumnHeight- geometry3D.ColumnAddHeight)).ToList();
            // Repeating the first point closes the polyline so the Region boundary forms a loop.
            floorPoints.Add(floorPoints[0]);

            var path = new LinearPath(floorPoints.ToList());
            var reg = new Region(new ICurve[] { path }, devDept.Geometry.Plane.XY, false);
            var area = new devDept.Geometry.AreaProperties(floorPoints).Area;
            if (area < 1.0)
            {
                _columnMesh = null;
                return;
            }

            _columnMesh = reg.ExtrudeAsMesh(geometry3D.ColumnHeight-1.0 + 2 * geometry3D.ColumnAddHeight, 1, Mesh.natureType.Plain);
            if (geometry3D.ColumnSubtractionArea != null)
            {
                floorPoints = geometry3D.ColumnSubtractionArea.Contour.Points.Select(n => new devDept.Geometry.Point3D(n.X, n.Y, 0)).ToList();
                floorPoints.Add(floorPoints[0]);
                var rect = new Region(new ICurve[] { new LinearPath(floorPoints.ToList()) }, devDept.Geometry.Plane.XY, false);
                Solid rectSolid = rect.ExtrudeAsSolid(0, 0, geometry3D.ColumnSubtractionArea.Height);
                rectSolid.Translate(0, 0, geometry3D.ColumnSubtractionArea.OffsetZ);
                // If the difference returns null, the uncut prism is kept; otherwise the first
                // resulting solid replaces it.
                Solid[] re = Solid.Difference(_columnMesh.ConvertToSolid(), rectSolid);
                if (re != null)
                {
                    _columnMesh = re[0].ConvertToMesh();
                }
            }
            _columnMesh.ApplyMaterial("column");
        }
    }
}
