/*
 * Builds dimension lines without reading the model's edges. Create always appends the TopLeft
 * lines, then the LeftBottom lines, both with 0, to a new list.
 */
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_RectangularInternal : ArrangementPlanDimensionLinesStrategy_RectangularBase
    {

        #region 构造函数

        /// <summary>
        /// 用于构建标注矩形柱的标注线
        /// </summary>
        public ArrangementPlanDimensionLinesStrategy_RectangularInternal(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }

        #endregion

        /// <summary>
        /// 创建标注线
        /// </summary>
        public override List<IDimensionLineGeometry> Create()
        {
            List<IDimensionLineGeometry> list = new List<IDimensionLineGeometry>();

            // The order of these two calls sets the order of the lines in the returned list.
            Create_TopLeft(list, 0);
            Create_LeftBottom(list, 0);

            return list;
        }
    }
}
