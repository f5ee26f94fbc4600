using System.Collections.Generic;

using SellaVia.Math;

using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Cruciform matrix layout for a rectangular column at one slab edge: the face rails of the
    /// radial edge layout without corner fans, and secondary rails along the longer faces beyond
    /// the corners.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularEdge_Matrix_Cruciform : PositionDirectionStrategy_RectangularEdge_Matrix_Radial
    {
        /// <summary>
        /// Angle and secondary rail count are zero: this layout has no fanned rails.
        /// </summary>
        public PositionDirectionStrategy_RectangularEdge_Matrix_Cruciform(IArrangementModel model)
            : base(model, 0, 0)
        {
        }

        /// <summary>
        /// Returns null when the model is not at an edge or the edge direction matches none of the
        /// four sides.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (!SetEdgeAndExtents())
                return null;

            var list = new List<IPositionAndDirection>();
            list.Add(new PositionAndDirection(new Vector2D(m_edgeNormal.X * m_halfX, m_edgeNormal.Y * m_halfY), m_edgeNormal.Angle) { IsTypeOf = EPositionAndDirection.GapPoint });

            AddFaceRails(list, new Vector2D(0, 1), arrangementMatrix[0, 1]);
            AddFaceRails(list, new Vector2D(-1, 0), arrangementMatrix[1, 0]);
            AddFaceRails(list, new Vector2D(0, -1), arrangementMatrix[2, 1]);
            AddFaceRails(list, new Vector2D(1, 0), arrangementMatrix[1, 2]);

            AddBandGapPoints(list);
            CreateGrapPointForOpenings(list);
            list.Sort();
            return list;
        }

        /// <summary>
        /// Adds secondary rails along the longer faces (top and bottom when x is not shorter than
        /// y), starting sr0 beyond each corner and spaced sr apart, parallel to the face rails. On
        /// the face towards the edge they carry the anchor count that fits before the edge and are
        /// left out when fewer than two fit; rails that run beyond the column towards the edge are
        /// only as many as anchors fit in that run. In alternate mode every even index is skipped.
        /// The list is sorted again.
        /// </summary>
        public void AddSecondaryRails(List<IPositionAndDirection> positionAndDirections, int secondaryRailCount, bool isAlternateSecondaryRails)
        {
            if (!SetEdgeAndExtents())
                return;

            double sr = matrixArrangementModel.sr;
            double sr0 = matrixArrangementModel.sr0;
            bool alongX = m_halfX >= m_halfY;
            Vector2D along = alongX ? new Vector2D(1, 0) : new Vector2D(0, 1);
            double half = alongX ? m_halfX : m_halfY;
            double offset = alongX ? m_halfY : m_halfX;

            foreach (double side in new[] { 1.0, -1.0 })
            {
                Vector2D faceNormal = alongX ? new Vector2D(0, side) : new Vector2D(side, 0);
                bool isEdgeFace = faceNormal.X * m_edgeNormal.X + faceNormal.Y * m_edgeNormal.Y > 0.5;
                int maxAnchorCount = -1;
                if (isEdgeFace)
                {
                    maxAnchorCount = MaxAnchorCountToEdge(new Vector2D(faceNormal.X * offset, faceNormal.Y * offset), faceNormal);
                    if (maxAnchorCount < 2)
                        continue;
                }

                foreach (double run in new[] { 1.0, -1.0 })
                {
                    // A run that goes on beyond the column towards the edge holds only as many
                    // rails as anchors fit between the column face and the edge.
                    bool runsTowardsEdge = run * (along.X * m_edgeNormal.X + along.Y * m_edgeNormal.Y) > 0.5;
                    int count = secondaryRailCount;
                    if (!isEdgeFace && runsTowardsEdge)
                        count = MaxAnchorCountToEdge(new Vector2D(along.X * run * half, along.Y * run * half), new Vector2D(along.X * run, along.Y * run));

                    for (int i = 0; i < count; i++)
                    {
                        if (isAlternateSecondaryRails && i % 2 == 0)
                            continue;
                        double s = run * (half + sr0 + i * sr);
                        var position = new Vector2D(along.X * s + faceNormal.X * offset, along.Y * s + faceNormal.Y * offset);
                        var rail = new PositionAndDirection(position, faceNormal.Angle);
                        if (isEdgeFace)
                        {
                            rail.IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle;
                            rail.maxAnchorCount = maxAnchorCount;
                        }
                        else if (runsTowardsEdge)
                        {
                            rail.IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle;
                        }
                        else
                        {
                            rail.IsTypeOf = EPositionAndDirection.SecondaryRail;
                            rail.SubCategory = 4;
                        }
                        positionAndDirections.Add(rail);
                    }
                }
            }
            positionAndDirections.Sort();
        }
    }
}
