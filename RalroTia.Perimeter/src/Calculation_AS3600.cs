/*
 * Builds column perimeters for AS3600 by choosing a strategy object from the column shape and its
 * location relative to slab edges, letting that strategy build the perimeter and then adjusting it
 * for openings. CreatePerimeter picks from EdgeType, while CreatePerimeter_Angular picks from
 * EdgeTypeForArrangement and works from rail positions and directions.
 * Create_MinPerimeterFromArrangement_Angular hands an arrangement to one of three private helpers,
 * which build several candidates and return the shortest. To get each candidate, a helper
 * temporarily rewrites the shared model's edge settings, calls CreatePerimeter_Angular and
 * restores the settings before returning.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Perimeter
{
    internal class Calculation_AS3600 : Calculation
    {
        public Calculation_AS3600()
        {

        }
        /// <summary>
        /// Picks the strategy from ColumnType and EdgeType. A combination with no case, such as a
        /// circular column at WallEnd, leaves the strategy null, so the perimeter is null and that
        /// null is what reaches AccountOpenings and the caller. Openings are applied only when
        /// takeOpeningsIntoAccount is true.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls, bool takeOpeningsIntoAccount = true)
        {
            PerimeterStrategy_Base strategy_Base = null;
            IPerimeter perimeter;
            switch (model.ColumnType)// 柱截面形状
            {
                case EColumnShape.Rectangular:// 矩形，宽扁柱，墙
                    switch (model.EdgeType)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                            strategy_Base = new PerimeterStrategy_RectangularInternal_AS3600();
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                            // 边缘
                            strategy_Base = new PerimeterStrategy_RectangularEdge_AS3600();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Base = new PerimeterStrategy_RectangularCorner_AS3600();
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.WallCorner:  // 墙角部
                            strategy_Base = new PerimeterStrategy_InternalCorner_AS3600();
                            break;
                        case EColumnLocation.WallEnd:
                            strategy_Base = new PerimeterStrategy_Wallend_AS3600();
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            strategy_Base = new PerimeterStrategy_RectangularReentrantCorner_AS3600();
                            break;
                    }
                    break;
                case EColumnShape.Circular:// 圆柱
                    switch (model.EdgeType)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                            strategy_Base = new PerimeterStrategy_CircularInternal();
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                            strategy_Base = new PerimeterStrategy_CircularEdge_AS3600();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Base = new PerimeterStrategy_CircularCorner_AS3600();
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            strategy_Base = new PerimeterStrategy_CircularReentrantCorner_AS3600();
                            break;
                    }
                    break;
                case EColumnShape.Oval:
                    switch (model.EdgeType)// 边界位置
                    {
                        case EColumnLocation.Internal:// 内部 
                            strategy_Base = new PerimeterStrategy_OvalInternal();
                            break;
                        case EColumnLocation.Edge:// 边缘位置
                            strategy_Base = new PerimeterStrategy_OvalEdge();
                            break;
                        case EColumnLocation.Corner:// 角部
                            strategy_Base = new PerimeterStrategy_OvalCorner();
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            strategy_Base = new PerimeterStrategy_OvalReentrantCorner();
                            break;
                    }
                    break;
            }

            perimeter = strategy_Base?.CreatePerimeter(model, ls);
            if (takeOpeningsIntoAccount)
            {
                AccountOpenings(model, ls, ref perimeter);
            }
            return perimeter;
        }


        public IPerimeter Create_MinPerimeterFromArrangement_Angular(IGeometryModel model, double ls, IArrangement arrangement, int anchorRow, bool takeOpeningsIntoAccount = true)
        {
            if (arrangement == null || arrangement.Rails.Count() == 0)
            {
                return null;
            }
            // Only rails that also implement IPositionAndDirection take part; OfType drops any
            // others.
            List<IPositionAndDirection> List_Pt_isArrangementLabel = arrangement.Rails.OfType<IPositionAndDirection>().ToList();

            // Because of this early return, the Edge and Corner branches below run only when at
            // least one rail has IsBetweenEdgeAndColumn set, which keeps the Max calls in their
            // helpers on a non-empty sequence. ReentrantCorner always goes on to its helper, even
            // with no such rail.
            if (arrangement.Rails.Any(n => n.IsBetweenEdgeAndColumn) == false &&// 如果阵列没有位于边与柱之间的剪力筋
                (model.EdgeTypeForArrangement != EColumnLocation.ReentrantCorner))// 如果是外部柱墙转角或者开口转角，则需要比较当前周长长度和拆过转角处作为边界时的长度 。
            {
                // 只需要计算内部周长
                return CreatePerimeter_Angular(model, ls, List_Pt_isArrangementLabel);

            }

            switch (model.EdgeTypeForArrangement)
            {
                case EColumnLocation.Internal:// 内部
                    return CreatePerimeter_Angular(model, ls, List_Pt_isArrangementLabel);
                case EColumnLocation.Edge:
                    return Create_MinPerimeterFromArrangement_Edge(model, ls, arrangement, anchorRow);
                case EColumnLocation.Corner:
                    return Create_MinPerimeterFromArrangement_Corner(model, ls, arrangement, anchorRow);
                case EColumnLocation.ReentrantCorner:// 外部柱墙转角、内部开口转角
                    return Create_MinPerimeterFromArrangement_ReentrantCorner(model, ls, arrangement, anchorRow);

            }
            // Reached for WallCorner, WallEnd and any other location without a case, once some
            // rail lies between edge and column.
            return null;

        }

        /// <summary>
        /// Compares two candidates and returns the shorter. The first treats the column as an edge
        /// column and uses only the rails that are not between edge and column. The second treats
        /// it as internal and uses all rails. Returns null unless EdgeTypeForArrangement is Edge.
        /// </summary>
        private IPerimeter Create_MinPerimeterFromArrangement_Edge(IGeometryModel model, double ls, IArrangement arrangement, int anchorRow)
        {
            if (model.EdgeTypeForArrangement != EColumnLocation.Edge)
            {
                return null;
            }
            List<IPositionAndDirection> List_Pt_isArrangementLabel = arrangement.Rails.OfType<IPositionAndDirection>().ToList();
            List<IPositionAndDirection> List_Pt_Corner = List_Pt_isArrangementLabel.Where(n => n.IsBetweenEdgeAndColumn == false).ToList();



            // 计算此时作为边缘柱的周长
            var currentAnchorRow = arrangement.Rails.Where(n => n.IsBetweenEdgeAndColumn).Max(n=>n.AnchorPositions.Count);
            // When the between-edge rail with the most anchor positions still has fewer than
            // anchorRow, the internal comparison is skipped. Example: between rails with 2 and 3
            // anchors and anchorRow 4 give 3 < 4, so only the edge perimeter from the remaining
            // rails is returned.
            if (currentAnchorRow < anchorRow)
            {
                return CreatePerimeter_Angular(model, ls, List_Pt_Corner);
            }

            ///由于在更新的时候，本身的 Edge 就会被赋值为 Internal ，  计算对应的周长
            var u1_Edge = CreatePerimeter_Angular(model, ls, List_Pt_Corner);


            //将边缘赋值为内部，计算此时的周长
            model.EdgeTypeForArrangement = EColumnLocation.Internal;
            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
            // EdgeTypeForArrangement and InnerPerimeterAdditionalProperties.EdgeType were both set
            // to Internal just above because CreatePerimeter_Angular picks its strategy from them.
            // They are set back to Edge right after, and model.EdgeType itself is not touched in
            // this method.
            var u1_Internal = CreatePerimeter_Angular(model, ls, List_Pt_isArrangementLabel);

            //转换设置后，应该赋值回来
            model.EdgeTypeForArrangement = EColumnLocation.Edge;
            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Edge;

            // Strict comparison, so a tie keeps the edge perimeter.
            if (u1_Internal.length < u1_Edge.length)
            {
                return u1_Internal;
            }
            return u1_Edge;


        }


        /// <summary>
        /// Returns the shortest of four candidates for a corner column. These are the corner
        /// perimeter from the rails not between edge and column, an edge perimeter against EdgeX
        /// only, one against EdgeY only, and an internal perimeter from all rails. Returns null
        /// unless EdgeTypeForArrangement is Corner, and the same anchorRow shortcut as for edges
        /// returns just the first candidate.
        /// </summary>
        private IPerimeter Create_MinPerimeterFromArrangement_Corner(IGeometryModel model, double ls, IArrangement arrangement, int anchorRow)
        {
            if (model.EdgeTypeForArrangement != EColumnLocation.Corner)
            {
                return null;
            }
            List<IPositionAndDirection> List_Pt_isArrangementLabel = arrangement.Rails.OfType<IPositionAndDirection>().ToList();
            List<IPositionAndDirection> List_Pt_Corner = List_Pt_isArrangementLabel.Where(n => n.IsBetweenEdgeAndColumn == false).ToList();



            // 计算此时作为边缘柱的周长
            var currentAnchorRow = arrangement.Rails.Where(n => n.IsBetweenEdgeAndColumn).Max(n => n.AnchorPositions.Count);
            if (currentAnchorRow < anchorRow)
            {
                return CreatePerimeter_Angular(model, ls, List_Pt_Corner);
            }

            ///由于在更新的时候，本身的 Edge 就会被赋值为 Internal ，  计算对应的周长
            var u1_CorneAsEdge = CreatePerimeter_Angular(model, ls, List_Pt_Corner);
            // 筋的端部位于边缘
            IEdgeModel edgeX_store = model.EdgeX;
            // Both edges are kept because the passes below clear them in turn and must put them
            // back before returning.
            IEdgeModel edgeY_store = model.EdgeY;

            model.EdgeType = EColumnLocation.Edge;
            model.EdgeTypeForArrangement = EColumnLocation.Edge;
            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Edge;
            // For the EdgeX-only pass, keep the rails not between edge and column plus those whose
            // direction is within 1 degree of 0, 180 or 360. The 360 test catches directions just
            // under a full turn: 359.5 gives |359.5 - 360| = 0.5 < 1. A between rail at 45 degrees
            // falls in neither this set nor the EdgeY set.
            var positionAndDirections_edgeX = List_Pt_isArrangementLabel.Where(n => n.IsBetweenEdgeAndColumn == false ||
            ((SellaVia.Math.Vector2D)n.Direction).AngleMod360 < 1 ||
            Math.Abs(((SellaVia.Math.Vector2D)n.Direction).AngleMod360 - 360) < 1 ||
            Math.Abs(((SellaVia.Math.Vector2D)n.Direction).AngleMod360 - 180) < 1).ToList();
            // EdgeY is cleared on both the model and its inner-perimeter properties, so the edge
            // strategy sees only EdgeX.
            model.EdgeY = null;
            model.InnerPerimeterAdditionalProperties.EdgeY = null;
            var u1_edgeX = CreatePerimeter_Angular(model, ls, positionAndDirections_edgeX);

            // EdgeY is restored before the EdgeY-only pass. That pass keeps the rails near 90 or
            // 270 degrees and clears EdgeX instead.
            model.EdgeY = edgeY_store;
            model.InnerPerimeterAdditionalProperties.EdgeY = edgeY_store;
            var positionAndDirections_edgeY = List_Pt_isArrangementLabel.Where(n => n.IsBetweenEdgeAndColumn == false || Math.Abs(((SellaVia.Math.Vector2D)n.Direction).AngleMod360 - 90) < 1
              || Math.Abs(((SellaVia.Math.Vector2D)n.Direction).AngleMod360 - 270) < 1
            ).ToList();
            model.EdgeX = null;
            model.InnerPerimeterAdditionalProperties.EdgeX = null;
            var u1_edgeY = CreatePerimeter_Angular(model, ls, positionAndDirections_edgeY);

            model.EdgeX = edgeX_store;
            model.InnerPerimeterAdditionalProperties.EdgeX = edgeX_store;

            // 内部柱
            model.EdgeType = EColumnLocation.Internal;
            model.EdgeTypeForArrangement = EColumnLocation.Internal;
            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
            // Only the model's own EdgeX and EdgeY are cleared for the internal pass;
            // InnerPerimeterAdditionalProperties still holds both stored edges at this point.
            model.EdgeX = null;
            model.EdgeY = null;
            var u1_internal = CreatePerimeter_Angular(model, ls, List_Pt_isArrangementLabel);

            // 转角
            model.EdgeType = EColumnLocation.Corner;
            // Every setting goes back to the corner state the method started with, so the caller's
            // model ends as it began after the four passes.
            model.EdgeTypeForArrangement = EColumnLocation.Corner;
            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Corner;
            model.EdgeX = edgeX_store;
            model.EdgeY = edgeY_store;
            model.InnerPerimeterAdditionalProperties.EdgeX = edgeX_store;
            model.InnerPerimeterAdditionalProperties.EdgeY = edgeY_store;


            // Candidates are checked in the order internal, EdgeY, EdgeX, corner-as-edge, using
            // strict less-than, so a tie keeps the earlier one. Example: internal 1200, EdgeY
            // 1100, EdgeX 1100 and corner 1150 give the EdgeY perimeter.
            IPerimeter minPerimeter = u1_internal;

            if (u1_edgeY.length < minPerimeter.length)
            {
                minPerimeter = u1_edgeY;
            }

            if (u1_edgeX.length < minPerimeter.length)
            {
                minPerimeter = u1_edgeX;
            }
            if (u1_CorneAsEdge.length < minPerimeter.length)
            {
                minPerimeter = u1_CorneAsEdge;
            }



            return minPerimeter;


        }


        /// <summary>
        /// Chooses between the reentrant-corner perimeter built from the rails not between edge and
        /// column and the internal perimeter built from all rails. The internal one is returned
        /// when it is shorter or when the reentrant one is null. Returns null unless
        /// EdgeTypeForArrangement is ReentrantCorner.
        /// </summary>
        private IPerimeter Create_MinPerimeterFromArrangement_ReentrantCorner(IGeometryModel model, double ls, IArrangement arrangement, int anchorRow)
        {
            if (model.EdgeTypeForArrangement != EColumnLocation.ReentrantCorner)
            {
                return null;
            }
            List<IPositionAndDirection> List_Pt_isArrangementLabel = arrangement.Rails.OfType<IPositionAndDirection>().ToList();
            List<IPositionAndDirection> List_Pt_Corner = List_Pt_isArrangementLabel.Where(n => n.IsBetweenEdgeAndColumn == false).ToList();
            // 计算此时作为边缘柱-边缘的周长
            if (arrangement.Rails.Any(n => n.IsBetweenEdgeAndColumn))
            {
                // The Any guard is needed here because the caller passes ReentrantCorner on even
                // when no rail lies between edge and column, and Max would throw on an empty
                // sequence.
                var currentAnchorRow = arrangement.Rails.Where(n => n.IsBetweenEdgeAndColumn).Max(n => n.AnchorPositions.Count);
                if (currentAnchorRow < anchorRow)
                {

                    return CreatePerimeter_Angular(model, ls, List_Pt_Corner);
                }


            }

            ///由于在更新的时候，本身的 Edge 就会被赋值为 Internal (更新的时候)！ ，  计算对应的周长
            var u1_ReentrantAsEdge = CreatePerimeter_Angular(model, ls, List_Pt_Corner);

            //将边缘赋值为内部，计算此时的周长
            model.EdgeTypeForArrangement = EColumnLocation.Internal;
            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.Internal;
            var u1_Internal = CreatePerimeter_Angular(model, ls, List_Pt_isArrangementLabel);

            //转换设置后，应该赋值回来
            model.EdgeTypeForArrangement = EColumnLocation.ReentrantCorner;
            model.InnerPerimeterAdditionalProperties.EdgeType = EColumnLocation.ReentrantCorner;

            // A null reentrant result occurs, for example, for an oval column, whose
            // ReentrantCorner case in CreatePerimeter_Angular picks no strategy; the internal
            // perimeter is then returned.
            if (u1_ReentrantAsEdge == null || u1_Internal.length < u1_ReentrantAsEdge.length)
            {
                return u1_Internal;
            }
            return u1_ReentrantAsEdge;






        }



        /// <summary>
        /// Uses the same shape-and-location dispatch as CreatePerimeter but keys it on
        /// EdgeTypeForArrangement and feeds it rail positions and directions; the min helpers rely
        /// on this key when they switch it temporarily. A circular column at ReentrantCorner uses
        /// the rectangular AS3600 reentrant strategy. An oval column at ReentrantCorner gets no
        /// strategy, so its result is null.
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
                        case EColumnLocation.WallCorner:// 墙角部
                            strategy_Angular_Base = new PerimeterStrategy_Angular_Wallcorner();
                            break;
                        case EColumnLocation.WallEnd:
                            strategy_Angular_Base = new PerimeterStrategy_Angular_Wallend();
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            strategy_Angular_Base = new PerimeterStrategy_Angular_RectangularReentrantCorner_AS3600();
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
                            strategy_Angular_Base = new PerimeterStrategy_Angular_RectangularReentrantCorner_AS3600();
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
                            // ? 外部柱墙转角、内部转角 AS 可以作为角部处理，但和 行为有所不同
                            break;
                        case EColumnLocation.ReentrantCorner:// 外部墙转角位置、开口转角位置
                            break;
                    }
                    break;
            }
            // LengthOutTangents works on the strategy result before AccountOpenings, which
            // receives the perimeter by ref and may replace it. Openings are always applied here,
            // with no flag to turn them off.
            perimeter = strategy_Angular_Base?.CreatePerimeter(model, ls, positionAndDirection);
            LengthOutTangents(model, ls, perimeter);
            AccountOpenings(model, ls, ref perimeter);



            return perimeter;
        }

    }
}
