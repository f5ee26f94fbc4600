/*
 * Computes the rail layout around an oval column (two half-circle ends joined by straight sides)
 * from a 3×3 count matrix. CreatePositionAndDirection places evenly spaced rails on the top
 * straight side, the right arc, the bottom side and the left arc, and adds gap points when the
 * column's x and x1 differ. It then sorts the list and walks each neighbouring pair with differing
 * directions to add secondary rails where they cross the outline. The layout is built with the
 * long axis along X; a portrait column (x < y) gets a rearranged matrix and a final 90° rotation.
 * Opening positions are appended and the list is sorted again.
 */
using SellaVia.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// innenliegende runde Stütze mit Matrix
    /// </summary>
    internal class PositionDirectionStrategy_OvalInternal_Matrix_Radial : PositionDirectionStrategy_Oval_Base_Matrix
    {
        public PositionDirectionStrategy_OvalInternal_Matrix_Radial(Contracts.IArrangementModel model, double angle, int secondaryRailCount) : base(model, angle, secondaryRailCount)
        {
            // Straight copy of OrthoMatrix, used as is for a landscape column;
            // CreatePositionAndDirection replaces it for a portrait one, and since it rebuilds
            // from OrthoMatrix each time, repeated calls give the same matrix.
            arrangementMatrix = new int[3, 3] {
                {matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2]},
                {matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2]},
                {matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2]}
            };
        }

        public override List<Contracts.IPositionAndDirection> CreatePositionAndDirection()
        {
            Contracts.IColumnOvalModel oval = m_model as Contracts.IColumnOvalModel;
            double epsi = 0.00001;
            List<Contracts.IPositionAndDirection> list = new List<Contracts.IPositionAndDirection>();
            // aR is the end-arc radius (half the shorter dimension) and asR is the distance from
            // the centre to each arc centre, i.e. half the length of a straight side. Example
            // x=600, y=200: aR=100, asR=200.
            double aR = oval.y / 2;
            double asR = (oval.x - oval.y) / 2;
            // The gap points sit at ±totalHight/2 on both straight sides, and tangente_r - anker_r
            // is the matching half-width used below to classify straight-side rails.
            double totalHight = Math.Abs(oval.x - oval.x1);
            double tangente_r = oval.x / 2;
            double anker_r = oval.x1 / 2;
            // Portrait column: the same quantities come from y and y1 so the layout can still be
            // built landscape and rotated at the end. The matrix is rearranged as new[r,c] =
            // OrthoMatrix[2-c, r] so the cells read below hold the portrait counts.
            if (oval.x < oval.y)
            {
                aR = oval.x / 2;
                asR = (oval.y - oval.x) / 2;
                totalHight = Math.Abs(oval.y - oval.y1);
                tangente_r = oval.y / 2;
                anker_r = oval.y1 / 2;

                // Columns hochkant:
                arrangementMatrix = new int[3, 3] {
                    {matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[0, 0]},
                    {matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[0, 1]},
                    {matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[0, 2]}
                };
            }

            // Gap points and the Main/Constructive split are used only when x and x1 (or y and y1)
            // actually differ.
            bool isAddRails = totalHight > 0.0001;
            // arrangementMatrix[1,0] rails go on each arc, at multiples of delta between the arc
            // ends (k..l-1 skips 0° and 180°). Example value 2: delta=60, rails at 60° and 120°.
            double delta = 180.0 / (arrangementMatrix[1, 0] + 1);
            int k = 1;
            int l = arrangementMatrix[1, 0] + 1;
            // count rails per straight side, running from x=asR down to x=-asR. Example asR=200,
            // count=3: mY=200, x=200, 0, -200. With count 1 a single rail sits at x=0, which also
            // avoids dividing by zero; count 0 places no straight-side rails.
            int count = arrangementMatrix[0, 1];
            double mX = count == 1 ? 0 : asR;
            double mY = count == 1 ? 0 : (2 * asR) / (count - 1);

            // Top straight side; direction 90 is the outward normal there.
            for (int i = 0; i < count; i++)
            {
                Vector2D p = new Vector2D(0, aR);
                p.Translate(mX - mY * i, 0);
                // A rail is MainRail when |p.X| reaches tangente_r - anker_r (within epsi), i.e.
                // it lies outside the span between the gap points. A rail inside that span becomes
                // ConstructiveRail only if further rails are allowed; otherwise it is dropped.
                if (isAddRails)
                {
                    // C2_ASC3
                    if ((p.X <= 0 + epsi && p.X <= -tangente_r + anker_r + epsi) || (p.X >= 0 - epsi && p.X >= tangente_r - anker_r - epsi))
                    {
                        list.Add(new PositionAndDirection(p, 90)
                        {
                            IsTypeOf = Contracts.EPositionAndDirection.MainRail
                        });
                    }
                    // C2_ASC1
                    else
                    if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(p, 90)
                        {
                            IsTypeOf = Contracts.EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    // Without gap points every straight-side rail is a MainRail.
                    list.Add(new PositionAndDirection(p, 90)
                    {
                        IsTypeOf = Contracts.EPositionAndDirection.MainRail
                    });
                }
            }
            // Right arc: the bottom point (0,-aR) is rotated by w and moved onto the arc centre
            // (asR,0). The direction 270+w turns with the point, carrying the bottom side's 270
            // normal around the arc.
            for (int i = k; i < l; i++)
            {
                double w = delta * i;
                Vector2D p = new Vector2D(0, -aR);
                p.Rotate(w);
                p.Translate(asR, 0);
                list.Add(new PositionAndDirection(p, 270 + w));
            }
            // Top gap points are added before the sort and the neighbour pass, so they take part
            // in it; the bottom ones are added only after that pass.
            if (isAddRails)
            {
                list.Add(new PositionAndDirection(new Vector2D(totalHight / 2, aR), 90)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint
                });
                list.Add(new PositionAndDirection(new Vector2D(-totalHight / 2, aR), 90)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint
                });
            }
            // Bottom straight side, using the same x positions and classification as the top side
            // with direction 270.
            for (int i = 0; i < count; i++)
            {
                Vector2D p = new Vector2D(0, -aR);
                p.Translate(mX - mY * i, 0);
                if (isAddRails)
                {
                    // C2_ASC3
                    if ((p.X <= 0 + epsi && p.X <= -tangente_r + anker_r + epsi) || (p.X >= 0 - epsi && p.X >= tangente_r - anker_r - epsi))
                    {
                        list.Add(new PositionAndDirection(p, 270)
                        {
                            IsTypeOf = Contracts.EPositionAndDirection.MainRail
                        });
                    }
                    // C2_ASC1
                    else
                    if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        list.Add(new PositionAndDirection(p, 270)
                        {
                            IsTypeOf = Contracts.EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(p, 270)
                    {
                        IsTypeOf = Contracts.EPositionAndDirection.MainRail
                    });
                }
            }
            // Left arc: the top point (0,aR) is rotated by w about the arc centre (-asR,0) with
            // direction 90+w, mirroring the right arc.
            for (int i = k; i < l; i++)
            {
                double w = delta * i;
                Vector2D p = new Vector2D(0, aR);
                p.Rotate(w);
                p.Translate(-asR, 0);
                list.Add(new PositionAndDirection(p, 90 + w));
            }
            // The pass below pairs each entry with the one before it in this sorted order.
            list.Sort();

            // Secondary rails are collected separately so that list keeps its count and its
            // neighbour pairs while it is being walked.
            List<Contracts.IPositionAndDirection> grapListAdd = new List<Contracts.IPositionAndDirection>();
            // Ends of the top (ol/or) and bottom (ul/ur) edges, and the left/right arc centres
            // (fl/fr), which the secondary-rail lines are intersected with.
            Vector2D ol = new Vector2D(-asR, aR);
            Vector2D or = new Vector2D(asR, aR);
            Vector2D ul = new Vector2D(-asR, -aR);
            Vector2D ur = new Vector2D(asR, -aR);
            Vector2D fl = new Vector2D(-asR, 0);
            Vector2D fr = new Vector2D(asR, 0);
            for (int i = 0; i < list.Count; i++)
            {
                // Previous index with wrap-around, so entry 0 is paired with the last entry.
                int f = (i - 1 + list.Count) % list.Count;
                var ap = list[f];
                var bp = list[i];
                // Neighbours with the same direction, such as two rails on one straight side, get
                // no secondary rails between them.
                if (!(Math.Abs(((Vector2D)ap.Direction).AngleMod360 - ((Vector2D)bp.Direction).AngleMod360) < 0.001))
                {
                    // Grap
                    int countSecondaryRails = PositionDirectionStrategy_Utility_Matrix.SecondaryRailsCount(matrixArrangementModel, ap, bp);
                    if (countSecondaryRails > 0)
                    {
                        // Each rail position is pushed outward along its own direction by the
                        // anchor distance of firstAnchorWithSecondaryRail. ks spreads
                        // countSecondaryRails points between these pushed points and ss spreads
                        // them between the rail positions, so pair j defines a line from ss[j]
                        // towards ks[j].
                        Vector2D pn = (Vector2D)ap.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail] + ap.Position;
                        Vector2D qn = (Vector2D)bp.Direction * matrixArrangementModel.AnchorDistancesToColumn[matrixArrangementModel.firstAnchorWithSecondaryRail];
                        qn += bp.Position;
                        var ks = VectorGeo.EvenDistributionBetWeenVectors(pn, qn, countSecondaryRails);
                        var ss = VectorGeo.EvenDistributionBetWeenVectors(ap.Position, bp.Position, countSecondaryRails);
                        for (int j = 0; j < ks.Count; j++)
                        {
                            // The rail takes the line's angle and is placed where the line crosses
                            // the outline. The code tries the top edge, then the bottom edge, then
                            // the right arc (-90..90), then the left arc (90..270); the first hit
                            // wins and no hit adds nothing.
                            double winkel = ((ks[j] - ss[j]).AngleMod360);
                            Vector2D p0 = VectorGeo.IntersectionLineLine(ol, or, ss[j], ks[j], true, true);
                            if (p0 != null)
                            {
                                grapListAdd.Add(new PositionAndDirection(p0, winkel)
                                {
                                    IsTypeOf = Contracts.EPositionAndDirection.SecondaryRail
                                });
                            }
                            else
                            {
                                p0 = VectorGeo.IntersectionLineLine(ul, ur, ss[j], ks[j], true, true);
                                if (p0 != null)
                                {
                                    grapListAdd.Add(new PositionAndDirection(p0, winkel)
                                    {
                                        IsTypeOf = Contracts.EPositionAndDirection.SecondaryRail
                                    });
                                }
                                else
                                {
                                    p0 = VectorGeo.IntersectionLineCircle(fr, aR, ss[j], ks[j], -90, 90, true);
                                    if (p0 != null)
                                    {
                                        grapListAdd.Add(new PositionAndDirection(p0, winkel)
                                        {
                                            IsTypeOf = Contracts.EPositionAndDirection.SecondaryRail
                                        });
                                    }
                                    else
                                    {
                                        p0 = VectorGeo.IntersectionLineCircle(fl, aR, ss[j], ks[j], 90, 270, true);
                                        if (p0 != null)
                                        {
                                            grapListAdd.Add(new PositionAndDirection(p0, winkel)
                                            {
                                                IsTypeOf = Contracts.EPositionAndDirection.SecondaryRail
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (grapListAdd.Count > 0)
            {
                list.AddRange(grapListAdd);
            }
            if (isAddRails)
            {
                list.Add(new PositionAndDirection(new Vector2D(-totalHight / 2, -aR), 270)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint
                });
                list.Add(new PositionAndDirection(new Vector2D(totalHight / 2, -aR), 270)
                {
                    IsTypeOf = Contracts.EPositionAndDirection.GapPoint
                });
            }
            // Portrait column: the landscape-built layout is turned by 90° with a WPF matrix,
            // applied to every position and direction.
            if (oval.x < oval.y)
            {
                Matrix m = Matrix.Identity;
                m.Rotate(90);
                foreach (var g in list)
                {
                    m.TransformVector2D(g.Position);
                    m.TransformVector2D((Vector2D)g.Direction);
                }
            }
            // The final sort orders the complete list, including secondary rails, bottom gap
            // points and any opening positions.
            if (m_model.Openings.Count > 0)
            {
                var l1 = CreatePositionAndDirectionFromOpenings();
                if (l1.Count() > 0)
                {
                    list.AddRange(l1);
                }
            }
            list.Sort();
            return list;
        }
    }
}
