using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Base of the strategies that place the rail positions and directions for one arrangement
    /// type, column shape and location, with the column centre at the origin.
    /// </summary>
    abstract class PositionDirectionStrategy_Base
    {
        /// <summary>
        /// Width in mm taken by a drawn rail element; the matrix strategies call the same width
        /// bL (20).
        /// </summary>
        protected const double ArrangementElementsThickOfHexLinesInMM = 20;

        protected IArrangementModel m_ArrangementModel;

        /// <summary>
        /// The geometry model of m_ArrangementModel.
        /// </summary>
        protected IGeometryModel m_model;

        protected PositionDirectionStrategy_Base(IArrangementModel model)
        {
            m_ArrangementModel = model;
            m_model = model.GeometryModel;
        }

        /// <summary>
        /// The positions and directions of the rails; null when the model is not one this strategy
        /// handles.
        /// </summary>
        public abstract List<IPositionAndDirection> CreatePositionAndDirection();

        /// <summary>
        /// The position where an opening's tangent line leaves the column, with the tangent's
        /// direction; null when the line does not meet the column outline.
        /// </summary>
        protected abstract PositionAndDirection CreatePositionAndDirectionFromTangente(ILineSection line);

        /// <summary>
        /// One position for each tangent of each opening that meets the column outline.
        /// </summary>
        protected List<IPositionAndDirection> CreatePositionAndDirectionFromOpenings()
        {
            var list = new List<IPositionAndDirection>();
            foreach (var opening in m_model.Openings)
            {
                foreach (var tangent in new[] { opening.Tangent1, opening.Tangent2 })
                {
                    if (tangent == null)
                    {
                        continue;
                    }
                    var positionAndDirection = CreatePositionAndDirectionFromTangente(tangent);
                    if (positionAndDirection != null)
                    {
                        list.Add(positionAndDirection);
                    }
                }
            }
            return list;
        }
    }
}
