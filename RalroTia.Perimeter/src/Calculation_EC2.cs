/*
 * Builds EC2UK perimeters with the same shape-and-location strategy dispatch as the other code
 * classes, plus a step that bends the corners of angular perimeters. CreatePerimeter_u1Star picks
 * its strategy from InnerPerimeterAdditionalProperties.EdgeType and returns null for locations
 * that have no strategy, such as Internal. CreatePerimeter_Angular picks from
 * EdgeTypeForArrangement, then runs LengthOutTangents, the curving step and AccountOpenings in
 * that order. The curving step depends on the BecomeCurved flag, which PerimeterFactory exposes
 * for its single shared instance.
 */
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Perimeter
{
    internal class Calculation_EC2 : Calculation
    {
        /// <summary>
        /// 弯折角部
        /// </summary>
        PerimeterBecomeCurvedStrategy BecomeCurvedStrategy = new PerimeterBecomeCurvedStrategy();
        /// <summary>
        /// Defaults to true. PerimeterFactory.BecomeCurved_out reads and writes this flag on the
        /// one static instance, so a change there affects every later angular EC2 perimeter.
        /// </summary>
        internal bool BecomeCurved { get; set; } = true;
        public Calculation_EC2()
        {
        }

        /// <summary>
        /// The strategy comes from InnerPerimeterAdditionalProperties.EdgeType, not model.EdgeType.
        /// Some combinations have no strategy and take the early null return: Internal for every
        /// shape, rectangular ReentrantCorner, circular WallCorner and WallEnd, and oval
        /// WallCorner, WallEnd and ReentrantCorner.
        /// </summary>
        public override IPerimeter CreatePerimeter_u1Star(IGeometryModel model, double ls, bool takeOpeningsIntoAccount = true)
        {
            PerimeterStrategy_Base strategy_Base = null;
            IPerimeter perimeter;
            switch (model.ColumnType)// 柱截面形状
            {
                case EColumnShape.Rectangular:// 矩形，宽扁柱，墙
                    switch (model.InnerPerimeterAdditionalProperties.EdgeType)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                                                  // 边缘
                            strategy_Base = new PerimeterStrategy_RectangularEdge_u1Star();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Base = new PerimeterStrategy_RectangularCorner_u1Star();
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.WallCorner:  // 墙角部
                            strategy_Base = new PerimeterStrategy_InternalCorner_u1Star();
                            break;
                        case EColumnLocation.WallEnd:
                            strategy_Base = new PerimeterStrategy_Wallend_u1Star();
                            break;
                    }
                    break;
                case EColumnShape.Circular:// 圆柱
                    switch (model.InnerPerimeterAdditionalProperties.EdgeType)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                            strategy_Base = new PerimeterStrategy_CircularEdge_u1Star();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Base = new PerimeterStrategy_CircularCorner_u1Star();
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            break;
                    }
                    break;
                case EColumnShape.Oval:
                    switch (model.InnerPerimeterAdditionalProperties.EdgeType)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                        case EColumnLocation.WallCorner:
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                            strategy_Base = new PerimeterStrategy_OvalEdge_u1Star();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Base = new PerimeterStrategy_OvalCorner_u1Star();
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            break;
                    }
                    break;
            }
            // Returning here means AccountOpenings is not called when no strategy exists, even if
            // takeOpeningsIntoAccount is true.
            if (strategy_Base == null)
            {
                return null;
            }


            perimeter = strategy_Base?.CreatePerimeter(model, ls);
            if (takeOpeningsIntoAccount)
            {
                AccountOpenings(model, ls, ref perimeter);
            }
            return perimeter;
        }

        /// <summary>
        /// Differs from the AS3600 version in its reentrant strategies. Rectangular columns use
        /// PerimeterStrategy_Angular_RectangularReentrantCorner and circular columns use the
        /// circular reentrant strategy. An oval column at ReentrantCorner still gets no strategy
        /// and a null perimeter.
        /// </summary>
        public override IPerimeter CreatePerimeter_Angular(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection)
        {
            PerimeterStrategy_Angular_Base strategy_Angular_Base = null;
            IPerimeter perimeter;
            switch (model.ColumnType)// 柱截面形状
            {
                case EColumnShape.Rectangular:// 矩形，宽扁柱，墙
                    switch (model.EdgeTypeForArrangement)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                            strategy_Angular_Base = new PerimeterStrategy_Angular_RectangularInternal();
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                                                  // 边缘
                            strategy_Angular_Base = new PerimeterStrategy_Angular_RectangularEdge();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Angular_Base = new PerimeterStrategy_Angular_RectangularCorner();
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.WallCorner:
                            strategy_Angular_Base = new PerimeterStrategy_Angular_Wallcorner();
                            break;
                        case EColumnLocation.WallEnd:
                            strategy_Angular_Base = new PerimeterStrategy_Angular_Wallend();
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            strategy_Angular_Base = new PerimeterStrategy_Angular_RectangularReentrantCorner();
                            break;
                    }
                    break;
                case EColumnShape.Circular:// 圆柱
                    switch (model.EdgeTypeForArrangement)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                            strategy_Angular_Base = new PerimeterStrategy_Angular_CircularInternal();
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                            strategy_Angular_Base = new PerimeterStrategy_Angular_CircularEdge();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Angular_Base = new PerimeterStrategy_Angular_CircularCorner();
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            strategy_Angular_Base = new PerimeterStrategy_Angular_CircularReentrantCorner();
                            break;
                    }
                    break;
                case EColumnShape.Oval:
                    switch (model.EdgeTypeForArrangement)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                            strategy_Angular_Base = new PerimeterStrategy_Angular_OvalInternal();
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                            strategy_Angular_Base = new PerimeterStrategy_Angular_OvalEdge();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Angular_Base = new PerimeterStrategy_Angular_OvalCorner();
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            break;

                    }
                    break;
            }
            // The steps run in a fixed order: tangents are added to the strategy result, corners
            // are then curved, and openings are applied last through the ref parameter, which may
            // replace the perimeter.
            perimeter = strategy_Angular_Base?.CreatePerimeter(model, ls, positionAndDirection);
            LengthOutTangents(model, ls, perimeter);
            PerimeterBecomeCurved(model, perimeter);
            AccountOpenings(model, ls, ref perimeter);

            return perimeter;

        }


        /// <summary>
        /// Passes 1.5 times model.dm to the curving strategy, so dm = 200 gives 300. With
        /// BecomeCurved false, the perimeter stays as the earlier steps produced it.
        /// </summary>
        void PerimeterBecomeCurved(IGeometryModel model, IPerimeter perimeter)
        {
            if (this.BecomeCurved == true)
            {
                this.BecomeCurvedStrategy.DoCurve(perimeter, 1.5 * model.dm);
            }

        }
    }
}
