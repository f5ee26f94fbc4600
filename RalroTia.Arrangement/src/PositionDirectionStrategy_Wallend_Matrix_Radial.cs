using System.Collections.Generic;

using SellaVia.Math;

using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Matrix layout for a wall end. The wall stands on the side given by the edge model (edge
    /// distance 0), so the layout is the one of an edge column whose sizes are the wall thickness
    /// across the wall and the length of influence along it; the matrix comes from the same
    /// provider as for edge columns.
    /// </summary>
    internal class PositionDirectionStrategy_Wallend_Matrix_Radial : PositionDirectionStrategy_RectangularEdge_Matrix_Radial
    {
        public PositionDirectionStrategy_Wallend_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        {
        }

        /// <summary>
        /// For a wall along Y (edge EdgeX) the thickness is the X size; for a wall along X (edge
        /// EdgeY) the sizes swap. Only the thickness has a reduced value.
        /// </summary>
        protected override bool SetEdgeAndExtents()
        {
            var model = m_model as IColumnWallendModel;
            if (model == null || model.EdgeType != EColumnLocation.WallEnd)
                return false;
            if (!SetEdge(model.EdgeX, model.EdgeY))
                return false;
            bool wallAlongY = m_edgeNormal.Y != 0;
            m_halfX = (wallAlongY ? model.Wallthickness : model.LengthOfInfluence) / 2;
            m_halfY = (wallAlongY ? model.LengthOfInfluence : model.Wallthickness) / 2;
            m_reducedHalfX = wallAlongY ? model.ReducedWallthickness / 2 : m_halfX;
            m_reducedHalfY = wallAlongY ? m_halfY : model.ReducedWallthickness / 2;
            return true;
        }

        /// <summary>
        /// Where the tangent line leaves the influence rectangle of the wall end, testing the
        /// faces right, top, left, bottom; null when it meets none.
        /// </summary>
        protected override PositionAndDirection CreatePositionAndDirectionFromTangente(ILineSection line)
        {
            if (!SetEdgeAndExtents())
                return null;
            var corners = new List<Vector2D>
            {
                new Vector2D(m_halfX, -m_halfY), new Vector2D(m_halfX, m_halfY),
                new Vector2D(-m_halfX, m_halfY), new Vector2D(-m_halfX, -m_halfY)
            };
            for (int i = 0; i < corners.Count; i++)
            {
                Vector2D res = VectorGeo.IntersectionLineLine(corners[i], corners[(i + 1) % corners.Count], line.StartVector, line.EndVector, true, true);
                if (res != null)
                {
                    return new PositionAndDirection(res, line.DirectionVector.Angle) { IsTypeOf = EPositionAndDirection.GapPoint };
                }
            }
            return null;
        }
    }
}
