/*
 * Classifies the column's footprint against the free slab edges and stores Inside, PartlyOutside
 * or Outside in the slab's Validation.LocationColumnToSlab. Validate chooses the rule from
 * EdgeType: an interior column gets a fixed result, an edge column takes the worse of the two edge
 * results, and a corner column must cross both edges. Each edge check builds a WPF Matrix that
 * moves the edge onto y = 0 with the slab at negative y. CheckColumn then tests the rectangle,
 * circle or oval against that line. Ovals are handled as two end circles, both for the edge test
 * and for the corner distance test.
 */
using RalroTia.Contracts;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SellaVia.Math;

namespace RalroTia.Validation.Slab
{
    class ColumnToSlab_ValidationStrategy
    {
        public ColumnToSlab_ValidationStrategy()
        {
        }

        public void Validate(IGeometryModel geometryModel)
        {
            // With a null model nothing is written.
            if (geometryModel == null) return;

            switch (geometryModel.EdgeType)
            {
                case EColumnLocation.Internal:
                    // An interior column is not checked against an edge and is always reported as
                    // inside.
                    geometryModel.Slab.Validation.LocationColumnToSlab = EColumnToSlabLocation.Inside;
                    break;
                // An edge column has one free edge, EdgeX or EdgeY.
                case EColumnLocation.Edge:
                    geometryModel.Slab.Validation.LocationColumnToSlab = CheckSlabEdge_OR(geometryModel);
                    break;
                case EColumnLocation.Corner:
                    geometryModel.Slab.Validation.LocationColumnToSlab = CheckSlabEdge_AND(geometryModel);
                    break;
                // Other EdgeType values leave the stored result unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// A missing edge reads as Inside, so the edge that is present decides: any Outside gives
        /// Outside, otherwise any PartlyOutside gives PartlyOutside.
        /// </summary>
        private EColumnToSlabLocation CheckSlabEdge_OR(IGeometryModel geometryModel)
        {
            var x = CheckSlabEdge_X(geometryModel);
            var y = CheckSlabEdge_Y(geometryModel);

            if (x != EColumnToSlabLocation.Inside || y != EColumnToSlabLocation.Inside)
            {
                if (x == EColumnToSlabLocation.Outside || y == EColumnToSlabLocation.Outside)
                    return EColumnToSlabLocation.Outside;
                return EColumnToSlabLocation.PartlyOutside;
            }

            return EColumnToSlabLocation.Inside;
        }

        /// <summary>
        /// A column crossing only one edge still counts as Inside. When both edges are crossed,
        /// both Outside gives Outside. A circular or oval column can be turned back to Inside by
        /// the corner distance test, while a rectangular column stays PartlyOutside.
        /// </summary>
        private EColumnToSlabLocation CheckSlabEdge_AND(IGeometryModel geometryModel)
        {
            var x = CheckSlabEdge_X(geometryModel);
            var y = CheckSlabEdge_Y(geometryModel);

            if (x != EColumnToSlabLocation.Inside && y != EColumnToSlabLocation.Inside)
            {
                if (x == EColumnToSlabLocation.Outside && y == EColumnToSlabLocation.Outside)
                    return EColumnToSlabLocation.Outside;

                switch (geometryModel.ColumnType)
                {
                    case EColumnShape.Circular:
                        // The circle is centered at the origin, and its radius comes from the
                        // model's diameter d.
                        if (CheckDistanceCircularToReentrantCorner_Inside(geometryModel, 0D, 0D))
                            return EColumnToSlabLocation.Inside;
                        break;
                    case EColumnShape.Oval:
                        if (CheckDistanceOvalToReentrantCorner_Inside(geometryModel))
                            return EColumnToSlabLocation.Inside;
                        break;
                    default:
                        break;
                }

                return EColumnToSlabLocation.PartlyOutside;
            }

            return EColumnToSlabLocation.Inside;
        }

        /// <summary>
        /// The edge sits H/2 + r from the origin along Y. Positive shifts it down to y = 0, and
        /// Negative shifts it up and rotates 180 degrees, so in both cases the side beyond the edge
        /// is y ≥ 0. Example: H = 400 and r = 250 give an edge at 450, and a point at y = 500 maps
        /// to 50, beyond it. Other Direction values keep the identity matrix.
        /// </summary>
        private EColumnToSlabLocation CheckSlabEdge_X(IGeometryModel geometryModel)
        {
            if (geometryModel.EdgeX == null) return EColumnToSlabLocation.Inside;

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

            return CheckColumn(geometryModel, mat);
        }

        private EColumnToSlabLocation CheckSlabEdge_Y(IGeometryModel geometryModel)
        {
            if (geometryModel.EdgeY == null) return EColumnToSlabLocation.Inside;

            Matrix mat = Matrix.Identity;

            // Positive is the edge on the +X side (right), Negative the one on the -X side
            // (EMathDirection); the edge is turned onto y = 0 with the slab below it.
            switch (geometryModel.EdgeY.Direction)
            {
                case EMathDirection.Positive:
                    // The 90 degree rotation turns x - (W/2 + r) into the new y, so points right
                    // of the edge get y > 0. For Negative, 270 degrees turns -(x + W/2 + r) into
                    // y.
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

            return CheckColumn(geometryModel, mat);
        }

        private EColumnToSlabLocation CheckColumn(IGeometryModel geometryModel, Matrix mat)
        {
            // Shapes other than these three are not tested and count as Inside.
            switch (geometryModel.ColumnType)
            {
                case EColumnShape.Rectangular:
                    return CheckColumn_Rectangular(geometryModel, mat);
                case EColumnShape.Circular:
                    return CheckColumn_Circular(geometryModel, mat);
                case EColumnShape.Oval:
                    return CheckColumn_Oval(geometryModel, mat);
                default:
                    break;
            }

            return EColumnToSlabLocation.Inside;
        }

        /// <summary>
        /// The corners come from ColumnBounds' own X and Y and its size, whereas the round shapes
        /// are placed around the origin. All four corners on or beyond the line (rounded to five
        /// places) give Outside. None, or a largest y below 0.0001 so the column only touches the
        /// edge, give Inside; any mix gives PartlyOutside.
        /// </summary>
        private EColumnToSlabLocation CheckColumn_Rectangular(IGeometryModel geometryModel, Matrix mat)
        {
            Point[] pts = new Point[4];

            pts[0].X = geometryModel.ColumnBounds.X;
            pts[0].Y = geometryModel.ColumnBounds.Y;

            pts[1].X = pts[0].X + geometryModel.ColumnBounds.Width;
            pts[1].Y = pts[0].Y;

            pts[2].X = pts[1].X;
            pts[2].Y = pts[1].Y + geometryModel.ColumnBounds.Height;

            pts[3].X = pts[0].X;
            pts[3].Y = pts[2].Y;

            mat.Transform(pts);

            int count = 0;

            for (int i = 0; i < pts.Length; i++)
                if (Math.Round(pts[i].Y, 5) >= 0d)
                    count++;

            if (count == 4)
                return EColumnToSlabLocation.Outside;
            if (count == 0 || pts.Max(p => p.Y) < 0.0001)
                return EColumnToSlabLocation.Inside;
            return EColumnToSlabLocation.PartlyOutside;
        }

        /// <summary>
        /// Maps the circle center (mX, mY) and compares its y with the radius. A negative radius
        /// means the column's own circle, with radius d / 2 read from the model as
        /// IColumnCircleModel; the oval checks pass their end-circle radius instead. Example:
        /// radius 150 and a mapped y of -150 give Inside, since touching counts as inside, while y
        /// = 100 gives PartlyOutside.
        /// </summary>
        private EColumnToSlabLocation CheckColumn_Circular(IGeometryModel geometryModel, Matrix mat, double mX = 0D, double mY = 0D, double radius = -1D)
        {
            Point pt = new Point(mX, mY);

            pt = mat.Transform(pt);

            double circleRadius = radius < 0d ? (geometryModel as IColumnCircleModel).d / 2d : radius;

            if (Math.Round(pt.Y, 5) <= -circleRadius)
                return EColumnToSlabLocation.Inside;
            if (Math.Round(pt.Y, 5) >= circleRadius)
                return EColumnToSlabLocation.Outside;
            
            return EColumnToSlabLocation.PartlyOutside;
        }

        /// <summary>
        /// The oval is two end circles joined by straight sides. Because it is the convex hull of
        /// those circles, it lies wholly on one side of a straight edge exactly when both circles
        /// do. Example: W = 600 and H = 400 put circles of radius 200 at x = -100 and 100. Both
        /// Outside gives Outside, both Inside gives Inside, and anything else gives PartlyOutside.
        /// </summary>
        private EColumnToSlabLocation CheckColumn_Oval(IGeometryModel geometryModel, Matrix mat)
        {
            if (geometryModel.ColumnBounds.Width >= geometryModel.ColumnBounds.Height)
            {
                double mX = (geometryModel.ColumnBounds.Width - geometryModel.ColumnBounds.Height) / 2D;
                double radius = geometryModel.ColumnBounds.Height / 2D;

                var slabLocLeft = CheckColumn_Circular(geometryModel, mat, -mX, 0D, radius);
                var slabLocRight = CheckColumn_Circular(geometryModel, mat, mX, 0D, radius);

                if (slabLocLeft == EColumnToSlabLocation.Outside && slabLocRight == EColumnToSlabLocation.Outside)
                    return EColumnToSlabLocation.Outside;
                if (slabLocLeft == EColumnToSlabLocation.Inside && slabLocRight == EColumnToSlabLocation.Inside)
                    return EColumnToSlabLocation.Inside;
                return EColumnToSlabLocation.PartlyOutside;
            }
            else
            {
                // When the oval is taller than wide, the end circles sit on the Y axis at ±(H - W)
                // / 2 with radius W / 2.
                double mY = (geometryModel.ColumnBounds.Height - geometryModel.ColumnBounds.Width) / 2D;
                double radius = geometryModel.ColumnBounds.Width / 2D;

                var slabLocLeft = CheckColumn_Circular(geometryModel, mat, 0D, -mY, radius);
                var slabLocRight = CheckColumn_Circular(geometryModel, mat, 0D, mY, radius);

                if (slabLocLeft == EColumnToSlabLocation.Outside && slabLocRight == EColumnToSlabLocation.Outside)
                    return EColumnToSlabLocation.Outside;
                if (slabLocLeft == EColumnToSlabLocation.Inside && slabLocRight == EColumnToSlabLocation.Inside)
                    return EColumnToSlabLocation.Inside;
                return EColumnToSlabLocation.PartlyOutside;
            }
        }

        /// <summary>
        /// Shifts the corner where both edges meet to the origin and mirrors the axes (M22 = -1 for
        /// a Positive EdgeX, M11 = -1 for a Positive EdgeY), so the slab side of both edges is
        /// positive X and Y. It returns true when the circle center (mX, mY) lies in that quadrant
        /// and at least one radius from the corner. With either edge absent it returns true. A
        /// negative radius again means d / 2 of the circular column.
        /// </summary>
        private bool CheckDistanceCircularToReentrantCorner_Inside(IGeometryModel geometryModel, double mX, double mY, double radius = -1D)
        {
            if (geometryModel.EdgeX == null || geometryModel.EdgeY == null)
                return true;

            Matrix mat = Matrix.Identity;
            Matrix reverseMat = new Matrix(1D, 0D, 0D, 1D, 0D, 0D);

            double circleRadius = radius < 0d ? (geometryModel as IColumnCircleModel).d / 2d : radius;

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

            // mat runs first and the mirror second, so the flips act on coordinates measured from
            // the corner.
            mat *= reverseMat;

            Vector2D pt = new Vector2D(mX, mY);

            mat.TransformVector2D(pt);

            return (pt.X > 0 && pt.Y > 0 && pt.Length >= circleRadius);
        }

        /// <summary>
        /// Splits the oval into the same end circles as CheckColumn_Oval and passes only when both
        /// clear the corner. Example: W = 300 and H = 500 give circles of radius 150 at y = -100
        /// and 100.
        /// </summary>
        private bool CheckDistanceOvalToReentrantCorner_Inside(IGeometryModel geometryModel)
        {
            if (geometryModel.ColumnBounds.Width >= geometryModel.ColumnBounds.Height)
            {
                double mX = (geometryModel.ColumnBounds.Width - geometryModel.ColumnBounds.Height) / 2D;
                double radius = geometryModel.ColumnBounds.Height / 2D;

                var leftCheck = CheckDistanceCircularToReentrantCorner_Inside(geometryModel, -mX, 0D, radius);
                var rightCheck = CheckDistanceCircularToReentrantCorner_Inside(geometryModel, mX, 0D, radius);

                return (leftCheck && rightCheck);
            }
            else
            {
                double mY = (geometryModel.ColumnBounds.Height - geometryModel.ColumnBounds.Width) / 2D;
                double radius = geometryModel.ColumnBounds.Width / 2D;

                var leftCheck = CheckDistanceCircularToReentrantCorner_Inside(geometryModel, 0D, -mY, radius);
                var rightCheck = CheckDistanceCircularToReentrantCorner_Inside(geometryModel, 0D, mY, radius);

                return (leftCheck && rightCheck);
            }
        }
    }
}
