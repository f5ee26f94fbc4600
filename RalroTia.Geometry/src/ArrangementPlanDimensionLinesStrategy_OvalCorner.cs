/*
 * Reuses the circular corner behaviour unchanged: the constructor only passes its arguments on,
 * and Create is inherited.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_OvalCorner : ArrangementPlanDimensionLinesStrategy_CircularCorner
    {
        public ArrangementPlanDimensionLinesStrategy_OvalCorner(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }
    }
}
