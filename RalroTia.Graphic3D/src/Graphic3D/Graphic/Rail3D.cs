/*
 * Builds the meshes for one rail: up to two sheet plates and one Anchor3D per anchor position.
 * Each plate is extruded from its plan contour at SheetOffsetZ by SheetThickness. All anchors
 * share the single anchor geometry passed in. Update adds anchors to the existing list.
 */
using devDept.Eyeshot.Entities;
using SellaVia.Math;
using RalroTia.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Graphic3D.Graphic
{
    class Rail3D
    {
        private Mesh _sheet1Mesh;
        private Mesh _sheet2Mesh;
        private List<Anchor3D> _anchors = new List<Anchor3D>();

        public Rail3D()
        {
        }

        public Mesh Sheet1Mesh => _sheet1Mesh;
        public Mesh Sheet2Mesh => _sheet2Mesh;
        public List<Anchor3D> Anchors => _anchors;

        public void Update(IRail3DGeometry railGeometry3D, IAnchorGeometry anchorGeometry)
        {
            // A null contour makes the ?. comparison false, so that sheet is skipped and its mesh
            // field keeps its previous value, which is null on a new instance.
            if (railGeometry3D != null && railGeometry3D.SheetContour1?.Points.Count() > 0)
            {
                var railPoints = railGeometry3D.SheetContour1.Points.Select(n => new devDept.Geometry.Point3D(n.X, n.Y, railGeometry3D.SheetOffsetZ)).ToList();
                railPoints.Add(railPoints[0]);

                var path = new LinearPath(railPoints.ToList());
                var reg = new Region(new ICurve[] { path }, devDept.Geometry.Plane.XY, false);
                _sheet1Mesh = reg.ExtrudeAsMesh(railGeometry3D.SheetThickness, 1, Mesh.natureType.Plain);
                _sheet1Mesh.ApplyMaterial("sheet");
            }

            if (railGeometry3D != null && railGeometry3D.SheetContour2?.Points.Count() > 0)
            {
                var railPoints = railGeometry3D.SheetContour2.Points.Select(n => new devDept.Geometry.Point3D(n.X, n.Y, railGeometry3D.SheetOffsetZ)).ToList();
                railPoints.Add(railPoints[0]);

                var path = new LinearPath(railPoints.ToList());
                var reg = new Region(new ICurve[] { path }, devDept.Geometry.Plane.XY, false);
                _sheet2Mesh = reg.ExtrudeAsMesh(railGeometry3D.SheetThickness, 1, Mesh.natureType.Plain);
                _sheet2Mesh.ApplyMaterial("sheet");
            }

            // Sheets are handled before this guard. Anchors need a non-null rail and a non-null
            // AnchorPositions sequence.
            if (railGeometry3D == null)
                return;
            foreach (Vector2D positionVec in railGeometry3D.AnchorPositions)
            {
                Anchor3D anchor3D = new Anchor3D();
                // Anchors hang from AnchorOffsetZ, not SheetOffsetZ; Anchor3D builds its stack
                // downward from that height.
                anchor3D.Update(positionVec, railGeometry3D.AnchorOffsetZ, anchorGeometry);
                _anchors.Add(anchor3D);
            }
        }
    }
}
