/*
 * Inherits Create unchanged from the rectangular edge strategy, so it yields the same one-edge
 * dimension lines. The constructor only passes the model and arrangement to the base.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_Wallend : ArrangementPlanDimensionLinesStrategy_RectangularEdge
    {

        #region 构造函数

        /// <summary>
        /// 用于构建标注墙体的标注线
        /// </summary>
        public ArrangementPlanDimensionLinesStrategy_Wallend(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }

        #endregion
    }
}
