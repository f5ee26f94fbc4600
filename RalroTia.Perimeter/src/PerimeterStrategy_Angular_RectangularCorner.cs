/*
 * Chooses the side where a corner rectangular column's perimeter starts and the side where it
 * ends, based on the signs of its two edge directions. The construction itself is left to
 * CreatePerimeterWithLocation from the base class. A model of another type or location gives null.
 */
using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// 矩形角柱转换为周长
    /// </summary>
    internal class PerimeterStrategy_Angular_RectangularCorner : PerimeterStrategy_Angular_Rectangular_Base
    {
        public PerimeterStrategy_Angular_RectangularCorner() : base()
        {
        }

        /// <summary>
        /// The null checks on EdgeX and EdgeY come before each Direction read, so a missing edge
        /// never reaches a Direction access.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            // A model that is not an IColumnRectangleModel makes the cast null, and the method
            // returns null instead of throwing.
            IColumnRectangleModel inModel = model as IColumnRectangleModel;
            if (inModel == null)
                return null;

            if (inModel.EdgeType != EColumnLocation.Corner)
                return null;

            //从上至下（从左到右）
            if (inModel.EdgeX != null &&
                inModel.EdgeY != null &&
                inModel.EdgeX.Direction == EMathDirection.Positive &&
                inModel.EdgeY.Direction == EMathDirection.Negative)
            {

                // Example: EdgeX Positive with EdgeY Negative starts at BottomLeft and ends at
                // RightTop. The other branches pair a start with an end in the same way.
                return CreatePerimeterWithLocation(inModel, ls, positionAndDirection,
                    EPerimeterLocation.BottomLeft, EPerimeterLocation.RightTop);
            }

            //从上至下（从右到左）
            if (inModel.EdgeX != null &&
                inModel.EdgeY != null &&
                inModel.EdgeX.Direction == EMathDirection.Positive &&
                inModel.EdgeY.Direction == EMathDirection.Positive)
            {

                return CreatePerimeterWithLocation(inModel, ls, positionAndDirection,
                    EPerimeterLocation.LeftTop, EPerimeterLocation.BottomRight);
            }

            //从下至上（从右到左）
            if (inModel.EdgeY != null &&
                inModel.EdgeX != null &&
                inModel.EdgeX.Direction == EMathDirection.Negative &&
                inModel.EdgeY.Direction == EMathDirection.Negative)
            {

                return CreatePerimeterWithLocation(inModel, ls, positionAndDirection,
                    EPerimeterLocation.RightBottom, EPerimeterLocation.TopLeft);
            }

            //从下至上（从左到右）
            if (inModel.EdgeY != null &&
                inModel.EdgeX != null &&
                inModel.EdgeX.Direction == EMathDirection.Negative &&
                inModel.EdgeY.Direction == EMathDirection.Positive)
            {

                // EdgeX Negative with EdgeY Positive is the last pair checked and maps TopRight to
                // LeftBottom.
                return CreatePerimeterWithLocation(inModel, ls, positionAndDirection,
                    EPerimeterLocation.TopRight, EPerimeterLocation.LeftBottom);
            }

            // This is reached when either edge is null, or a direction pair is not one of the four
            // Positive/Negative combinations.
            return null;
        }

    }

}
