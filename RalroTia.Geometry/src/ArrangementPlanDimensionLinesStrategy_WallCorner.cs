/*
 * Inherits Create unchanged from the rectangular corner strategy. The constructor only passes the
 * model and arrangement to the base.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_WallCorner : ArrangementPlanDimensionLinesStrategy_RectangularCorner
    {

        #region 构造函数

        /// <summary>
        /// 用于构建标注墙体的标注线
        /// </summary>
        public ArrangementPlanDimensionLinesStrategy_WallCorner(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }

        #endregion
    }
}
