using System;
using System.Collections.Generic;

using SellaVia.Math;

using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Matrix layout for a rectangular column at one slab edge, worked out in the real frame: the
    /// OrthoMatrix already holds the counts of each face and corner for the edge it was made for
    /// (row 0 top, row 2 bottom, column 0 left, column 2 right). Rails that point towards the slab
    /// edge carry the number of anchors that fit before it and are kept only when at least two
    /// fit.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularEdge_Matrix_Radial : PositionDirectionStrategy_Rectangular_Base_Matrix_Radial
    {
        // Set for the current layout by CreatePositionAndDirection.
        protected Vector2D m_edgeNormal;
        protected double m_edgeDistance;
        protected double m_halfX;
        protected double m_halfY;
        protected double m_reducedHalfX;
        protected double m_reducedHalfY;

        public PositionDirectionStrategy_RectangularEdge_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        {
            this.arrangementMatrix = matrixArrangementModel.OrthoMatrix;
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

            // A grab point in the middle of the face towards the edge keeps the rails on both
            // sides of the edge from counting as neighbours.
            list.Add(new PositionAndDirection(new Vector2D(m_edgeNormal.X * m_halfX, m_edgeNormal.Y * m_halfY), m_edgeNormal.Angle) { IsTypeOf = EPositionAndDirection.GapPoint });

            AddFaceRails(list, new Vector2D(0, 1), arrangementMatrix[0, 1]);
            AddFaceRails(list, new Vector2D(-1, 0), arrangementMatrix[1, 0]);
            AddFaceRails(list, new Vector2D(0, -1), arrangementMatrix[2, 1]);
            AddFaceRails(list, new Vector2D(1, 0), arrangementMatrix[1, 2]);

            AddCornerRails(list, arrangementMatrix[0, 2], new Vector2D(m_halfX, m_halfY), 0);
            AddCornerRails(list, arrangementMatrix[0, 0], new Vector2D(-m_halfX, m_halfY), 90);
            AddCornerRails(list, arrangementMatrix[2, 0], new Vector2D(-m_halfX, -m_halfY), 180);
            AddCornerRails(list, arrangementMatrix[2, 2], new Vector2D(m_halfX, -m_halfY), 270);

            // Neighbours are taken from the sorted order, so the sort must come first.
            list.Sort();
            var secondaryRails = new List<IPositionAndDirection>();
            for (int i = 0; i < list.Count; i++)
            {
                var preRail = list[(i - 1 + list.Count) % list.Count];
                var currentRail = list[i];
                if (preRail.IsTypeOf != EPositionAndDirection.MainRail || currentRail.IsTypeOf != EPositionAndDirection.MainRail)
                    continue;
                // Parallel rails on one face get no secondary rails between them.
                if (Math.Abs(((Vector2D)preRail.Direction).AngleMod360 - ((Vector2D)currentRail.Direction).AngleMod360) < 0.001)
                    continue;
                InsertSecondaryRails(secondaryRails, preRail, currentRail, preRail.Position);
            }
            list.AddRange(secondaryRails);

            AddBandGapPoints(list);
            CreateGrapPointForOpenings(list);
            list.Sort();
            return list;
        }

        /// <summary>
        /// Reads the slab edge of the model: its outward normal (from the column towards the edge)
        /// and its distance r from the column face, then the half sizes of the column. False when
        /// the model is not an edge column with exactly one edge.
        /// </summary>
        protected virtual bool SetEdgeAndExtents()
        {
            var model = m_model as IColumnRectangleModel;
            if (model == null || model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return false;
            if (!SetEdge(model.InnerPerimeterAdditionalProperties.EdgeX, model.InnerPerimeterAdditionalProperties.EdgeY))
                return false;
            m_halfX = model.x / 2;
            m_halfY = model.y / 2;
            m_reducedHalfX = model.x1 / 2;
            m_reducedHalfY = model.y1 / 2;
            return true;
        }

        /// <summary>
        /// EdgeX is the edge parallel to X (above or below the column), EdgeY the one parallel to
        /// Y; exactly one must be set.
        /// </summary>
        protected bool SetEdge(IEdgeModel edgeX, IEdgeModel edgeY)
        {
            if (edgeX != null && edgeY == null)
            {
                m_edgeNormal = new Vector2D(0, edgeX.Direction == EMathDirection.Positive ? 1 : -1);
                m_edgeDistance = edgeX.r;
                return true;
            }
            if (edgeY != null && edgeX == null)
            {
                m_edgeNormal = new Vector2D(edgeY.Direction == EMathDirection.Positive ? 1 : -1, 0);
                m_edgeDistance = edgeY.r;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Anchors that fit on a rail from the position towards the slab edge: the length along
        /// the rail up to the edge less the clearance (minimum axial distance and half the rail
        /// width, halved), less sr0 at both ends, divided by sr, plus one, rounded down. A rail that
        /// does not point towards the edge has no limit.
        /// </summary>
        protected int MaxAnchorCountToEdge(Vector2D position, Vector2D direction)
        {
            double towardsEdge = direction.X * m_edgeNormal.X + direction.Y * m_edgeNormal.Y;
            if (towardsEdge < 1e-9)
                return int.MaxValue;
            double sr = matrixArrangementModel.sr;
            double sr0 = matrixArrangementModel.sr0;
            double halfExtent = Math.Abs(m_edgeNormal.X) * m_halfX + Math.Abs(m_edgeNormal.Y) * m_halfY;
            double lengthToEdge = (halfExtent + m_edgeDistance - (minAxialdistanceOfRailFromEdge + bL / 2) / 2
                - (position.X * m_edgeNormal.X + position.Y * m_edgeNormal.Y)) / towardsEdge;
            return MathPlus.RoundDown<int>((lengthToEdge - 2 * sr0) / sr + 1);
        }

        /// <summary>
        /// Rails along one face, pointing along its outward normal. On a reduced face (x1 shorter
        /// than x) only rails within x1/2 of either end count; middle rails are kept, as edge side
        /// rails, only when further rails are allowed. The end of a face that runs towards the
        /// edge is pulled back by what the edge distance lacks of half the rail width plus the
        /// minimum axial distance.
        /// </summary>
        protected void AddFaceRails(List<IPositionAndDirection> list, Vector2D faceNormal, int count)
        {
            if (count <= 0)
                return;
            double eps = 0.00001;
            bool alongX = faceNormal.Y != 0;
            Vector2D along = alongX ? new Vector2D(1, 0) : new Vector2D(0, 1);
            double half = alongX ? m_halfX : m_halfY;
            double reducedHalf = alongX ? m_reducedHalfX : m_reducedHalfY;
            double offset = alongX ? m_halfY : m_halfX;
            bool hasBand = Math.Abs(half - reducedHalf) * 2 > 0.0001;
            bool isEdgeFace = faceNormal.X * m_edgeNormal.X + faceNormal.Y * m_edgeNormal.Y > 0.5;

            double shift = Math.Abs(Math.Min(0, m_edgeDistance - bL / 2 - minAxialdistanceOfRailFromEdge));
            double towardsEdge = along.X * m_edgeNormal.X + along.Y * m_edgeNormal.Y;
            double start = towardsEdge < -0.5 ? -half + shift : -half;
            double end = towardsEdge > 0.5 ? half - shift : half;
            // A single rail sits at the middle of the face.
            double first = count == 1 ? 0 : start;
            double step = count > 1 ? (end - start) / (count - 1) : 0;

            int maxAnchorCount = -1;
            if (isEdgeFace)
            {
                maxAnchorCount = MaxAnchorCountToEdge(new Vector2D(faceNormal.X * offset, faceNormal.Y * offset), faceNormal);
                if (maxAnchorCount < 2)
                    return;
            }

            for (int i = 0; i < count; i++)
            {
                double s = first + i * step;
                var position = new Vector2D(along.X * s + faceNormal.X * offset, along.Y * s + faceNormal.Y * offset);
                bool inBand = (s <= 0 + eps && s <= -half + reducedHalf + eps) || (s >= 0 - eps && s >= half - reducedHalf - eps);
                if (hasBand && !inBand && !m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    continue;
                var rail = new PositionAndDirection(position, faceNormal.Angle);
                if (isEdgeFace)
                {
                    rail.IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle;
                    rail.maxAnchorCount = maxAnchorCount;
                    rail.IsBetweenEdgeAndColumn = true;
                }
                else
                {
                    rail.IsTypeOf = !hasBand || inBand ? EPositionAndDirection.MainRail : EPositionAndDirection.EdgeSidePositionOnCircle;
                }
                list.Add(rail);
            }
        }

        /// <summary>
        /// Fans count rails out of one column corner over the quarter from startAngle to
        /// startAngle + 90, both face directions left out. Rails towards the edge are limited as
        /// in MaxAnchorCountToEdge and dropped below two anchors.
        /// </summary>
        protected void AddCornerRails(List<IPositionAndDirection> list, int count, Vector2D corner, double startAngle)
        {
            if (count <= 0)
                return;
            double step = 90.0 / (count + 1);
            for (int i = 1; i <= count; i++)
            {
                var rail = new PositionAndDirection(corner, startAngle + step * i);
                int maxAnchorCount = MaxAnchorCountToEdge(rail.Position, rail.Direction);
                if (maxAnchorCount != int.MaxValue)
                {
                    if (maxAnchorCount < 2)
                        continue;
                    rail.IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle;
                    rail.maxAnchorCount = maxAnchorCount;
                    rail.IsBetweenEdgeAndColumn = true;
                }
                list.Add(rail);
            }
        }

        /// <summary>
        /// A pair of grab points at both ends of the middle band of every reduced face, at plus
        /// and minus half the difference of the full and the reduced face length.
        /// </summary>
        protected void AddBandGapPoints(List<IPositionAndDirection> list)
        {
            double flatX = m_halfX - m_reducedHalfX;
            double flatY = m_halfY - m_reducedHalfY;
            if (Math.Abs(flatX) * 2 > 0.0001)
            {
                list.Add(new PositionAndDirection(new Vector2D(flatX, m_halfY), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-flatX, m_halfY), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-flatX, -m_halfY), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(flatX, -m_halfY), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
            if (Math.Abs(flatY) * 2 > 0.0001)
            {
                list.Add(new PositionAndDirection(new Vector2D(-m_halfX, flatY), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-m_halfX, -flatY), 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(m_halfX, -flatY), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(m_halfX, flatY), 0) { IsTypeOf = EPositionAndDirection.GapPoint });
            }
        }
    }
}
