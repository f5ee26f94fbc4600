/*
 * Builds the offset outline for a rectangular column at one slab edge: the line ls outside the
 * face along the edge, plus the two side lines, with no arcs. CreatePerimeter reads the edge data
 * from InnerPerimeterAdditionalProperties and picks one of four builders. CreatePerimeter_EdgeTop
 * computes the shape, and the other three reuse it. Bottom reuses it through a 180° turn. Left and
 * Right first swap the model's x and y dimensions, build, restore the model and then turn the
 * result by a quarter turn either way.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    class PerimeterStrategy_RectangularEdge_u0 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularEdge_u0() : base() { }

        /// <summary>
        /// Exactly one of EdgeX and EdgeY must be set. If both are set, both are null, or the model
        /// is not a rectangular edge column, the result is null. The sign of EdgeX chooses Top (+)
        /// or Bottom (−), and the sign of EdgeY chooses Left (−) or Right (+).
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var mRfgm = model as IColumnRectangleModel;
            if (mRfgm == null || mRfgm.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;

            if (mRfgm.InnerPerimeterAdditionalProperties.EdgeX != null && mRfgm.InnerPerimeterAdditionalProperties.EdgeY == null &&
                mRfgm.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
                return CreatePerimeter_EdgeTop(mRfgm, ls);
            if (mRfgm.InnerPerimeterAdditionalProperties.EdgeX != null && mRfgm.InnerPerimeterAdditionalProperties.EdgeY == null &&
                mRfgm.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
                return CreatePerimeter_EdgeBottom(mRfgm, ls);
            if (mRfgm.InnerPerimeterAdditionalProperties.EdgeY != null && mRfgm.InnerPerimeterAdditionalProperties.EdgeX == null &&
                mRfgm.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
                return CreatePerimeter_EdgeLeft(mRfgm, ls);
            if (mRfgm.InnerPerimeterAdditionalProperties.EdgeY != null && mRfgm.InnerPerimeterAdditionalProperties.EdgeX == null &&
                mRfgm.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
                return CreatePerimeter_EdgeRight(mRfgm, ls);

            return null;
        }

        private IPerimeter CreatePerimeter_EdgeTop(IColumnRectangleModel model, double ls)
        {
            var mP = new Perimeter();
            double xPos = model.x / 2;
            double yPos = model.y / 2;

            LineSection mLs;
            // If x1 matches x within 0.0001, the face line spans the full width. Otherwise one
            // piece of x1/2 is kept at each end and the middle is left open. Example with x=40,
            // x1=20, y=30, ls=10: pieces (−20,−25)→(−10,−25) and (10,−25)→(20,−25).
            if (Math.Abs(model.x - model.x1) < 0.0001)
            {
                var mYPos = -(yPos + ls);
                mLs = new LineSection(-xPos, mYPos, xPos, mYPos);
                mP.Sections.Add(mLs);
            }
            else
            {
                var mDummy = model.x1 / 2;
                var mY = -(yPos + ls);
                mLs = new LineSection(-xPos, mY, -xPos + mDummy, mY);
                mP.Sections.Add(mLs);
                mLs = new LineSection(xPos - mDummy, mY, xPos, mY);
                mP.Sections.Add(mLs);
            }

            // The side lines stand ls outside x = ±x/2 and rise y1_u0 from the face corner at y =
            // −y/2. With the numbers above and y1_u0=15, they run (−30,−15)→(−30,0) and
            // (30,−15)→(30,0). The left one is added first, then mX is negated for the right one.
            var mDummy_1 = model.y1_u0;
            var mX = -(xPos + ls);
            mLs = new LineSection(mX, -yPos, mX, -yPos + mDummy_1);
            mP.Sections.Add(mLs);
            mX *= -1;
            mLs = new LineSection(mX, -yPos, mX, -yPos + mDummy_1);
            mP.Sections.Add(mLs);

            return mP;
        }

        private IPerimeter CreatePerimeter_EdgeBottom(IColumnRectangleModel model, double ls)
        {
            // Zuerst wird das Rechteck nach oben erzeugt
            var mP = CreatePerimeter_EdgeTop(model, ls);
            // Spiegelungs-Matrix
            var mMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
            // Matrix(−1,0,0,−1,0,0) negates both coordinates, a 180° turn, which moves the face
            // line from y = −(y/2+ls) to y = +(y/2+ls). The direction vector is turned too, so it
            // stays along its line.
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

        private IPerimeter CreatePerimeter_EdgeLeft(IColumnRectangleModel model, double ls)
        {
            // Zunächst wird das Rechteck oben erzeugt
            var mX = model.x;
            var mX1 = model.x1;
            var mX1_0 = model.x1_u0;
            // With the x values saved above, the three x/y pairs are exchanged so that
            // CreatePerimeter_EdgeTop builds along the other side of the rectangle.
            model.x = model.y;
            model.x1 = model.y1;
            model.x1_u0 = model.y1_u0;
            model.y = mX;
            model.y1 = mX1;
            model.y1_u0 = mX1_0;
            // The model is changed in place for this call. The restore below must undo all six
            // assignments, reading model.x, x1 and x1_u0 (which now hold the old y values) before
            // overwriting them from the locals.
            var mP = CreatePerimeter_EdgeTop(model, ls);
            // Und dann Rückabwicklung
            model.y = model.x;
            model.y1 = model.x1;
            model.y1_u0 = model.x1_u0;
            model.x = mX;
            model.x1 = mX1;
            model.x1_u0 = mX1_0;
            // Rotationsmatrix um 90°
            var mMatrix = Matrix.Identity;
            // Matrix is a value type, so Rotate changes only this local copy, not Matrix.Identity.
            // A 90° rotation maps (x,y) to (−y,x). With x=40, y=30, ls=10, the face line built at
            // y = −(20+10) = −30 ends up at x = 30.
            mMatrix.Rotate(90);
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

        private IPerimeter CreatePerimeter_EdgeRight(IColumnRectangleModel model, double ls)
        {
            // Zunächst wird das Rechteck oben erzeugt
            var mX = model.x;
            var mX1 = model.x1;
            var mX1_0 = model.x1_u0;
            model.x = model.y;
            model.x1 = model.y1;
            model.x1_u0 = model.y1_u0;
            model.y = mX;
            model.y1 = mX1;
            model.y1_u0 = mX1_0;
            // Same swap, build and restore as for the opposite side.
            var mP = CreatePerimeter_EdgeTop(model, ls);
            // Und dann Rückabwicklung
            model.y = model.x;
            model.y1 = model.x1;
            model.y1_u0 = model.x1_u0;
            model.x = mX;
            model.x1 = mX1;
            model.x1_u0 = mX1_0;
            // Rotationsmatrix um 90°
            var mMatrix = Matrix.Identity;
            // Prefixing the both-axes negation gives negate-then-rotate. Negation commutes with
            // any rotation, so the result is a 270° turn, (x,y)→(y,−x), and the example face line
            // lands at x = −30 instead of 30.
            mMatrix.Rotate(90);
            // und jetzt noch spiegeln
            mMatrix = new Matrix(-1, 0, 0, -1, 0, 0) * mMatrix;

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
