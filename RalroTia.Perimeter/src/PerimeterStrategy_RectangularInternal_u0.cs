/*
 * Builds a closed offset outline for a rectangular column away from any edge. It places lines ls
 * outside all four faces, each either full length or split into two end pieces, plus a quarter arc
 * of radius ls at every corner. The class is marked Obsolete with error set, so any reference to
 * it from other code fails to compile.
 */
using RalroTia.Contracts;
using System;

namespace RalroTia.Perimeter
{
    [Obsolete("Wird momentan nicht benötigt!!!", true)]
    class PerimeterStrategy_RectangularInternal_u0 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularInternal_u0() : base() { }

        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var mRfgm = model as IColumnRectangleModel;
            // Only the cast is checked here; no edge or location data is read.
            if (mRfgm == null)
                return null;
            var mP = new Perimeter();
            var mXPos = mRfgm.x / 2;
            var mYPos = mRfgm.y / 2;
            // A face counts as whole when x1_u0 (or y1_u0) is within 0.0001 of the full dimension.
            // Otherwise x1_u0/2 (or y1_u0/2) is kept at each end of the lines on that face's
            // sides.
            var mWholeFaceX = Math.Abs(mRfgm.x - mRfgm.x1_u0) < 0.0001;
            var mWholeFaceY = Math.Abs(mRfgm.y - mRfgm.y1_u0) < 0.0001;

            LineSection mLs;
            if (mWholeFaceX)
            {
                // The line at +(y/2+ls) is added first, then the sign flips for its twin; for
                // example, y=30 and ls=10 give lines at y=25 and y=−25.
                var mYPos_ls = mYPos + ls;
                mLs = new LineSection(-mXPos, mYPos_ls, mXPos, mYPos_ls);
                mP.Sections.Add(mLs);
                mYPos_ls *= -1;
                mLs = new LineSection(-mXPos, mYPos_ls, mXPos, mYPos_ls);
                mP.Sections.Add(mLs);
            }
            else
            {
                var mDummy = mRfgm.x1_u0 / 2;
                var mY = mYPos + ls;
                mLs = new LineSection(-mXPos, mY, -mXPos + mDummy, mY);
                mP.Sections.Add(mLs);
                mLs = new LineSection(mXPos - mDummy, mY, mXPos, mY);
                mP.Sections.Add(mLs);
                mY *= -1;
                mLs = new LineSection(-mXPos, mY, -mXPos + mDummy, mY);
                mP.Sections.Add(mLs);
                mLs = new LineSection(mXPos - mDummy, mY, mXPos, mY);
                mP.Sections.Add(mLs);
            }
            if (mWholeFaceY)
            {
                var mXPos_ls = -mXPos - ls;
                mLs = new LineSection(mXPos_ls, -mYPos, mXPos_ls, mYPos);
                mP.Sections.Add(mLs);
                mXPos_ls *= -1;
                mLs = new LineSection(mXPos_ls, -mYPos, mXPos_ls, mYPos);
                mP.Sections.Add(mLs);
            }
            else
            {
                var mDummy = mRfgm.y1_u0 / 2;
                var mX = -(mXPos + ls);
                mLs = new LineSection(mX, -mYPos, mX, -mYPos + mDummy);
                mP.Sections.Add(mLs);
                mLs = new LineSection(mX, mYPos - mDummy, mX, mYPos);
                mP.Sections.Add(mLs);
                mX *= -1;
                mLs = new LineSection(mX, -mYPos, mX, -mYPos + mDummy);
                mP.Sections.Add(mLs);
                mLs = new LineSection(mX, mYPos - mDummy, mX, mYPos);
                mP.Sections.Add(mLs);
            }

            // At ls ≤ 0.0001 the arcs are skipped, and the lines then meet at the corners
            // directly. Each arc is centred on a corner and spans the outward quarter. For x=40,
            // y=30, ls=10, the arc at (20,15) runs 0° to 90°, between the lines at x=30 and y=25.
            if (ls > 0.0001)
            {
                var mArcLs = new ArcSection(-mXPos, -mYPos, ls, 180, 270);
                mP.Sections.Add(mArcLs);
                mArcLs = new ArcSection(mXPos, -mYPos, ls, -90, 0);
                mP.Sections.Add(mArcLs);
                mArcLs = new ArcSection(mXPos, mYPos, ls, 0, 90);
                mP.Sections.Add(mArcLs);
                mArcLs = new ArcSection(-mXPos, mYPos, ls, 90, 180);
                mP.Sections.Add(mArcLs);

            }
            return mP;
        }
    }
}
