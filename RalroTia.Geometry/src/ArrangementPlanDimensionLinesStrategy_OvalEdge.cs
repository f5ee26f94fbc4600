/*
 * Adds dimension lines for an oval edge where exactly one of EdgeX and EdgeY is set. In each case
 * the first line matches the circular edge strategy, and a second line at base distance 300
 * follows on another side.
 */
using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal class ArrangementPlanDimensionLinesStrategy_OvalEdge : ArrangementPlanDimensionLinesStrategy_CircularBase
    {
        public ArrangementPlanDimensionLinesStrategy_OvalEdge(IGeometryModel model, IArrangement arrangement) : base(model, arrangement)
        {

        }

        /// <summary>
        /// Next to Left, a negative EdgeX adds Bottom (flag true) and a positive EdgeX adds Top
        /// (flag true). Next to Top, a positive EdgeY adds Right (flag false) and a negative EdgeY
        /// adds Left (flag false). The second line sits at 300, or at 500 when the helper adds its
        /// offset.
        /// </summary>
        public override List<IDimensionLineGeometry> Create()
        {
            var dimensionLines = new List<IDimensionLineGeometry>();
            var model = m_Model;

            if (model.EdgeX != null && model.EdgeY == null && model.EdgeX.Direction == EMathDirection.Negative)
            {
                Create_Left(dimensionLines, true);
                Create_Bottom(dimensionLines, true, 300);

                return dimensionLines;
            }

            if (model.EdgeX != null && model.EdgeY == null && model.EdgeX.Direction == EMathDirection.Positive)
            {
                Create_Left(dimensionLines, false);
                Create_Top(dimensionLines, true, 300);

                return dimensionLines;
            }

            if (model.EdgeY != null && model.EdgeX == null && model.EdgeY.Direction == EMathDirection.Positive)
            {
                Create_Top(dimensionLines, false);
                Create_Right(dimensionLines, false, 300);

                return dimensionLines;
            }

            if (model.EdgeY != null && model.EdgeX == null && model.EdgeY.Direction == EMathDirection.Negative)
            {
                Create_Top(dimensionLines, true);
                Create_Left(dimensionLines, false, 300);

                return dimensionLines;
            }

            // No line is produced when both edges are set or neither is.
            return dimensionLines;
        }
    }
}
