/*
 * Classifies each non-virtual opening of a geometry model as inside, partly outside or outside the
 * slab, and stores the result in the opening's Validation.LocationToSlab. Validate picks a
 * combining rule from the column's EdgeType. Each per-edge check builds a WPF Matrix that moves
 * one free slab edge onto the line y = 0, with the slab on the negative side, and then tests the
 * opening's corners or center against that line. An edge column reports the worse of the two edge
 * results. A corner column needs both edges to fail, and a circular opening there gets a further
 * test against the point where the two edges meet.
 */
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SellaVia.Math;

namespace RalroTia.Validation.Openings
{
    class OpeningSlabEdge_ValidationStrategy
    {

        public OpeningSlabEdge_ValidationStrategy()
        {
        }

        public void Validate(IGeometryModel geometryModel)
        {
            if (geometryModel == null || geometryModel.Openings.Count == 0) return;

            // Virtual openings are left out and keep whatever LocationToSlab they already had.
            var openings = geometryModel.Openings.Where(n => n.OpeningType != EOpeningType.Virtual).ToList();

            if (openings.Count == 0) return;

            switch (geometryModel.EdgeType)
            {
                case EColumnLocation.Internal:
                    foreach (var opening in openings)
                        opening.Validation.LocationToSlab = EOpeningLocation.Inside;
                    break;
                // An edge column has one free edge, EdgeX or EdgeY.
                case EColumnLocation.Edge:
                    foreach (var opening in openings)
                        opening.Validation.LocationToSlab = CheckSlabEdge_OR(geometryModel, opening);
                    break;
                case EColumnLocation.Corner:
                    foreach (var opening in openings)
                        opening.Validation.LocationToSlab = CheckSlabEdge_AND(geometryModel, opening);
                    break;
                // Any other EdgeType leaves every opening's previous result in place.
                default:
                    break;
            }
        }

        /// <summary>
        /// A missing edge reads as Inside, so the edge that is present decides alone: any Outside
        /// wins, otherwise any PartlyOutside. For example, x = PartlyOutside and y = Inside give
        /// PartlyOutside.
        /// </summary>
        private EOpeningLocation CheckSlabEdge_OR(IGeometryModel geometryModel, IOpeningModel opening)
        {
            var x = CheckSlabEdge_X(geometryModel, opening);
            var y = CheckSlabEdge_Y(geometryModel, opening);

            if (x != EOpeningLocation.Inside || y != EOpeningLocation.Inside)
            {
                if (x == EOpeningLocation.Outside || y == EOpeningLocation.Outside)
                    return EOpeningLocation.Outside;
                return EOpeningLocation.PartlyOutside;
            }

            return EOpeningLocation.Inside;
        }

        /// <summary>
        /// The opening counts as crossing the corner only when neither edge reports Inside, so a
        /// single failing edge still yields Inside. Both Outside gives Outside, and a circular
        /// opening whose center is far enough from the edges' intersection is turned back to
        /// Inside.
        /// </summary>
        private EOpeningLocation CheckSlabEdge_AND(IGeometryModel geometryModel, IOpeningModel opening)
        {
            var x = CheckSlabEdge_X(geometryModel, opening);
            var y = CheckSlabEdge_Y(geometryModel, opening);

            if (x != EOpeningLocation.Inside && y != EOpeningLocation.Inside)
            {
                if (x == EOpeningLocation.Outside && y == EOpeningLocation.Outside)
                    return EOpeningLocation.Outside;

                if (opening.Shape == EOpeningShape.Circular)
                {
                    if (CheckDistanceCircularToReentrantCorner_Inside(geometryModel, opening))
                        return EOpeningLocation.Inside;
                }
                
                return EOpeningLocation.PartlyOutside;
            }

            return EOpeningLocation.Inside;
        }

        /// <summary>
        /// The EdgeX line lies H/2 + r from the column center along Y, where H is the column bounds
        /// height. Positive shifts it down onto y = 0. Negative shifts it up and turns it 180
        /// degrees, so the area beyond the edge is again at y ≥ 0. Example: H = 400 and r = 300 put
        /// the edge at y = 500, and a point at y = 550 maps to 50, beyond the edge. Any other
        /// Direction keeps the identity, so the line y = 0 through the column center is used.
        /// </summary>
        private EOpeningLocation CheckSlabEdge_X(IGeometryModel geometryModel, IOpeningModel opening)
        {
            if (geometryModel.EdgeX == null) return EOpeningLocation.Inside;

            Matrix mat = Matrix.Identity;

            switch (geometryModel.EdgeX.Direction)
            {
                case EMathDirection.Positive:
                    mat.Translate(0D, -(geometryModel.ColumnBounds.Height / 2.0f + geometryModel.EdgeX.r));
                    break;
                case EMathDirection.Negative:
                    mat.Translate(0D, (geometryModel.ColumnBounds.Height / 2.0f + geometryModel.EdgeX.r));
                    mat.Rotate(180.0D);
                    break;
                default:
                    break;
            }

            return CheckOpening(opening, mat);
        }

        private EOpeningLocation CheckSlabEdge_Y(IGeometryModel geometryModel, IOpeningModel opening)
        {
            if (geometryModel.EdgeY == null) return EOpeningLocation.Inside;

            Matrix mat = Matrix.Identity;

            // Positive is the edge on the +X side (right), Negative the one on the -X side
            // (EMathDirection); the edge is turned onto y = 0 with the slab below it.
            switch (geometryModel.EdgeY.Direction)
            {
                case EMathDirection.Positive:
                    // After the shift by W/2 + r, the 90 degree rotation turns x into the new y,
                    // so a point beyond the right edge ends up with y > 0.
                    mat.Translate(-(geometryModel.ColumnBounds.Width / 2.0f + geometryModel.EdgeY.r), 0D);
                    mat.Rotate(90.0D);
                    break;
                case EMathDirection.Negative:
                    mat.Translate((geometryModel.ColumnBounds.Width / 2.0f + geometryModel.EdgeY.r), 0D);
                    mat.Rotate(270.0D);
                    break;
                default:
                    break;
            }

            return CheckOpening(opening, mat);
        }

        /// <summary>
        /// Shapes other than rectangular and circular are not tested and count as Inside.
        /// </summary>
        private EOpeningLocation CheckOpening(IOpeningModel opening, Matrix mat)
        {
            switch (opening.Shape)
            {
                case EOpeningShape.Rectangular:
                    return CheckOpening_Rectangular(opening, mat);
                case EOpeningShape.Circular:
                    return CheckOpening_Circular(opening, mat);
                default:
                    break;
            }
            return EOpeningLocation.Inside;
        }

        /// <summary>
        /// The opening is an axis-aligned dx by dy rectangle around Center; its four corners are
        /// mapped and counted where the rounded y is ≥ 0. All four on or beyond the line give
        /// Outside. None, or a largest y under 0.0001 (the opening only touches the edge), give
        /// Inside; a mix gives PartlyOutside. Example: a 200 by 100 opening centered 500 from the
        /// column, with the edge at 500, maps to corners at y = -50 and 50, so it is PartlyOutside.
        /// </summary>
        private EOpeningLocation CheckOpening_Rectangular(IOpeningModel opening, Matrix mat)
        {
            Point[] pts = new Point[4];

            pts[0].X = opening.Center.X - opening.dx / 2d;
            pts[0].Y = opening.Center.Y - opening.dy / 2d;

            pts[1].X = pts[0].X + opening.dx;
            pts[1].Y = pts[0].Y;

            pts[2].X = pts[1].X;
            pts[2].Y = pts[1].Y + opening.dy;

            pts[3].X = pts[0].X;
            pts[3].Y = pts[2].Y;

            mat.Transform(pts);

            int count = 0;

            for (int i = 0; i < pts.Length; i++)
                if (Math.Round(pts[i].Y, 5) >= 0d)
                    count++;

            if (count == 4)
                return EOpeningLocation.Outside;
            if (count == 0 || pts.Max(p => p.Y) < 0.0001)
                return EOpeningLocation.Inside;
            return EOpeningLocation.PartlyOutside;
        }

        /// <summary>
        /// Only the center is mapped, and the radius is dx / 2 with dy not read. A center at or
        /// below -radius (rounded to five places) is Inside, at or above +radius it is Outside, and
        /// in between it is PartlyOutside. For example, radius 100 with a center at y = -40 is
        /// PartlyOutside.
        /// </summary>
        private EOpeningLocation CheckOpening_Circular(IOpeningModel opening, Matrix mat)
        {
            Point pt = new Point(opening.Center.X, opening.Center.Y);

            pt = mat.Transform(pt);

            double radius = opening.dx / 2d;

            if (Math.Round(pt.Y, 5) <= -radius)
                return EOpeningLocation.Inside;
            if (Math.Round(pt.Y, 5) >= radius)
                return EOpeningLocation.Outside;

            return EOpeningLocation.PartlyOutside;
        }

        /// <summary>
        /// Moves the intersection of the two edges to the origin, then mirrors the axes so that a
        /// center on the slab side of both edges has positive X and Y. M22 = -1 flips y for a
        /// Positive EdgeX, and M11 = -1 flips x for a Positive EdgeY. It returns true when the
        /// center lies in that quadrant and at least one radius from the corner point. With either
        /// edge missing it returns true.
        /// </summary>
        private bool CheckDistanceCircularToReentrantCorner_Inside(IGeometryModel geometryModel, IOpeningModel opening)
        {
            if (geometryModel.EdgeX == null || geometryModel.EdgeY == null) return true;

            Matrix mat = Matrix.Identity;
            Matrix reverseMat = new Matrix(1D, 0D, 0D, 1D, 0D, 0D);

            double radius = opening.dx / 2d;

            switch (geometryModel.EdgeX.Direction)
            {
                case EMathDirection.Positive:
                    mat.Translate(0D, -(geometryModel.ColumnBounds.Height / 2.0f + geometryModel.EdgeX.r));
                    reverseMat.M22 = -1D;
                    break;
                case EMathDirection.Negative:
                    mat.Translate(0D, (geometryModel.ColumnBounds.Height / 2.0f + geometryModel.EdgeX.r));
                    break;
                default:
                    break;
            }

            switch (geometryModel.EdgeY.Direction)
            {
                case EMathDirection.Positive:
                    mat.Translate(-(geometryModel.ColumnBounds.Width / 2.0f + geometryModel.EdgeY.r), 0D);
                    reverseMat.M11 = -1D;
                    break;
                case EMathDirection.Negative:
                    mat.Translate((geometryModel.ColumnBounds.Width / 2.0f + geometryModel.EdgeY.r), 0D);
                    break;
                default:
                    break;
            }

            // mat is applied first and the mirror second, so the mirror acts on coordinates
            // measured from the corner.
            mat *= reverseMat;

            Vector2D pt = new Vector2D(opening.Center);

            mat.TransformVector2D(pt);

            return (pt.X > 0 && pt.Y > 0 && pt.Length >= radius);
        }
    }
}
