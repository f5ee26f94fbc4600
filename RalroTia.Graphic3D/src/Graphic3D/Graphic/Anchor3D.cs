/*
 * Builds the meshes of one anchor as a vertical stack of five solids of revolution around a plan
 * position, hanging down from a given top Z: a cap cylinder, a cone, a tube, a second cone with
 * its radii swapped, and a foot cylinder. Update clears the previous parts, derives every radius
 * and height from the anchor geometry, and fills AnchorParts from top to bottom.
 */
using devDept.Eyeshot.Entities;
using SellaVia.Math;
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Graphic3D.Graphic
{
    class Anchor3D
    {
        private Mesh _cone;
        private Mesh _cylinder;
        private List<Mesh> _anchorParts = new List<Mesh>();
        private double _coneHeight = 10;
        private double _coneTopRadius = 7;
        private double _coneBaseRadius = 20;
        private double _cylinderTubeHeight = 50;
        private double _cylinderTopHeight = 5;

        public Anchor3D()
        {
        }

        public List<Mesh> AnchorParts => _anchorParts;

        public void Update(Vector2D vec, double sheetOffsetZ, IAnchorGeometry geometry)
        {
            _anchorParts.Clear();

            _coneBaseRadius = geometry.AnchorHeaderDiameter / 2;
            _coneTopRadius = geometry.AnchorDiameter / 2;
            // Cone height is the radial step times tan 24°. A header diameter of 40 and a shank
            // diameter of 14 give radii 20 and 7, so the height is 13 × 0.445 ≈ 5.79.
            _coneHeight = (_coneBaseRadius - _coneTopRadius) * System.Math.Tan(24 * System.Math.PI / 180);

            // The five heights add up to AnchorHeight, so the stack spans sheetOffsetZ down to
            // sheetOffsetZ − AnchorHeight. AnchorHeight must exceed 10 plus twice the cone height
            // for the tube to be positive; 100 gives a tube of 78.42.
            _cylinderTubeHeight = geometry.AnchorHeight - 2 * _cylinderTopHeight - 2 * _coneHeight;

            //top cylinder
            _cylinder = Mesh.CreateCylinder(_coneBaseRadius, _cylinderTopHeight, 20);
            _cylinder.ApplyMaterial("anchor");
            // Each Translate lowers a part's base by its own height plus all the heights above it,
            // so adjacent faces meet without gaps.
            _cylinder.Translate(vec.X, vec.Y, sheetOffsetZ - _cylinderTopHeight);
            _anchorParts.Add(_cylinder);

            //top cone
            _cone = Mesh.CreateCone(_coneTopRadius, _coneBaseRadius, _coneHeight, 30);
            _cone.ApplyMaterial("anchor");
            _cone.Translate(vec.X, vec.Y, sheetOffsetZ - _cylinderTopHeight - _coneHeight);
            _anchorParts.Add(_cone);

            //tube
            _cylinder = Mesh.CreateCylinder(_coneTopRadius, _cylinderTubeHeight, 20);
            _cylinder.ApplyMaterial("anchor");
            _cylinder.Translate(vec.X, vec.Y, sheetOffsetZ - _cylinderTopHeight - _coneHeight - _cylinderTubeHeight);
            _anchorParts.Add(_cylinder);

            //bottom cone
            _cone = Mesh.CreateCone(_coneBaseRadius, _coneTopRadius, _coneHeight, 30);
            _cone.ApplyMaterial("anchor");
            _cone.Translate(vec.X, vec.Y, sheetOffsetZ - _cylinderTopHeight - 2 * _coneHeight - _cylinderTubeHeight);
            _anchorParts.Add(_cone);

            //bottom cylinder
            _cylinder = Mesh.CreateCylinder(_coneBaseRadius, _cylinderTopHeight, 20);
            _cylinder.ApplyMaterial("anchor");
            _cylinder.Translate(vec.X, vec.Y, sheetOffsetZ - 2 * _cylinderTopHeight- 2 * _coneHeight - _cylinderTubeHeight);
            _anchorParts.Add(_cylinder);
        }
    }
}
