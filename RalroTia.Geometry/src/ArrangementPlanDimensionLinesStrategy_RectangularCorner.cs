/*
 * Chooses which pair of base-class builders adds dimension lines, based on the directions of the
 * model's two edges. Create reads EdgeX and EdgeY from m_Model and matches one of four
 * Negative/Positive combinations. It then calls two builders, each with 300, into one new list and
 * returns that list. Any other case returns the list empty.
 */
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_RectangularCorner : ArrangementPlanDimensionLinesStrategy_RectangularBase
    {

        #region 构造函数

        /// <summary>
        /// 用于构建标注矩形柱的标注线
        /// </summary>
        public ArrangementPlanDimensionLinesStrategy_RectangularCorner(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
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

            // Both edges must be set. With one edge or none, no builder runs and the result is
            // empty.
            if (model.EdgeX !=null && model.EdgeY != null)
            {
                // Each branch returns at once, so at most one pair of builders adds to the list.
                // For example, EdgeX Negative with EdgeY Positive yields the RightBottom lines,
                // then the BottomRight lines.
                if (model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
                {
                    Create_RightBottom(list, 300);
                    Create_BottomRight(list, 300);
                    return list;
                }

                if (model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
                {
                    Create_LeftBottom(list, 300);
                    Create_BottomLeft(list, 300);
                    return list;
                }

                if (model.EdgeY != null && model.EdgeX != null)
                {
                    if (model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
                    {
                        Create_TopRight(list, 300);
                        Create_RightTop(list, 300);
                        return list;
                    }

                    if (model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
                    {
                        Create_TopLeft(list, 300);
                        Create_LeftTop(list, 300);
                        return list;
                    }
                }
            }

            // Reached when an edge is null or a direction is neither Positive nor Negative.
            return list;
        }
    }
}
