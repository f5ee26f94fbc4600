/*
 * Builds the offset outline of a rectangular column at one slab corner as line and arc sections
 * lying ls outside the column faces. The column is centred on the origin, so x/2 and y/2 are its
 * half widths. CreatePerimeter picks one of four builders from the signs of the two edge
 * directions. CreatePerimeter_CornerTopLeft computes the geometry directly. The other three call
 * it and then mirror or turn its sections about the origin with a 2D matrix.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_RectangularCorner_u0 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularCorner_u0() : base() { }


        /// <summary>
        /// Returns null for any model that is not a rectangular column model at a corner. It also
        /// returns null when either edge is missing, since every branch needs both EdgeX and EdgeY.
        /// The sign pairs map as follows: X+/Y− gives the base shape, X+/Y+ gives it with x
        /// negated, X−/Y− gives it with y negated, and X−/Y+ gives it turned 180°.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var mRfgm = model as IColumnRectangleModel;
            if (mRfgm == null || mRfgm.EdgeType != EColumnLocation.Corner)
                return null;

            if (mRfgm.EdgeX != null && mRfgm.EdgeY != null &&
                mRfgm.EdgeX.Direction == EMathDirection.Positive &&
                mRfgm.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_CornerTopLeft(mRfgm, ls);
            if (mRfgm.EdgeX != null && mRfgm.EdgeY != null &&
                mRfgm.EdgeX.Direction == EMathDirection.Positive &&
                mRfgm.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_CornerTopRight(mRfgm, ls);
            if (mRfgm.EdgeY != null && mRfgm.EdgeX != null &&
                mRfgm.EdgeX.Direction == EMathDirection.Negative &&
                mRfgm.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_CornerBottomLeft(mRfgm, ls);
            if (mRfgm.EdgeY != null && mRfgm.EdgeX != null &&
                mRfgm.EdgeX.Direction == EMathDirection.Negative &&
                mRfgm.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_CornerBottomRight(mRfgm, ls);

            return null;
        }

        /// <summary>
        /// Lays out the corner at (x/2, −y/2). A horizontal line runs x1_u0 back from the corner,
        /// ls below the face. A quarter arc of radius ls goes round the corner. A vertical line
        /// runs y1_u0 up, ls beside the other face. Example with x=40, y=30, x1_u0=20, y1_u0=15,
        /// ls=10: line (0,−25)→(20,−25), arc centred (20,−15) from −90° to 0°, line
        /// (30,−15)→(30,0).
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopLeft(IColumnRectangleModel model, double ls)
        {
            var mP = new Perimeter();
            double xPos = model.x / 2;
            double yPos = model.y / 2;
            var mLs = new LineSection(xPos - model.x1_u0, -yPos - ls, xPos, -yPos - ls);
            mP.Sections.Add(mLs);

            // At ls ≤ 0.0001 no arc is added, and both lines then end at the column corner itself
            // and meet there directly.
            if (ls > 0.0001)
            {
                var mAs = new ArcSection(xPos, -yPos, ls, -90, 0);
                mP.Sections.Add(mAs);
            }
            mLs = new LineSection(xPos + ls, -yPos, xPos + ls, -yPos + model.y1_u0);
            mP.Sections.Add(mLs);
            return mP;
        }

        private IPerimeter CreatePerimeter_CornerTopRight(IColumnRectangleModel model, double ls)
        {
            // Zuerst wird das Rechteck nach oben links erzeugt
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var mP = CreatePerimeter_CornerTopLeft(model, ls);
            // Negating both angles a second time returns them to their incoming values, so the
            // caller's model leaves as it came.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // Jetzt wird mit einer Matrix in die andere Hälfte gespiegelt
            var mMatrix = new Matrix(-1, 0, 0, 1, 0, 0);
            // Matrix(−1,0,0,1,0,0) negates x only, moving the base shape from +x/−y to −x/−y; for
            // example, the line (0,−25)→(20,−25) becomes (0,−25)→(−20,−25). Direction, start and
            // end all go through the matrix so they stay consistent with each other.
            foreach (var mS in mP.Sections)
                if (mS is ILineSection)
                {
                    var mL = mS as ILineSection;
                    mMatrix.TransformVector2D((Vector2D)mL.DirectionVector);
                    mMatrix.TransformVector2D(mL.StartVector);
                    mMatrix.TransformVector2D(mL.EndVector);
                }
                else if (mS is IArcSection)
                {
                    var mA = mS as IArcSection;
                    mMatrix.TransformVector2D(mA.CenterVector);
                    mMatrix.TransformVector2D(mA.StartVector);
                    mMatrix.TransformVector2D(mA.EndVector);
                    // A reflection reverses the turning sense of an arc, so start and end are
                    // exchanged to keep the arc running the same way round.
                    var mDummy1 = mA.StartVector.X;
                    var mDummy2 = mA.StartVector.Y;
                    mA.StartVector.X = mA.EndVector.X;
                    mA.StartVector.Y = mA.EndVector.Y;
                    mA.EndVector.X = mDummy1;
                    mA.EndVector.Y = mDummy2;
                }
            return mP;
        }

        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnRectangleModel model, double ls)
        {
            // Zuerst wird das Rechteck nach oben links erzeugt
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var mP = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // Jetzt wird mit einer Matrix in die andere Hälfte gespiegelt
            var mMatrix = new Matrix(1, 0, 0, -1, 0, 0);
            // Matrix(1,0,0,−1,0,0) negates y only, moving the base shape to +x/+y; for example,
            // the line (0,−25)→(20,−25) becomes (0,25)→(20,25).
            foreach (var mS in mP.Sections)
                if (mS is ILineSection)
                {
                    var mL = mS as ILineSection;
                    mMatrix.TransformVector2D((Vector2D)mL.DirectionVector);
                    mMatrix.TransformVector2D(mL.StartVector);
                    mMatrix.TransformVector2D(mL.EndVector);
                }
                else if (mS is IArcSection)
                {
                    var mA = mS as IArcSection;
                    mMatrix.TransformVector2D(mA.CenterVector);
                    mMatrix.TransformVector2D(mA.StartVector);
                    mMatrix.TransformVector2D(mA.EndVector);
                    // A y reflection also reverses the arc's sense, so the same start/end exchange
                    // is needed here.
                    var mDummy1 = mA.StartVector.X;
                    var mDummy2 = mA.StartVector.Y;
                    mA.StartVector.X = mA.EndVector.X;
                    mA.StartVector.Y = mA.EndVector.Y;
                    mA.EndVector.X = mDummy1;
                    mA.EndVector.Y = mDummy2;
                }
            return mP;
        }

        /// <summary>
        /// Unlike the two mirror cases, the model's angles are not touched here.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnRectangleModel model, double ls)
        {
            // Zuerst wird das Rechteck nach oben links erzeugt
            var mP = CreatePerimeter_CornerTopLeft(model, ls);

            // Jetzt wird mit einer Matrix in die andere Hälfte gespiegelt
            var mMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
            // Matrix(−1,0,0,−1,0,0) negates both axes, which is a 180° turn about the origin that
            // puts the base shape at −x/+y. A turn keeps each arc's sense, so start and end stay
            // as they are.
            foreach (var mS in mP.Sections)
                if (mS is ILineSection)
                {
                    var mL = mS as ILineSection;
                    mMatrix.TransformVector2D((Vector2D)mL.DirectionVector);
                    mMatrix.TransformVector2D(mL.StartVector);
                    mMatrix.TransformVector2D(mL.EndVector);
                }
                else if (mS is IArcSection)
                {
                    var mA = mS as IArcSection;
                    mMatrix.TransformVector2D(mA.CenterVector);
                    mMatrix.TransformVector2D(mA.StartVector);
                    mMatrix.TransformVector2D(mA.EndVector);
                }
            return mP;
        }
    }
}
