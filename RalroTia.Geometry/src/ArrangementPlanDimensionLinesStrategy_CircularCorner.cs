/*
 * Adds dimension lines for a corner, chosen by the directions of EdgeX and EdgeY, on two sides
 * that meet at a corner of the column bounds and with a base distance of 300 in every case.
 */
using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_CircularCorner : ArrangementPlanDimensionLinesStrategy_CircularBase
    {
        public ArrangementPlanDimensionLinesStrategy_CircularCorner(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }

        /// <summary>
        /// Each branch needs both edges to be set and adds the vertical side first, then the
        /// horizontal one. Negative EdgeX with positive EdgeY gives Right (flag true) and Bottom
        /// (flag false). Negative with negative gives Left and Bottom with both flags true.
        /// Positive with positive gives Right and Top with both flags false. Positive EdgeX with
        /// negative EdgeY gives Left (flag false) and Top (flag true).
        /// </summary>
        public override List<IDimensionLineGeometry> Create()
        {
            var dimensionLines = new List<IDimensionLineGeometry>();
            var model = m_Model;

            if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
            {
                Create_Right(dimensionLines, true, 300);
                Create_Bottom(dimensionLines, false, 300);

                return dimensionLines;
            }

            if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
            {
                Create_Left(dimensionLines, true, 300);
                Create_Bottom(dimensionLines, true, 300);

                return dimensionLines;
            }

            if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
            {
                Create_Right(dimensionLines, false, 300);
                Create_Top(dimensionLines, false, 300);

                return dimensionLines;
            }

            if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
            {
                Create_Left(dimensionLines, false, 300);
                Create_Top(dimensionLines, true, 300);

                return dimensionLines;
            }

            // A missing edge, or a pair of directions that matches no branch, gives an empty list.
            return dimensionLines;
        }
    }
}
