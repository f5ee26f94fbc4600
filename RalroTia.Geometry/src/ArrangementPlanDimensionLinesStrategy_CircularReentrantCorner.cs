/*
 * Adds dimension lines for a reentrant corner using the same EdgeX and EdgeY cases and the same
 * direction flags as the circular corner strategy, but on the opposite pair of sides and with a
 * base distance of zero.
 */
using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_CircularReentrantCorner : ArrangementPlanDimensionLinesStrategy_CircularBase
    {
        public ArrangementPlanDimensionLinesStrategy_CircularReentrantCorner(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }

        /// <summary>
        /// Negative EdgeX with positive EdgeY measures Left and Top. Negative with negative gives
        /// Right and Top, positive with positive gives Left and Bottom, and positive EdgeX with
        /// negative EdgeY gives Right and Bottom. Each Distance is 0 unless the helper adds its
        /// 200.
        /// </summary>
        public override List<IDimensionLineGeometry> Create()
        {
            var dimensionLines = new List<IDimensionLineGeometry>();
            var model = m_Model;

            if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
            {
                Create_Left(dimensionLines, true);
                Create_Top(dimensionLines, false);

                return dimensionLines;
            }

            if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
            {
                Create_Right(dimensionLines, true);
                Create_Top(dimensionLines, true);

                return dimensionLines;
            }

            if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
            {
                Create_Left(dimensionLines, false);
                Create_Bottom(dimensionLines, false);

                return dimensionLines;
            }

            if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
            {
                Create_Right(dimensionLines, false);
                Create_Bottom(dimensionLines, true);

                return dimensionLines;
            }

            // Unless both edges are set and match a branch, the list comes back empty.
            return dimensionLines;
        }
    }
}
