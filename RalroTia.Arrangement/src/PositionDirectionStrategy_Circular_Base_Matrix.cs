/*
 * Adds matrix-based arrangement data to the circular strategy base: the constructor takes the
 * model's 3×3 OrthoMatrix, and a shared helper appends opening points to a rail list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    internal abstract class PositionDirectionStrategy_Circular_Base_Matrix : PositionDirectionStrategy_Circular_Base
    {
        protected int[,] arrangementMatrix;

        protected IEC2MatrixArrangementModel matrixArrangementModel;

        protected double minAxialdistanceOfRailFromEdge = 50;

        protected double bL = ArrangementElementsThickOfHexLinesInMM;

        public PositionDirectionStrategy_Circular_Base_Matrix(IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        {
            this.matrixArrangementModel = m_ArrangementModel as IEC2MatrixArrangementModel;
            // The nine entries are copied into a new int array, so later writes to OrthoMatrix do
            // not reach arrangementMatrix.
            this.arrangementMatrix = new int[,] { { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] },
            { matrixArrangementModel.OrthoMatrix[1,0], matrixArrangementModel.OrthoMatrix[1,1], matrixArrangementModel.OrthoMatrix[1,2]}, { matrixArrangementModel.OrthoMatrix[2,0], matrixArrangementModel.OrthoMatrix[2,1], matrixArrangementModel.OrthoMatrix[2,2] } };
        }

        /// <summary>
        /// Appends the points built from the model's openings only when there is at least one
        /// opening and the built list is not empty. It is virtual so a derived strategy can replace
        /// it.
        /// </summary>
        protected virtual void CreateGrapPointForOpenings(List<IPositionAndDirection> list)
        {
            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> first = CreatePositionAndDirectionFromOpenings();
                if (first.Count() > 0)
                {
                    list.AddRange(first);
                }
            }
        }
    }
}
