/*
 * Builds the rail, gap-point and opening entries for a rectangular column at a single slab edge.
 * It returns null when the model is not an edge case or its dimensions are too small.
 * CreatePositionAndDirection picks the edge from which of EdgeX or EdgeY is set and that edge's
 * direction. Every layout is first computed by CreatePositionAndDirection_EdgeTop in a frame where
 * the edge lies EdgeX.r beyond the +y face, and is then rotated into place. The left and right
 * cases temporarily swap the model's sizes and edges so the top computation can run, so they
 * change the shared model during the call and put it back afterwards.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// Works on the base class's m_model, reading it as IColumnRectangleModel for sizes and edges
    /// and as IEC2ArrangementModel for the two values cached below.
    /// </summary>
    internal class PositionDirectionStrategy_RectangularEdge_Cruciform : PositionDirectionStrategy_Rectangular_Base
    {
        /// <summary>
        /// Added to the column faces in every span and start-point formula, so rails run sr0 past
        /// the column outline.
        /// </summary>
        private double m_sr0;
        /// <summary>
        /// Spacing between paired corner rails, and the outward offset of the SecondaryRail corners
        /// in the default layout.
        /// </summary>
        private double m_sr;

        /// <summary>
        /// The model must also implement IEC2ArrangementModel; otherwise the as-cast yields null
        /// and reading sr0 throws NullReferenceException.
        /// </summary>
        public PositionDirectionStrategy_RectangularEdge_Cruciform(IArrangementModel model) : base(model)
        {
            m_sr0 = (model as IEC2ArrangementModel).sr0;
            m_sr = (model as IEC2ArrangementModel).sr;
        }
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge)
            {
                return null;
            }

            // Exactly one of EdgeX and EdgeY must be set. If both are set or neither is, no branch
            // matches and the method returns null.
            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null && m_model.InnerPerimeterAdditionalProperties.EdgeY == null && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeTop();
            }
            if (m_model.InnerPerimeterAdditionalProperties.EdgeX != null && m_model.InnerPerimeterAdditionalProperties.EdgeY == null && m_model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_EdgeBottom();
            }
            if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null && m_model.InnerPerimeterAdditionalProperties.EdgeX == null && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                return CreatePositionAndDirection_EdgeLeft();
            }
            if (m_model.InnerPerimeterAdditionalProperties.EdgeY != null && m_model.InnerPerimeterAdditionalProperties.EdgeX == null && m_model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                return CreatePositionAndDirection_EdgeRight();
            }

            return null;
        }

        /// <summary>
        /// Two size checks come first. The first returns null when r + y + sr0 is below 0.75·dm.
        /// The second returns null when the span x + 2·sr0 is below 0.75·dm. The eps2 slack lets
        /// values equal to the limit pass.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeTop()
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;

            double eps = 0.75 * model.dm;
            double epsCC = 0.75 * model.dm;
            double dm = model.dm;
            double eps2 = 0.00001;

            // Reads EdgeX directly, so the left and right paths must move their EdgeY into EdgeX
            // before calling this method.
            if (model.EdgeX.r + model.y + m_sr0 < eps - eps2)
            {
                return null;
            }
            if (model.x + 2 * m_sr0 < epsCC - eps2)
            {
                return null;
            }

            List<IPositionAndDirection> list;

            // This condition amounts to r + y + sr0 < 1.5·dm. For example, with dm = 20 a sum of
            // 25 gets only the perpendicular rails, while a sum of 40 gets the default layout with
            // side rails.
            if (model.EdgeX.r + model.y + m_sr0 - epsCC < eps - eps2)
            {
                list = CreatePositionAndDirection_OnlyRailsPerpendicularToEdge();
            }
            else
            {
                list = CreatePositionAndDirection_Default();
            }

            // Gap points and opening entries are appended after the rails, so both rail layouts
            // share them.
            CreateGrapPoint(list);
            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeBottom()
        {
            List<IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();
            // Negating both axes maps (x, y) to (−x, y·−1), a 180° turn, so the top layout becomes
            // the bottom one.
            Matrix m = new Matrix(-1, 0, 0, -1, 0, 0);

            if (list == null)
            {
                return null;
            }
            foreach (IPositionAndDirection posDir in list)
            {
                m.TransformVector2D(posDir.Position);
                m.TransformVector2D((Vector2D)posDir.Direction);
            }
            // List.Sort uses the entries' default comparer, so this orders the entries by their
            // transformed values.
            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeLeft()
        {
            // The model's EdgeX is null on this path, as the dispatch checks, which is why it is
            // simply set back to null afterwards.
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            IEdgeModel originalEdgeY = model.EdgeY;
            // Swaps EdgeY into EdgeX and exchanges x with y and x1 with y1, so the top computation
            // sees the side edge as its own.
            model.EdgeX = originalEdgeY;
            model.EdgeY = null;
            double temp = model.x;
            double temp1 = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = temp;
            model.y1 = temp1;
            // The model is swapped only for the length of this call. The swap is undone only when
            // the call returns normally.
            List<IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();
            model.EdgeX = null;
            model.EdgeY = originalEdgeY;

            // revert back to original
            model.y = model.x;
            model.y1 = model.x1;
            model.x = temp;
            model.x1 = temp1;

            Matrix m = Matrix.Identity;
            // In WPF, Rotate(90) gives a matrix that maps (x, y) to (−y, x). For example, the top
            // layout's +y gap point (0, yCC) lands on the −x side.
            m.Rotate(90);

            if (list == null)
            {
                return null;
            }
            foreach (IPositionAndDirection posDir in list)
            {
                m.TransformVector2D(posDir.Position);
                m.TransformVector2D((Vector2D)posDir.Direction);
            }
            list.Sort();
            return list;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_EdgeRight()
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            IEdgeModel originalEdgeY = model.EdgeY;
            model.EdgeX = originalEdgeY;
            model.EdgeY = null;
            double temp = model.x;
            double temp1 = model.x1;
            model.x = model.y;
            model.x1 = model.y1;
            model.y = temp;
            model.y1 = temp1;
            List<IPositionAndDirection> list = CreatePositionAndDirection_EdgeTop();
            model.EdgeX = null;
            model.EdgeY = originalEdgeY;

            // revert back to original
            model.y = model.x;
            model.y1 = model.x1;
            model.x = temp;
            model.x1 = temp1;

            Matrix m = Matrix.Identity;
            m.Rotate(90);
            // Pre-multiplying by the 180° matrix makes the full mapping (x, y) → (y, −x), a 270°
            // turn, which places the layout opposite to the left case.
            m = new Matrix(-1, 0, 0, -1, 0, 0) * m;

            if (list == null)
            {
                return null;
            }
            foreach (IPositionAndDirection posDir in list)
            {
                m.TransformVector2D(posDir.Position);
                m.TransformVector2D((Vector2D)posDir.Direction);
            }
            list.Sort();
            return list;
        }

        /// <summary>
        /// Gap points use degree angles that match their faces: 90 on +y, 270 on −y, 180 on −x and
        /// 0 on +x. Differences of 0.0001 or less between x and x1, or between y and y1, are
        /// treated as no step.
        /// </summary>
        private void CreateGrapPoint(List<IPositionAndDirection> list)
        {
            IColumnRectangleModel model = m_model as IColumnRectangleModel;

            double xCC = model.x / 2;
            double yCC = model.y / 2;
            double xDiff = Math.Abs(model.x - model.x1);
            double yDiff = Math.Abs(model.y - model.y1);
            bool hasXDiff = xDiff > 0.0001;
            bool hasYDiff = yDiff > 0.0001;

            // add yCC +
            PositionAndDirection top = new PositionAndDirection(new Vector2D(0, yCC), 90)
            {
                IsTypeOf = EPositionAndDirection.GapPoint
            };
            list.Add(top);

            // For example, with x = 400 and x1 = 300, xDiff is 100, so gap points go at (−50,
            // −yCC) and (50, −yCC).
            if (hasXDiff == true)
            {
                // add yCC - x
                PositionAndDirection bottomLeft = new PositionAndDirection(new Vector2D(-xDiff / 2, -yCC), 270)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(bottomLeft);

                // add yCC - x
                PositionAndDirection bottomRight = new PositionAndDirection(new Vector2D(xDiff / 2, -yCC), 270)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(bottomRight);
            }

            // A step in y adds four points, at ±yDiff/2 on each side face.
            if (hasYDiff == true)
            {
                PositionAndDirection middleLeftTop = new PositionAndDirection(new Vector2D(-xCC, -yDiff / 2), 180)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(middleLeftTop);
                PositionAndDirection middleLeftBot = new PositionAndDirection(new Vector2D(-xCC, yDiff / 2), 180)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(middleLeftBot);

                PositionAndDirection middleRightTop = new PositionAndDirection(new Vector2D(xCC, -yDiff / 2), 0)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(middleRightTop);
                PositionAndDirection middleRightBot = new PositionAndDirection(new Vector2D(xCC, yDiff / 2), 0)
                {
                    IsTypeOf = EPositionAndDirection.GapPoint
                };
                list.Add(middleRightBot);
            }

            // Opening entries come from the base class and are appended only when there are any.
            if (m_model.Openings.Count > 0)
            {
                List<IPositionAndDirection> listFromOpenings = CreatePositionAndDirectionFromOpenings();
                if (listFromOpenings.Count() > 0)
                    list.AddRange(listFromOpenings);
            }
        }

        /// <summary>
        /// Places rails only on the −y face, facing 270, plus corner pairs, with no side-face
        /// rails. It is used when the column and edge distance are too short for side rails.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_OnlyRailsPerpendicularToEdge()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            double dm = model.dm;
            double epsCC = 0.75 * model.dm;
            double spacingTarget = 1.5 * model.dm;
            double eps2 = 0.00001;

            double xCC = model.x / 2;
            double yCC = model.y / 2;
            double x1CC = model.x1 / 2;
            double y1CC = model.y1 / 2;
            double xDiff = Math.Abs(model.x - model.x1);
            double yDiff = Math.Abs(model.y - model.y1);
            bool hasXDiff = xDiff > 0.0001;

            double innerConcreteSpanLessCC = model.x + 2 * m_sr0;
            // Subtracting 0.1 drops a rail when the span is an exact multiple of the target. For
            // example, with x = 300, sr0 = 30 and dm = 20, the span is 360 and the target is 30,
            // so (360 − 0.1)/30 = 11.99 gives 11 rails. The spacing is then 360/12 = 30, and the
            // rails sit at −150 … 150.
            int numberOfRails = MathPlus.RoundDown<int>((innerConcreteSpanLessCC - 0.1) / spacingTarget);
            int numberOfPerimeter = 2;
            // Dividing by rails + 1 leaves the two span ends free for the corner rails. With zero
            // rails, the loop adds nothing.
            double nominalSpacingInXDirLessCC = innerConcreteSpanLessCC / (int)(numberOfRails + 1);
            double xStartingPointLessCC = -model.x / 2 - m_sr0;
            for (int i = 1; i <= numberOfRails; i++)
            {
                Vector2D pos = new Vector2D(xStartingPointLessCC + nominalSpacingInXDirLessCC * i, -model.y / 2);
                // The band bound is x1CC − xCC. When x1 is larger than x, that bound is positive,
                // so every rail passes the test as MainRail.
                if (hasXDiff == true)
                {
                    // When the column narrows, a rail counts as MainRail only when it lies outside
                    // ±(xCC − x1CC), the part covered by the narrower width. Rails inside that
                    // band are added as ConstructiveRail, and only when further rails are allowed; otherwise
                    // they are dropped.
                    if (pos.X <= 0 + eps2 && pos.X <= -xCC + x1CC + eps2 || pos.X >= 0 - eps2 && pos.X >= xCC - x1CC - eps2)
                    {
                        list.Add(new PositionAndDirection(pos, 270)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(pos, 270)
                        {
                            IsTypeOf = EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(pos, 270)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }

            // Two rails go at each outer corner, sr apart, on the column line. The first of each
            // pair is MainRail and the second is ConstructiveRail.
            for (int i = 0; i < numberOfPerimeter; i++)
            {
                // With x = 300, sr0 = 30 and sr = 40, the left pair is at −180 (MainRail) and −220
                // (ConstructiveRail), and the right pair mirrors it at 180 and 220.
                Vector2D pos = new Vector2D(xStartingPointLessCC - m_sr * i, -model.y / 2);
                list.Add(new PositionAndDirection(pos, 270)
                {
                    IsTypeOf = i == 0 ? EPositionAndDirection.MainRail : EPositionAndDirection.ConstructiveRail
                });
            }
            for (int i = 0; i < numberOfPerimeter; i++)
            {
                Vector2D pos = new Vector2D(-xStartingPointLessCC + m_sr * i, -model.y / 2);
                list.Add(new PositionAndDirection(pos, 270)
                {
                    IsTypeOf = i == 0 ? EPositionAndDirection.MainRail : EPositionAndDirection.ConstructiveRail
                });
            }

            return list;
        }

        /// <summary>
        /// Used when the edge distance allows it. This adds the −y face rails, SecondaryRail
        /// corners, and rails along both side faces that reach toward the edge.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_Default()
        {
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            IColumnRectangleModel model = m_model as IColumnRectangleModel;
            double eps = 0.75 * model.dm;
            double epsCC = 0.75 * model.dm;
            double spacingTarget = 1.5 * model.dm;
            double eps2 = 0.00001;

            double xCC = model.x / 2;
            double yCC = model.y / 2;
            double x1CC = model.x1 / 2;
            double y1CC = model.y1 / 2;
            double xDiff = Math.Abs(model.x - model.x1);
            double yDiff = Math.Abs(model.y - model.y1);
            bool hasXDiff = xDiff > 0.0001;
            bool hasYDiff = yDiff > 0.0001;

            double innerConcreteSpanLessCC = model.x + 2 * m_sr0;
            int numberOfRails = MathPlus.RoundDown<int>((innerConcreteSpanLessCC - 0.1) / spacingTarget);
            // sqrt(8·sr²) is 2√2·sr, the diagonal of a 2sr square. Two corner rails are placed per
            // side when sr is above about 0.707·dm. For example, with dm = 20, sr = 15 gives 42.4
            // > 40.001, so 2, while sr = 14 gives 39.6, so 1.
            int numberOfPerimeter = Math.Sqrt((8 * Math.Pow(m_sr, 2))) > model.dm * 2 + 0.001 ? 2 : 1;
            double nominalSpacingInXDirLessCC = innerConcreteSpanLessCC / (int)(numberOfRails + 1);
            double xStartingPointLessCC = -model.x / 2 - m_sr0;
            for (int i = 1; i <= numberOfRails; i++)
            {
                Vector2D pos = new Vector2D(xStartingPointLessCC + nominalSpacingInXDirLessCC * i, -model.y / 2);
                if (hasXDiff == true)
                {
                    if (pos.X <= 0 + eps2 && pos.X <= -xCC + x1CC + eps2 || pos.X >= 0 - eps2 && pos.X >= xCC - x1CC - eps2)
                    {
                        list.Add(new PositionAndDirection(pos, 270)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(pos, 270)
                        {
                            IsTypeOf = EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(pos, 270)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }
            for (int i = 0; i < numberOfPerimeter; i++)
            {
                // The corner rails here sit one sr further out, below the −y face, and are all
                // marked SecondaryRail.
                Vector2D pos = new Vector2D(xStartingPointLessCC - m_sr * i, -model.y / 2 - m_sr);
                list.Add(new PositionAndDirection(pos, 270)
                {
                    IsTypeOf = EPositionAndDirection.SecondaryRail
                });
            }
            for (int i = 0; i < numberOfPerimeter; i++)
            {
                Vector2D pos = new Vector2D(-xStartingPointLessCC + m_sr * i, -model.y / 2 - m_sr);
                list.Add(new PositionAndDirection(pos, 270)
                {
                    IsTypeOf = EPositionAndDirection.SecondaryRail
                });
            }

            // This simplifies to y + sr0 + r − eps: the run from sr0 below the −y face up to eps
            // short of the edge, which is r beyond the +y face.
            double innerConcreteSpanLessCCY = model.y + 2 * m_sr0 + model.EdgeX.r - m_sr0 - eps;
            // Adding 2 includes both ends of the run, so there are always at least two rails per
            // side face.
            int numberOfRailsY = MathPlus.RoundDown<int>((innerConcreteSpanLessCCY - 0.1) / spacingTarget) + 2;
            // This is the first (top) rail, y/2 + r − eps. Stepping down numberOfRailsY − 1
            // spacings ends exactly at −y/2 − sr0.
            double yCCCC = model.y / 2 + model.EdgeX.r - eps;
            // For example, with y = 300, sr0 = 30, r = 100 and dm = 20, the span is 415 and
            // (414.9)/30 gives 13 + 2 = 15 rails. The spacing is 415/14 ≈ 29.64, running from 235
            // down to −180.
            double nominalSpacingInYDirLessCC = innerConcreteSpanLessCCY / (numberOfRailsY - 1);
            for (int i = 0; i < numberOfRailsY; i++)
            {
                Vector2D pos = new Vector2D(-model.x / 2, yCCCC - nominalSpacingInYDirLessCC * i);
                Vector2D pos1 = new Vector2D(model.x / 2, yCCCC - nominalSpacingInYDirLessCC * i);
                // Each y position yields a mirrored pair: pos on the −x face facing 180 and pos1
                // on the +x face facing 0. Both always get the same type.
                if (hasYDiff == true)
                {
                    // On the side faces, a narrowing in y is handled in the same way as the x
                    // case: rails inside ±(yCC − y1CC) are marked ConstructiveRail or left out.
                    if (pos.Y <= 0 + eps2 && pos.Y <= -yCC + y1CC + eps2 || pos.Y >= 0 - eps2 && pos.Y >= yCC - y1CC - eps2)
                    {
                        list.Add(new PositionAndDirection(pos, 180)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                        list.Add(new PositionAndDirection(pos1, 0)
                        {
                            IsTypeOf = EPositionAndDirection.MainRail
                        });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed == true)
                    {
                        list.Add(new PositionAndDirection(pos, 180)
                        {
                            IsTypeOf = EPositionAndDirection.ConstructiveRail
                        });
                        list.Add(new PositionAndDirection(pos1, 0)
                        {
                            IsTypeOf = EPositionAndDirection.ConstructiveRail
                        });
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(pos, 180)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                    list.Add(new PositionAndDirection(pos1, 0)
                    {
                        IsTypeOf = EPositionAndDirection.MainRail
                    });
                }
            }
            // The list is returned unsorted. The caller adds gap points and sorts.
            return list;
        }
    }
}
