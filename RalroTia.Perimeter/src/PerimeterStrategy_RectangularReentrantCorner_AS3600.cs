/*
 * Builds the perimeter around a rectangular column at a reentrant corner, offset by ls from the
 * column faces. The top-left corner is computed directly. A classic layout, and where an edge is
 * far enough away a layout running to the corner, are both built and each clipped by
 * CutOutTheCorner; the shorter one is kept. The other three corners take the top-left result and
 * reflect or turn its points through a matrix, so all four share one construction. Null comes back
 * whenever the model or the edge directions do not fit.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Linq;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_RectangularReentrantCorner_AS3600 : PerimeterStrategy_Base
    {
        #region CONSTRUCTOR

        ///<summary> 
        ///Constructor
        ///</summary>
        public PerimeterStrategy_RectangularReentrantCorner_AS3600()
        {
            
        }

        #endregion

        #region FUNCTION

        ///<summary> 
        ///Creates the perimeter of a rectangular column at a reentrant corner.
        ///</summary>
        ///<returns>The perimeter, or null if the model does not fit.</returns>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // Returns null for any location other than ReentrantCorner, so the caller can try
            // another strategy.
            if (model == null || model.EdgeType != EColumnLocation.ReentrantCorner)
                return null;

            // EdgeX Positive with EdgeY Negative is the top-left case. Each corner needs both
            // edges, and combinations that match none of the four branches yield null.
            if (model.EdgeX != null && model.EdgeY != null &&
                model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_CornerTopLeft(model, ls);

            if (model.EdgeX != null && model.EdgeY != null &&
                model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_CornerTopRight(model, ls);

            if (model.EdgeY != null && model.EdgeX != null &&
                model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_CornerBottomLeft(model, ls);

            if (model.EdgeY != null && model.EdgeX != null &&
                model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_CornerBottomRight(model, ls);

            return null;
        }

        /// <summary>
        /// Returns the shorter of the two layouts, keeping the classic one on equal length. It
        /// returns null only when neither could be built.
        /// </summary>
        protected virtual IPerimeter CreatePerimeter_CornerTopLeft(IGeometryModel model, double ls)
        {
            IPerimeter p1 = null;
            IPerimeter p2 = null;
            IPerimeter p = null;

            p1 = CreatePerimeter_CornerTopLeft_Rectangular_Classic(model, ls);
            p2 = CreatePerimeter_CornerTopLeft_Rectangular_ToCorner(model, ls);

            if (p1 != null && p2 != null)
            {
                if (p1.length <= p2.length)
                    p = p1;
                else
                    p = p2;
            }
            else if (p1 != null)
                p = p1;
            else if (p2 != null)
                p = p2;

            return p;
        }

        /// <summary>
        /// Draws the sides at distance ls outside a rectangle centred on the origin, with half
        /// sizes x and y, then clips away the reentrant corner. It needs an IColumnRectangleModel.
        /// </summary>
        protected virtual IPerimeter CreatePerimeter_CornerTopLeft_Rectangular_Classic(IGeometryModel model, double ls)
        {
            if (!(model is IColumnRectangleModel m))
                return null;

            IPerimeter p = new Perimeter();
            double x = m.x / 2;
            double y = m.y / 2;
            // When x1 matches x within 1e-4, the top and bottom sides are each one full line.
            // Otherwise each is split in two, leaving a middle gap of width x − x1. For x = 1.2,
            // x1 = 0.4 and ls = 0.1, the pieces run from −0.7 to −0.4 and from 0.4 to 0.7.
            if ((Math.Abs(m.x - m.x1) < 0.0001))
            {
                double _y = y + ls;
                ILineSection l = new LineSection(-x - ls, _y, x + ls, _y);
                p.Sections.Add(l);

                _y = -_y;
                l = new LineSection(-x - ls, _y, x + ls, _y);
                p.Sections.Add(l);
            }
            else
            {
                double _x = m.x1 / 2;
                double _y = y + ls;
                ILineSection l = new LineSection(-x - ls, _y, -x + _x, _y);
                p.Sections.Add(l);

                l = new LineSection(+x - _x, _y, x + ls, _y);
                p.Sections.Add(l);

                _y = -_y;
                l = new LineSection(-x - ls, _y, -x + _x, _y);
                p.Sections.Add(l);

                l = new LineSection(+x - _x, _y, x + ls, _y);
                p.Sections.Add(l);
            }

            // The left and right sides follow the same rule using y and y1.
            if ((Math.Abs(m.y - m.y1) < 0.0001))
            {
                double _x = -x - ls;
                double _y = y + ls;
                ILineSection l = new LineSection(_x, -_y, _x, _y);
                p.Sections.Add(l);

                _x = -_x;
                l = new LineSection(_x, -_y, _x, _y);
                p.Sections.Add(l);
            }
            else
            {
                // Here _x holds half of y1 and _y holds the x coordinate of the vertical lines:
                // first the left one, then the right one after the sign change.
                double _x = m.y1 / 2;
                double _y = -x - ls;
                ILineSection l = new LineSection(_y, -y - ls, _y, -y + _x);
                p.Sections.Add(l);

                l = new LineSection(_y, y - _x, _y, y + ls);
                p.Sections.Add(l);

                _y = -_y;
                l = new LineSection(_y, -y - ls, _y, -y + _x);
                p.Sections.Add(l);

                l = new LineSection(_y, y - _x, _y, y + ls);
                p.Sections.Add(l);
            }

            // The clip point lies EdgeY.r left of the left face and EdgeX.r above the top face,
            // each pulled back by delta. The clip length is 2 ls plus both edge distances. With
            // half sizes 0.6 and 0.4, EdgeX.r = 0.1, EdgeY.r = 0.2 and ls = 0.1, the point is
            // about (−0.8, 0.5) and the length about 0.5.
            double delta = 1e-05;
            CutOutTheCorner(
                ref p,
                new Vector2D(-x - (m.EdgeY.r - delta), y + (m.EdgeX.r - delta)),
                (2 * ls) + Math.Abs(m.EdgeX.r - delta) + Math.Abs(m.EdgeY.r - delta));

            return p;
        }

        /// <summary>
        /// Chooses a layout whose sides lead to the corner point. It returns null when both edge
        /// distances are at most half of dm. It uses the EdgeX variant when EdgeX.r is below half
        /// of dm and the EdgeY variant otherwise. With dm = 0.2, EdgeX.r = 0.05 and EdgeY.r = 0.3
        /// takes EdgeX, while EdgeX.r = 0.15 and EdgeY.r = 0.05 takes EdgeY.
        /// </summary>
        protected virtual IPerimeter CreatePerimeter_CornerTopLeft_Rectangular_ToCorner(IGeometryModel model, double ls)
        {
            if (!(model is IColumnRectangleModel m) ||
                m.EdgeX == null || m.EdgeY == null)
                return null;

            if (m.EdgeX.r <= 0.5 * m.dm &&
                m.EdgeY.r <= 0.5 * m.dm)
                return null;

            if (m.EdgeX.r < 0.5 * m.dm)
                return CreatePerimeter_CornerTopLeft_Rectangular_ToCorner_EdgeX(model, ls);
            else
                return CreatePerimeter_CornerTopLeft_Rectangular_ToCorner_EdgeY(model, ls);
        }

        protected virtual IPerimeter CreatePerimeter_CornerTopLeft_Rectangular_ToCorner_EdgeX(IGeometryModel model, double ls)
        {
            if (!(model is IColumnRectangleModel m) ||
                m.EdgeX == null || m.EdgeY == null)
                return null;

            IPerimeter p = new Perimeter();
            double x = m.x / 2;
            double y = m.y / 2;

            double _y = y + ls;
            // The top side starts level with the corner point's x rather than at −x − ls.
            ILineSection l = new LineSection(-x - m.EdgeY.r, _y, x + ls, _y);
            p.Sections.Add(l);

            _y = -_y;
            l = new LineSection(-x - ls, _y, x + ls, _y);
            p.Sections.Add(l);

            double _x = -x - ls;
            // The left side runs from the bottom-left offset corner to (−x − EdgeY.r, y +
            // EdgeX.r), next to the clip point, so it slants unless EdgeY.r equals ls. Math.Max
            // keeps its end from dropping below the bottom side at −y − ls.
            l = new LineSection(_x, -y - ls, -x - m.EdgeY.r, Math.Max(y + m.EdgeX.r,-y - ls));
            p.Sections.Add(l);

            _x = -_x;
            l = new LineSection(_x, -y - ls, _x, y + ls);
            p.Sections.Add(l);

            double delta = 1e-05;
            CutOutTheCorner(
                ref p,
                new Vector2D(-x - (m.EdgeY.r - delta), y + (m.EdgeX.r - delta)),
                (2 * ls) + Math.Abs(m.EdgeX.r - delta) + Math.Abs(m.EdgeY.r - delta));

            return p;
        }

        protected virtual IPerimeter CreatePerimeter_CornerTopLeft_Rectangular_ToCorner_EdgeY(IGeometryModel model, double ls)
        {
            if (!(model is IColumnRectangleModel m) ||
                m.EdgeX == null || m.EdgeY == null)
                return null;

            IPerimeter p = new Perimeter();
            double x = m.x / 2;
            double y = m.y / 2;

            double _y = y + ls;
            // The top side runs from (−x − EdgeY.r, y + EdgeX.r) to the top-right offset corner,
            // so it slants unless EdgeX.r equals ls. Math.Min keeps its start from passing right
            // of x + ls.
            ILineSection l = new LineSection(Math.Min(-x - m.EdgeY.r,x + ls), y + m.EdgeX.r, x + ls, _y);
            p.Sections.Add(l);

            _y = -_y;
            l = new LineSection(-x - ls, _y, x + ls, _y);
            p.Sections.Add(l);

            double _x = -x - ls;
            // The left side stops at the height where the top side starts.
            l = new LineSection(_x, -y - ls, _x, y + m.EdgeX.r);
            p.Sections.Add(l);

            _x = -_x;
            l = new LineSection(_x, -y - ls, _x, y + ls);
            p.Sections.Add(l);

            double delta = 1e-05;
            CutOutTheCorner(
                ref p,
                new Vector2D(-x - (m.EdgeY.r - delta), y + (m.EdgeX.r - delta)),
                (2 * ls) + Math.Abs(m.EdgeX.r - delta) + Math.Abs(m.EdgeY.r - delta));

            return p;
        }


        /// <summary>
        /// Builds the top-left perimeter with both edge angles negated, then mirrors every point
        /// across the y axis using the matrix that maps (x, y) to (−x, y).
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopRight(IGeometryModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            IPerimeter p = CreatePerimeter_CornerTopLeft(model, ls);
            // The negation is undone right after the call and before the null check, so the model
            // keeps its angles whether or not a perimeter is found.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            if (p == null)
                return null;

            System.Windows.Media.Matrix mx = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);

            var arrangedSections = p.Sections;
            foreach (ISection section in arrangedSections)
            {
                if (section is ILineSection)
                {
                    ILineSection m = section as ILineSection;

                    mx.TransformVector2D((Vector2D)m.DirectionVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection m = section as IArcSection;

                    mx.TransformVector2D(m.CenterVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);

                    // A reflection reverses the turning sense of an arc, so start and end are
                    // swapped to restore the order in which the arc is traversed.
                    double _x = m.StartVector.X;
                    double _y = m.StartVector.Y;
                    m.StartVector.X = m.EndVector.X;
                    m.StartVector.Y = m.EndVector.Y;
                    m.EndVector.X = _x;
                    m.EndVector.Y = _y;
                }
            }

            return p;
        }

        /// <summary>
        /// Follows the same steps as the top-right case, but mirrors across the x axis with the
        /// matrix mapping (x, y) to (x, −y).
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomLeft(IGeometryModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            IPerimeter p = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            if (p == null)
                return null;

            System.Windows.Media.Matrix mx = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);

            var arrangedSections = p.Sections;
            foreach (ISection section in arrangedSections)
            {
                if (section is ILineSection)
                {
                    ILineSection m = section as ILineSection;

                    mx.TransformVector2D((Vector2D)m.DirectionVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection m = section as IArcSection;

                    mx.TransformVector2D(m.CenterVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);

                    double _x = m.StartVector.X;
                    double _y = m.StartVector.Y;
                    m.StartVector.X = m.EndVector.X;
                    m.StartVector.Y = m.EndVector.Y;
                    m.EndVector.X = _x;
                    m.EndVector.Y = _y;
                }
            }

            return p;
        }

        /// <summary>
        /// Uses the matrix mapping (x, y) to (−x, −y). This is a half-turn rather than a
        /// reflection, so the edge angles are not negated and the arc ends are not swapped.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomRight(IGeometryModel model, double ls)
        {
            IPerimeter p = CreatePerimeter_CornerTopLeft(model, ls);

            if (p == null)
                return null;

            System.Windows.Media.Matrix mx = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);

            var arrangedSections = p.Sections;
            foreach (ISection section in arrangedSections)
            {
                if (section is ILineSection)
                {
                    ILineSection m = section as ILineSection;

                    mx.TransformVector2D((Vector2D)m.DirectionVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection m = section as IArcSection;

                    mx.TransformVector2D(m.CenterVector);
                    mx.TransformVector2D(m.StartVector);
                    mx.TransformVector2D(m.EndVector);
                }
            }

            return p;
        }

        /// <summary>
        /// Clips every section against two rays that start at cornerVector and run vectorLength to
        /// the left (vx) and upwards (vy). For each section, the VectorGeo trim call reports
        /// whether it applies. If it does, the point pairs it returns become the new pieces: up to
        /// three for an arc and two for a line, and a section with no returned pair is dropped.
        /// Otherwise the section is kept unchanged. The perimeter is passed by ref because it is
        /// replaced by the new list.
        /// </summary>
        protected void CutOutTheCorner(ref IPerimeter perimeter, Vector2D cornerVector, double vectorLength)
        {
            if (perimeter == null)
                return;

            double length0 = perimeter.length;

            Perimeter clippedPerimeter = new Perimeter();

            Vector2D vx = new Vector2D(-1, 0);
            Vector2D vy = new Vector2D(0, 1);

            foreach (ISection section in perimeter.Sections)
            {
                if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;

                    Vector2D[] _ColumnVector = new Vector2D[6] { null, null, null, null, null, null };
                    if (VectorGeo.ArcTrimMidOrDelete(arcSection.CenterVector, arcSection.StartVector, arcSection.EndVector, cornerVector, vx, vectorLength, cornerVector, vy, vectorLength, ref _ColumnVector))
                    {
                        if (_ColumnVector[0] != null && _ColumnVector[1] != null)
                            clippedPerimeter.Sections.Add(new ArcSection(arcSection.CenterVector, _ColumnVector[0], _ColumnVector[1], arcSection.Radius));

                        if (_ColumnVector[2] != null && _ColumnVector[3] != null)
                            clippedPerimeter.Sections.Add(new ArcSection(arcSection.CenterVector, _ColumnVector[2], _ColumnVector[3], arcSection.Radius));

                        if (_ColumnVector[4] != null && _ColumnVector[5] != null)
                            clippedPerimeter.Sections.Add(new ArcSection(arcSection.CenterVector, _ColumnVector[4], _ColumnVector[5], arcSection.Radius));
                    }
                    else
                        clippedPerimeter.Sections.Add(arcSection);
                }
                else
                {
                    ILineSection lineSection = section as ILineSection;

                    Vector2D[] _ColumnVector = new Vector2D[4] { null, null, null, null };
                    if (VectorGeo.LineTrimMidOrDelete(lineSection.StartVector, lineSection.EndVector, cornerVector, vx, vectorLength, cornerVector, vy, vectorLength, ref _ColumnVector))
                    {
                        if (_ColumnVector[0] != null && _ColumnVector[1] != null)
                            clippedPerimeter.Sections.Add(new LineSection(_ColumnVector[0], _ColumnVector[1]));

                        if (_ColumnVector[2] != null && _ColumnVector[3] != null)
                            clippedPerimeter.Sections.Add(new LineSection(_ColumnVector[2], _ColumnVector[3]));
                    }
                    else
                        clippedPerimeter.Sections.Add(lineSection);
                }
            }

            perimeter = clippedPerimeter;

            // The result is compared with the length recorded at the start, and an exception is
            // thrown if clipping made the perimeter longer.
            if (perimeter.length > length0)
                throw new Exception("An error has occurred in the determination of the round cut!");
        }
        #endregion
    }
}
