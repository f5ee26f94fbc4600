/*
 * Builds the perimeter of a circular column at a corner as two arcs of radius Radius + ls around
 * the origin that meet at 315 degrees; their half-span in degrees comes from d and dm.
 * CreatePerimeter reads the directions of EdgeX and EdgeY to pick one of four corners. Only the
 * top-left builder computes geometry; the other three call it and then map its sections across the
 * y axis, the x axis, or through the origin. The two single-axis reflections also swap each arc's
 * start and end so the arc keeps its winding.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SellaVia.Math;
using Contracts = RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 針對單柱圓柱在四角時的畫線
    /// </summary>
    class PerimeterStrategy_CircularCorner_u1Star : PerimeterStrategy_Base
    {
        public PerimeterStrategy_CircularCorner_u1Star()
            : base()
        {

        }

        /// <summary>
        /// Returns null when the model is not a circular column, is not at a Corner, lacks EdgeX or
        /// EdgeY, or has a direction pair that none of the four branches tests, so callers must
        /// handle null.
        /// </summary>
        public override Contracts.IPerimeter CreatePerimeter(Contracts.IGeometryModel model, double ls)
        {
            var thisModel = model as Contracts.IColumnCircleModel;
            if (thisModel == null || thisModel.EdgeType != Contracts.EColumnLocation.Corner)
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

        #region 角柱

        Contracts.IPerimeter CreatePerimeter_CornerTopLeft(Contracts.IColumnCircleModel model, double ls)
        {
            Perimeter perimeter = new Perimeter();
            double radius = model.Radius;
            // Half the arc span in degrees: take the length min(constant·D, 3·dm) with D = d +
            // 4·dm, turn it into an angle on a circle of circumference π·D, and halve it. For d =
            // 400 and dm = 20, D = 480 and constant·D ≈ 377, so 60 wins; 60·360/(π·480) ≈ 14.32,
            // which halves to ≈ 7.16 degrees.
            double arc = Math.Min(0.7853981633974483 * (model.d + 4 * (model.dm)), 3 * model.dm) * 360 / (Math.PI * (model.d + 4 * (model.dm))) / 2;
            // In that example the first arc sweeps 307.84 to 315 and the second 315 to 322.16, so
            // the pair is centred on 315 degrees.
            Contracts.ArcSection arcSection = new Contracts.ArcSection(0.00, 0, radius + ls, 315 - arc, 315);
            perimeter.Sections.Add(arcSection);

            arcSection = new Contracts.ArcSection(0, 0, radius + ls, 315, 315 + arc);

            perimeter.Sections.Add(arcSection);

            return perimeter;
        }

        Contracts.IPerimeter CreatePerimeter_CornerTopRight(Contracts.IColumnCircleModel model, double ls)
        {
            // Both edge angles are negated around the top-left call and negated back afterwards,
            // so the model's angles are unchanged on return; if the call throws, they stay
            // negated.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // Matrix(-1, 0, 0, 1, 0, 0) maps (x, y) to (−x, y), which carries the top-left result
            // to the top-right corner; lines have their direction, start and end passed through
            // it, and arcs their centre, start and end.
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

        Contracts.IPerimeter CreatePerimeter_CornerBottomLeft(Contracts.IColumnCircleModel model, double ls)
        {
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeter = CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // Matrix(1, 0, 0, -1, 0, 0) maps (x, y) to (x, −y), reflecting onto the bottom-left
            // corner; because it is a reflection, arcs get the same start/end swap as the
            // top-right case.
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

        Contracts.IPerimeter CreatePerimeter_CornerBottomRight(Contracts.IColumnCircleModel model, double ls)
        {

            Contracts.IPerimeter myPerimeter = CreatePerimeter_CornerTopLeft(model, ls);

            // Matrix(-1, 0, 0, -1, 0, 0) maps (x, y) to (−x, −y), a 180-degree rotation that keeps
            // arc winding, so no start/end swap follows; a point at 315 degrees lands at 135
            // degrees.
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

        #endregion
    }
}
