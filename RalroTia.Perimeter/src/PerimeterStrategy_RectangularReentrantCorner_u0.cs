/*
 * Builds the perimeter of a rectangular column at a reentrant corner, with the column centred on
 * the origin. CreatePerimeter checks the location and reads EdgeX and EdgeY directions to choose
 * one of four corners. The virtual top-left builder draws four lines ls outside the faces, two of
 * them partial so the top-left corner stays open. It then removes the corner region with
 * CutOutTheCorner and trims blade spans through Trim when x1 or y1 differ from x or y. The other
 * three corners call that builder and then reflect or rotate its sections, so an override of it
 * changes all four cases.
 */
using System;
using SellaVia.Math;
using System.Windows;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 针对中柱倒角时的处理，一共4Case
    /// </summary>
    class PerimeterStrategy_RectangularReentrantCorner_u0 : PerimeterStrategy_Base
    {
        public PerimeterStrategy_RectangularReentrantCorner_u0()
            : base()
        {

        }

        /// <summary>
        /// Returns null unless EdgeType is ReentrantCorner and both edges are present with one of
        /// the four Positive/Negative pairs tested below.
        /// </summary>
        public override Contracts.IPerimeter CreatePerimeter(Contracts.IGeometryModel model, double ls)
        {
            var thisModel = model as Contracts.IGeometryModel;
            if (thisModel == null || thisModel.EdgeType != Contracts.EColumnLocation.ReentrantCorner)
                return null;

            if (thisModel.EdgeX != null && thisModel.EdgeY != null && thisModel.EdgeX.Direction == Contracts.EMathDirection.Positive && thisModel.EdgeY.Direction == Contracts.EMathDirection.Negative)
            {
                //左上
                return CreatePerimeter_CornerTopLeft(thisModel, ls);
            }
            if (thisModel.EdgeX != null && thisModel.EdgeY != null && thisModel.EdgeX.Direction == Contracts.EMathDirection.Positive && thisModel.EdgeY.Direction == Contracts.EMathDirection.Positive)
            {
                //右上
                return CreatePerimeter_CornerTopRight(thisModel, ls);

            }
            if (thisModel.EdgeY != null && thisModel.EdgeX != null && thisModel.EdgeX.Direction == Contracts.EMathDirection.Negative && thisModel.EdgeY.Direction == Contracts.EMathDirection.Negative)
            {
                //左下
                return CreatePerimeter_CornerBottomLeft(thisModel, ls);
            }
            if (thisModel.EdgeY != null && thisModel.EdgeX != null && thisModel.EdgeX.Direction == Contracts.EMathDirection.Negative && thisModel.EdgeY.Direction == Contracts.EMathDirection.Positive)
            {
                //右下
                return CreatePerimeter_CornerBottomRight(thisModel, ls);
            }
            return null;
        }

        #region 正常构件

        /// <summary>
        /// 左上
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        protected virtual Contracts.IPerimeter CreatePerimeter_CornerTopLeft(Contracts.IGeometryModel model, double ls)
        {
            // Only rectangular column models are handled; any other model yields null here.
            var thisModel = model as Contracts.IColumnRectangleModel;
            if (thisModel == null)
                return null;
            Perimeter perimeter = new Perimeter();
            double swidth = thisModel.x / 2;
            double sheight = thisModel.y / 2;
            // A blade trim runs on an axis only when the full size and its x1 or y1 counterpart
            // differ by at least 0.0001, so nearly equal sizes count as equal.
            bool isXTrimBlade = (Math.Abs(thisModel.x - thisModel.x1) >= 0.0001);
            bool isYTrimBlade = (Math.Abs(thisModel.y - thisModel.y1) >= 0.0001);
            //上
            Contracts.LineSection line;
            double heightline = sheight + ls;
            // The top line at y = sheight + ls covers only the last x1_u0 of the face, ending at
            // the right side, and is kept only for positive x1_u0. Example: x = y = 600, ls = 100,
            // x1_u0 = 200 gives a line from (100, 400) to (300, 400).
            line = new Contracts.LineSection(swidth - thisModel.x1_u0, heightline, swidth, heightline);
            if (thisModel.x1_u0 > 0)
                perimeter.Sections.Add(line);

            heightline = -heightline;
            // The bottom line always spans the full face width at y = −(sheight + ls).
            line = new Contracts.LineSection(-swidth, heightline, swidth, heightline);
            perimeter.Sections.Add(line);
            //右
            double widthline = -(swidth + ls);
            // The left line at x = −(swidth + ls) rises only y1_u0 from the bottom, and is dropped
            // when y1_u0 is not positive; with the partial top line, this leaves the top-left
            // corner open.
            line = new Contracts.LineSection(widthline, -sheight, widthline, -sheight + thisModel.y1_u0);
            if (thisModel.y1_u0 > 0)
                perimeter.Sections.Add(line);

            widthline = -widthline;
            // The right line always covers the full face height at x = swidth + ls.
            line = new Contracts.LineSection(widthline, -sheight, widthline, sheight);
            perimeter.Sections.Add(line);

            //做倒角

            //定义一个范围值EPS，如果此范围内的值可取整(比如0.00009就可以认为是0)，主要针对方柱的情况，用此值来修正倒角线位置
            double EPS = 0.0001;
            // The cut point lies EdgeY.r to the left of the left face and EdgeX.r above the top
            // face, each reduced by EPS. With both r equal to 0 it becomes (−swidth + 0.0001,
            // sheight − 0.0001), just inside the corner.
            Vector2D cutTrimVector = new Vector2D(
                -swidth - (thisModel.EdgeY.r - EPS),//x,必须往左上偏移
                sheight + (thisModel.EdgeX.r - EPS));//y，必须往左上偏移
            // The rays cover both offsets plus 2·ls; for r = 0 and ls = 100 that is 0.0001 +
            // 0.0001 + 200 = 200.0002.
            double length = System.Math.Abs(thisModel.EdgeX.r - EPS) + System.Math.Abs(thisModel.EdgeY.r - EPS);
            length += (2 * ls); //二倍长度

            //第五步：通过向量洗掉线段
            CutOutTheCorner(ref perimeter, cutTrimVector, length);

            //第六步：通过向量洗掉利刃区，单柱对线条修剪
            if (isXTrimBlade)
            {
                // Each trim's return value replaces the current perimeter, and the X trim runs
                // before the Y trim.
                perimeter = TrimBladeColumnX(thisModel, ls, perimeter);
            }
            if (isYTrimBlade)
            {
                perimeter = TrimBladeColumnY(thisModel, ls, perimeter);
            }

            return perimeter;

        }

        /// <summary>
        /// 右上
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        Contracts.IPerimeter CreatePerimeter_CornerTopRight(Contracts.IGeometryModel model, double ls)
        {
            // The edge angles are negated only for the duration of the top-left call and restored
            // after it, so the shared model ends as it began unless that call throws.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // Reflecting across the y axis carries the top-left result to the top-right corner.
            Matrix matrix = new Matrix(-1, 0, 0, 1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is Contracts.ILineSection)
                {
                    Contracts.ILineSection MySection = section as Contracts.ILineSection;
                    //trans
                    matrix.TransformVector2D((Vector2D)MySection.DirectionVector);
                    matrix.TransformVector2D(MySection.StartVector);
                    matrix.TransformVector2D(MySection.EndVector);
                }
                else if (section is Contracts.IArcSection)
                {
                    Contracts.IArcSection MySection = section as Contracts.IArcSection;
                    matrix.TransformVector2D(MySection.CenterVector);
                    matrix.TransformVector2D(MySection.StartVector);
                    matrix.TransformVector2D(MySection.EndVector);
                    //要逆时针顺序，更换起始点,太詭異了，這個函數會導轉變時針的方向
                    double X = MySection.StartVector.X;
                    double Y = MySection.StartVector.Y;
                    MySection.StartVector.X = MySection.EndVector.X;
                    MySection.StartVector.Y = MySection.EndVector.Y;
                    MySection.EndVector.X = X;
                    MySection.EndVector.Y = Y;
                }
            }

            return perimeter;
        }

        /// <summary>
        /// 左下
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        Contracts.IPerimeter CreatePerimeter_CornerBottomLeft(Contracts.IGeometryModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // Reflecting across the x axis carries the top-left result to the bottom-left corner,
            // and arcs are swapped just as in the top-right case.
            Matrix matrix = new Matrix(1, 0, 0, -1, 0, 0);
            foreach (var section in perimeter.Sections)
            {
                if (section is Contracts.ILineSection)
                {
                    Contracts.ILineSection MySection = section as Contracts.ILineSection;
                    //trans
                    matrix.TransformVector2D((Vector2D)MySection.DirectionVector);
                    matrix.TransformVector2D(MySection.StartVector);
                    matrix.TransformVector2D(MySection.EndVector);
                }
                else if (section is Contracts.IArcSection)
                {
                    Contracts.IArcSection MySection = section as Contracts.IArcSection;
                    matrix.TransformVector2D(MySection.CenterVector);
                    matrix.TransformVector2D(MySection.StartVector);
                    matrix.TransformVector2D(MySection.EndVector);
                    //要逆时针顺序，更换起始点,太詭異了，這個函數會導轉變時針的方向
                    double X = MySection.StartVector.X;
                    double Y = MySection.StartVector.Y;
                    MySection.StartVector.X = MySection.EndVector.X;
                    MySection.StartVector.Y = MySection.EndVector.Y;
                    MySection.EndVector.X = X;
                    MySection.EndVector.Y = Y;
                }
            }

            return perimeter;
        }

        /// <summary>
        /// 右下
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls"></param>
        /// <returns></returns>
        Contracts.IPerimeter CreatePerimeter_CornerBottomRight(Contracts.IGeometryModel model, double ls)
        {
            Contracts.IPerimeter myPerimeter = CreatePerimeter_CornerTopLeft(model, ls);

            // Negating both coordinates is a half-turn rotation, not a reflection, so arcs keep
            // their winding and need no swap.
            Matrix matrix = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var section in myPerimeter.Sections)
            {
                if (section is Contracts.ILineSection)
                {
                    Contracts.ILineSection MySection = section as Contracts.ILineSection;
                    //trans
                    matrix.TransformVector2D((Vector2D)MySection.DirectionVector);
                    matrix.TransformVector2D(MySection.StartVector);
                    matrix.TransformVector2D(MySection.EndVector);
                }
                else if (section is Contracts.IArcSection)
                {
                    Contracts.IArcSection MySection = section as Contracts.IArcSection;
                    matrix.TransformVector2D(MySection.CenterVector);
                    matrix.TransformVector2D(MySection.StartVector);
                    matrix.TransformVector2D(MySection.EndVector);
                }
            }

            return myPerimeter;
        }

        /// <summary>
        /// 通过向量剪掉线段
        /// </summary>
        /// <param name="perimeter">线段周长</param>
        /// <param name="cornerVector">圆心向量</param>
        /// <param name="vectorLength">长度向量</param>
        protected void CutOutTheCorner(ref Perimeter perimeter, Vector2D cornerVector, double vectorLength)
        {
            // A null perimeter is left alone. Otherwise each section is tested against two rays
            // from cornerVector, one toward −x and one toward +y, each vectorLength long. The
            // surviving pieces go into a fresh Perimeter that replaces the caller's one through
            // ref.
            if (perimeter == null)
                return;
            // Length before cutting, kept for the check at the end.
            double length = perimeter.length;
            Vector2D vectorX = new Vector2D(-1, 0);
            Vector2D vectorY = new Vector2D(0, 1);

            Perimeter perimeter1 = new Perimeter();
            foreach (var section in perimeter.Sections)
            {
                if (section is Contracts.IArcSection)
                {
                    var myArcSection = section as Contracts.IArcSection;
                    Vector2D[] vectors = new Vector2D[6];
                    // When the helper returns true, up to three arc pieces survive. Each piece is
                    // rebuilt on the original centre and radius from a pair of slots, and a pair
                    // with a null end is skipped. When it returns false the arc is kept unchanged.
                    if (VectorGeo.ArcTrimMidOrDelete(myArcSection.CenterVector, myArcSection.StartVector, myArcSection.EndVector, cornerVector, vectorX, vectorLength, cornerVector, vectorY, vectorLength, ref vectors))
                    {
                        if (vectors[0] != null && vectors[1] != null)
                            perimeter1.Sections.Add(new Contracts.ArcSection(myArcSection.CenterVector, vectors[0], vectors[1], myArcSection.Radius));
                        if (vectors[2] != null && vectors[3] != null)
                            perimeter1.Sections.Add(new Contracts.ArcSection(myArcSection.CenterVector, vectors[2], vectors[3], myArcSection.Radius));
                        if (vectors[4] != null && vectors[5] != null)
                            perimeter1.Sections.Add(new Contracts.ArcSection(myArcSection.CenterVector, vectors[4], vectors[5], myArcSection.Radius));
                    }
                    else
                    {
                        perimeter1.Sections.Add(section);
                    }
                }
                else
                {
                    var myLineSection = section as Contracts.ILineSection;
                    Vector2D[] vectors = new Vector2D[4];
                    // Lines work the same way, with at most two surviving pieces read from the
                    // four slots; a false result keeps the original line.
                    if (VectorGeo.LineTrimMidOrDelete(myLineSection.StartVector, myLineSection.EndVector, cornerVector, vectorX, vectorLength, cornerVector, vectorY, vectorLength, ref vectors))
                    {
                        if (vectors[0] != null && vectors[1] != null)
                            perimeter1.Sections.Add(new Contracts.LineSection(vectors[0], vectors[1]));
                        if (vectors[2] != null && vectors[3] != null)
                            perimeter1.Sections.Add(new Contracts.LineSection(vectors[2], vectors[3]));
                    }
                    else
                    {
                        perimeter1.Sections.Add(myLineSection);
                    }
                }
            }
            perimeter = perimeter1;

            // Cutting can only remove length, so a longer result counts as a failed corner cut and
            // throws, after the caller's perimeter has already been replaced.
            if (perimeter.length > length)
            {
                throw new Exception("An error has occurred in the determination of the round cut!");
            }
        }

        /// <summary>
        /// 利刃区裁切,x方向(左右方向)
        /// </summary>
        /// <param name="perimeter"></param>
        protected Perimeter TrimBladeColumnX(Contracts.IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            Vector2D zeroVector = new Vector2D();

            // The blade span is centred on the vertical axis with half-width w. Example: x = 800,
            // x1 = 600, y = 600, ls = 100 gives w = 100, h = 300 and a top span from (−100, 400)
            // to (100, 400).
            double w = Math.Abs(model.x - model.x1) / 2;
            double h = model.y / 2;
            Vector2D negativeVector = new Vector2D(-w, h + ls);//上
            Vector2D positiveVector = new Vector2D(w, h + ls);//上

            perimeter = Trim(perimeter, zeroVector, negativeVector, positiveVector);
            //上下都需裁剪，所以须将vector分隔开
            negativeVector.Negate();
            // After both negations the example points become (100, −400) and (−100, −400), the
            // matching span on the bottom offset line for the second pass.
            positiveVector.Negate();

            //下
            perimeter = Trim(perimeter, zeroVector, negativeVector, positiveVector);

            return perimeter;
        }

        /// <summary>
        /// 利刃区裁切,y方向(上下方向)
        /// </summary>
        /// <param name="perimeter"></param>
        protected Perimeter TrimBladeColumnY(Contracts.IColumnRectangleModel model, double ls, Perimeter perimeter)
        {
            Vector2D zeroVector = new Vector2D();

            // Here the span sits on the left offset line x = −(x/2 + ls) with half-height h. For
            // example, y = 600, y1 = 400, x = 600, ls = 100 gives (−400, −100) and (−400, 100);
            // these are negated for a second pass on the right side at x = 400.
            double h = Math.Abs(model.y - model.y1) / 2;
            double w = model.x / 2;
            Vector2D negativeVector = new Vector2D(-w - ls, -h);//上
            Vector2D positiveVector = new Vector2D(-w - ls, h);//下


            perimeter = Trim(perimeter, zeroVector, negativeVector, positiveVector);
            //上下都需裁剪，所以须将vector分隔开
            negativeVector.Negate();
            positiveVector.Negate();

            //下
            perimeter = Trim(perimeter, zeroVector, negativeVector, positiveVector);

            return perimeter;
        }

        #endregion
    }
}
