using System;
using System.Collections.Generic;
using System.Windows.Media;

using SellaVia.Math;

using RalroTia.Contracts;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Matrix layout for an oval column at one slab edge. Like the interior oval it is built in
    /// the frame of a horizontal oval (long axis on X) and turned by 90 degrees at the end for an
    /// upright one. Rails that point towards the slab edge carry the number of anchors that fit
    /// before it and are kept only when at least two fit; the rest follow the interior layout.
    /// </summary>
    internal class PositionDirectionStrategy_OvalEdge_Matrix_Radial : PositionDirectionStrategy_Oval_Base_Matrix
    {
        public PositionDirectionStrategy_OvalEdge_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        {
            arrangementMatrix = new int[3, 3]
            {
                { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] },
                { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
                { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] }
            };
        }

        /// <summary>
        /// Returns null when the model is not an oval at an edge or the edge direction matches none
        /// of the four sides.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            var oval = m_model as IColumnOvalModel;
            if (oval == null || oval.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
                return null;

            // Outward normal of the slab edge in the real frame, and its distance from the column.
            var edgeX = oval.InnerPerimeterAdditionalProperties.EdgeX;
            var edgeY = oval.InnerPerimeterAdditionalProperties.EdgeY;
            Vector2D normal;
            double r;
            if (edgeX != null && edgeY == null)
            {
                normal = new Vector2D(0, edgeX.Direction == EMathDirection.Positive ? 1 : -1);
                r = edgeX.r;
            }
            else if (edgeY != null && edgeX == null)
            {
                normal = new Vector2D(edgeY.Direction == EMathDirection.Positive ? 1 : -1, 0);
                r = edgeY.r;
            }
            else
            {
                return null;
            }

            double eps = 0.00001;
            bool upright = oval.x < oval.y;
            // aR is the end circle radius and asR half the straight flank, in the local frame.
            double aR = Math.Min(oval.x, oval.y) / 2;
            double asR = Math.Abs(oval.x - oval.y) / 2;
            double leadLineLength = upright ? Math.Abs(oval.y - oval.y1) : Math.Abs(oval.x - oval.x1);
            double tangente_r = Math.Max(oval.x, oval.y) / 2;
            double anker_r = (upright ? oval.y1 : oval.x1) / 2;
            bool hasLeadLine = leadLineLength > 0.0001;
            if (upright)
            {
                // The local frame is the real one turned by -90 degrees: local top is real left,
                // local right real top (the same transpose as for the interior oval).
                arrangementMatrix = new int[3, 3]
                {
                    { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[0, 0] },
                    { matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[0, 1] },
                    { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[0, 2] }
                };
                normal = new Vector2D(normal.Y, -normal.X);
            }

            double sr = matrixArrangementModel.sr;
            double sr0 = matrixArrangementModel.sr0;
            double dist_0 = (this.minAxialdistanceOfRailFromEdge + this.bL / 2.0) / 2;
            // The edge line lies r beyond the outline on the side of the normal.
            double edgeLine = (Math.Abs(normal.Y) * aR + Math.Abs(normal.X) * (asR + aR)) + r - dist_0;
            Func<IPositionAndDirection, int> maxAnchorCountToEdge = (pd) =>
            {
                double towardsEdge = pd.Direction.X * normal.X + pd.Direction.Y * normal.Y;
                if (towardsEdge < 1e-9)
                    return int.MaxValue;
                double lengthToEdge = (edgeLine - (pd.Position.X * normal.X + pd.Position.Y * normal.Y)) / towardsEdge;
                return MathPlus.RoundDown<int>((lengthToEdge - 2.0 * sr0) / sr + 1);
            };

            var candidates = new List<PositionAndDirection>();
            // Flank rails, top then bottom. A single rail sits at the middle.
            int countTop = arrangementMatrix[0, 1];
            int countBottom = arrangementMatrix[2, 1];
            foreach (var flank in new[] { new { count = countTop, y = aR, direction = 90.0 }, new { count = countBottom, y = -aR, direction = 270.0 } })
            {
                double mX = flank.count == 1 ? 0 : asR;
                double mY = flank.count == 1 ? 0 : (2 * asR) / (flank.count - 1);
                for (int i = 0; i < flank.count; i++)
                {
                    var p = new Vector2D(mX - mY * i, flank.y);
                    var rail = new PositionAndDirection(p, flank.direction);
                    if (hasLeadLine && !((p.X <= 0 + eps && p.X <= -tangente_r + anker_r + eps) || (p.X >= 0 - eps && p.X >= tangente_r - anker_r - eps)))
                    {
                        // Rails inside the lead line band are further rails.
                        if (!m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            continue;
                        rail.IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle;
                    }
                    candidates.Add(rail);
                }
            }
            // End arcs: the right one from its bottom point, the left one from its top point, both
            // turning counter-clockwise by 180 / (n + 1).
            double deltaRight = 180.0 / (arrangementMatrix[1, 2] + 1);
            for (int i = 1; i <= arrangementMatrix[1, 2]; i++)
            {
                double w = deltaRight * i;
                var p = new Vector2D(0, -aR);
                p.Rotate(w);
                p.Translate(asR, 0);
                candidates.Add(new PositionAndDirection(p, 270 + w));
            }
            double deltaLeft = 180.0 / (arrangementMatrix[1, 0] + 1);
            for (int i = 1; i <= arrangementMatrix[1, 0]; i++)
            {
                double w = deltaLeft * i;
                var p = new Vector2D(0, aR);
                p.Rotate(w);
                p.Translate(-asR, 0);
                candidates.Add(new PositionAndDirection(p, 90 + w));
            }

            var list = new List<IPositionAndDirection>();
            foreach (var rail in candidates)
            {
                int maxAnchorCount = maxAnchorCountToEdge(rail);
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

            // Grab point on the outline towards the edge.
            list.Add(new PositionAndDirection(new Vector2D(normal.X * (asR + aR), normal.Y * aR), normal.Angle) { IsTypeOf = EPositionAndDirection.GapPoint });

            // Secondary rails between neighbouring main rails that are not parallel, each trimmed
            // to the outline: top flank, bottom flank, right arc, left arc.
            list.Sort();
            var listOfIntersection = new List<IPositionAndDirection>();
            Vector2D left = new Vector2D(-asR, aR);
            Vector2D right = new Vector2D(asR, aR);
            Vector2D lbelow = new Vector2D(-asR, -aR);
            Vector2D rbelow = new Vector2D(asR, -aR);
            Vector2D centerLeft = new Vector2D(-asR, 0);
            Vector2D centerRight = new Vector2D(asR, 0);
            for (int i = 0; i < list.Count; i++)
            {
                IPositionAndDirection pd1 = list[(i - 1 + list.Count) % list.Count];
                IPositionAndDirection pd2 = list[i];
                if (Math.Abs(((Vector2D)pd1.Direction).AngleMod360 - ((Vector2D)pd2.Direction).AngleMod360) < 0.001)
                    continue;
                if (pd1.IsTypeOf != EPositionAndDirection.MainRail || pd2.IsTypeOf != EPositionAndDirection.MainRail)
                    continue;
                int railNumber = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(this.matrixArrangementModel, pd1, pd2);
                if (railNumber <= 0)
                    continue;

                Vector2D p1 = (Vector2D)pd1.Direction * this.matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + pd1.Position;
                Vector2D p2 = (Vector2D)pd2.Direction * this.matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + pd2.Position;
                List<Vector2D> start_positions = VectorGeo.EvenDistributionBetWeenVectors(p1, p2, railNumber);
                List<Vector2D> ends = VectorGeo.EvenDistributionBetWeenVectors(pd1.Position, pd2.Position, railNumber);
                for (int j = 0; j < start_positions.Count; j++)
                {
                    double angle = (start_positions[j] - ends[j]).AngleMod360;
                    Vector2D v = VectorGeo.IntersectionLineLine(left, right, ends[j], start_positions[j], true, true)
                        ?? VectorGeo.IntersectionLineLine(lbelow, rbelow, ends[j], start_positions[j], true, true)
                        ?? VectorGeo.IntersectionLineCircle(centerRight, aR, ends[j], start_positions[j], -90, 90, true)
                        ?? VectorGeo.IntersectionLineCircle(centerLeft, aR, ends[j], start_positions[j], 90, 270, true);
                    if (v != null)
                    {
                        listOfIntersection.Add(new PositionAndDirection(v, angle) { IsTypeOf = EPositionAndDirection.SecondaryRail });
                    }
                }
            }
            list.AddRange(listOfIntersection);

            // Grab points at both ends of the lead line band on each flank; added after the
            // secondary rails so they do not split neighbours.
            if (hasLeadLine)
            {
                list.Add(new PositionAndDirection(new Vector2D(leadLineLength / 2.0, aR), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-leadLineLength / 2.0, aR), 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(-leadLineLength / 2.0, -aR), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(new Vector2D(leadLineLength / 2.0, -aR), 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            if (upright)
            {
                Matrix m = Matrix.Identity;
                m.Rotate(90);
                foreach (var g in list)
                {
                    m.TransformVector2D(g.Position);
                    m.TransformVector2D((Vector2D)g.Direction);
                }
            }

            CreateGrapPointForOpenings(list);
            list.Sort();
            return list;
        }
    }
}
