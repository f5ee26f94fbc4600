/*
 * Chooses dimension lines from the directions of the model's two edges. For each of the four
 * Negative/Positive combinations, it first adds the same two builders with 300 that the corner
 * strategy uses for that case. It then adds two more builders with 0 and returns at once. Any
 * other case yields an empty list.
 */
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_RectangularReentrantCorner : ArrangementPlanDimensionLinesStrategy_RectangularBase
    {

        #region 构造函数

        /// <summary>
        /// 用于构建标注矩形柱的标注线
        /// </summary>
        public ArrangementPlanDimensionLinesStrategy_RectangularReentrantCorner(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }

        #endregion

        /// <summary>
        /// 创建标注线
        /// </summary>
        public override List<IDimensionLineGeometry> Create()
        {
            List<IDimensionLineGeometry> list = new List<IDimensionLineGeometry>();

            IGeometryModel model = m_Model;

            // Both edges are required. If either is null, the method returns the empty list.
            if (model.EdgeX != null && model.EdgeY != null)
            {
                // For EdgeX Negative and EdgeY Positive, it adds RightBottom and BottomRight with
                // 300, then TopRight and LeftBottom with 0.
                if (model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
                {
                    Create_RightBottom(list, 300);
                    Create_BottomRight(list, 300);
                    Create_TopRight(list, 0);
                    Create_LeftBottom(list, 0);
                    return list;
                }

                if (model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
                {
                    Create_LeftBottom(list, 300);
                    Create_BottomLeft(list, 300);
                    Create_TopLeft(list, 0);
                    Create_RightBottom(list, 0);
                    return list;
                }

                if (model.EdgeY != null && model.EdgeX != null)
                {
                    // For Positive and Positive, it adds TopRight and RightTop with 300, then
                    // BottomRight and LeftTop with 0. The list order follows the call order.
                    if (model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
                    {
                        Create_TopRight(list, 300);
                        Create_RightTop(list, 300);
                        Create_BottomRight(list, 0);
                        Create_LeftTop(list, 0);
                        return list;
                    }

                    if (model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
                    {
                        Create_TopLeft(list, 300);
                        Create_LeftTop(list, 300);
                        Create_BottomLeft(list, 0);
                        Create_RightTop(list, 0);
                        return list;
                    }
                }
            }

            return list;
        }
    }
}
