/*
 * Chooses dimension lines when exactly one of the model's edges is set. Create checks which of
 * EdgeX and EdgeY is present and reads its direction. It then calls two base-class builders into a
 * new list, the first with 0 and the second with 300.
 */
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_RectangularEdge : ArrangementPlanDimensionLinesStrategy_RectangularBase
    {

        #region 构造函数

        /// <summary>
        /// 用于构建标注矩形柱的标注线
        /// </summary>
        public ArrangementPlanDimensionLinesStrategy_RectangularEdge(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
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

            // With only EdgeX set, Negative gives LeftBottom then BottomLeft, and Positive gives
            // LeftTop then TopLeft.
            if (model.EdgeX != null && model.EdgeY == null)
            {
                if (model.EdgeX.Direction == EMathDirection.Negative)
                {
                    Create_LeftBottom(list, 0);
                    Create_BottomLeft(list, 300);
                    return list;
                }
                else if (model.EdgeX.Direction == EMathDirection.Positive)
                {
                    Create_LeftTop(list, 0);
                    Create_TopLeft(list, 300);
                    return list;
                }
            }

            // With only EdgeY set, Positive gives TopRight then RightBottom, and Negative gives
            // TopLeft then LeftBottom. Any other direction falls through the else-if chain to the
            // empty result.
            if (model.EdgeY != null && model.EdgeX == null)
            {
                if (model.EdgeY.Direction == EMathDirection.Positive)
                {
                    Create_TopRight(list, 0);
                    Create_RightBottom(list, 300);
                    return list;
                }
                else if (model.EdgeY.Direction == EMathDirection.Negative)
                {
                    Create_TopLeft(list, 0);
                    Create_LeftBottom(list, 300);
                    return list;
                }
            }
            // Empty when both edges or neither edge is set, or when the direction is neither Positive nor
            // Negative.
            return list;
        }
    }
}
