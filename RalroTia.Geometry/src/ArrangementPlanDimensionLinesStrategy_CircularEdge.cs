/*
 * Adds one dimension line for a straight edge where exactly one of EdgeX and EdgeY is set, with no
 * extra base distance.
 */
using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_CircularEdge : ArrangementPlanDimensionLinesStrategy_CircularBase
    {
        public ArrangementPlanDimensionLinesStrategy_CircularEdge(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }

        /// <summary>
        /// EdgeX alone measures the Left side, with the bottom-to-top flag set only when its
        /// direction is negative. EdgeY alone measures the Top side, with the left-to-right flag
        /// set only when its direction is negative.
        /// </summary>
        public override List<IDimensionLineGeometry> Create()
        {
            var dimensionLines = new List<IDimensionLineGeometry>();
            var model = m_Model;

            if (model.EdgeX != null && model.EdgeY == null && model.EdgeX.Direction == EMathDirection.Negative)
            {
                Create_Left(dimensionLines, true);

                return dimensionLines;
            }

            if (model.EdgeX != null && model.EdgeY == null && model.EdgeX.Direction == EMathDirection.Positive)
            {
                Create_Left(dimensionLines, false);

                return dimensionLines;
            }

            if (model.EdgeY != null && model.EdgeX == null && model.EdgeY.Direction == EMathDirection.Positive)
            {
                Create_Top(dimensionLines, false);

                return dimensionLines;
            }

            if (model.EdgeY != null && model.EdgeX == null && model.EdgeY.Direction == EMathDirection.Negative)
            {
                Create_Top(dimensionLines, true);

                return dimensionLines;
            }

            // When both edges are set, or neither is, the list comes back empty.
            return dimensionLines;
        }
    }
}
