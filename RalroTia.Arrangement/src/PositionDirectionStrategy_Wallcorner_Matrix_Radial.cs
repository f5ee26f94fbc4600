/*
 * Computes rail positions and directions for a column standing in an internal wall corner. The
 * area is square, because both axes use the same LengthOfInfluence. Main rails run along two
 * edges, a fan of rails sits at the corner where those edges meet, and gap points mark the ends of
 * flat sections. Only the top-left corner is computed directly. Each other corner reorders the 3x3
 * rail-count matrix and, where the result is mirrored, briefly negates the edge angles. It then
 * reuses the top-left routine and mirrors or rotates the entries into place. The arrangementMatrix
 * field is shared state that each corner method overwrites before the top-left routine reads it.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using SellaVia.Math;

using RalroTia.Contracts;


namespace RalroTia.Arrangement
{
    /// <summary>
    /// Wall-corner variant of the rectangular radial matrix strategy. Edge rail counts and the
    /// corner fan count are read from arrangementMatrix cells, not computed from geometry.
    /// </summary>
    internal class PositionDirectionStrategy_Wallcorner_Matrix_Radial : PositionDirectionStrategy_Rectangular_Base_Matrix_Radial
    {
        public PositionDirectionStrategy_Wallcorner_Matrix_Radial(IArrangementModel model, double angle, int secondaryRailCount)
            : base(model, angle, secondaryRailCount)
        {
            // Copies OrthoMatrix cell by cell in its own order, which is the layout the top-left
            // routine expects. The other corner methods replace this copy with a reordered one.
            arrangementMatrix = new int[,]{ { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] },
                                            { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
                                            { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] } };
        }


        /// <summary>
        /// Returns null unless the model is a wall-corner column whose two edges are both set and
        /// have one of the four sign combinations handled below.
        /// </summary>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            if (m_model == null || m_model.EdgeType != EColumnLocation.WallCorner)
                return null;

            // X positive with Y negative is the top-left case. It is the only path that asks the
            // top-left routine for opening gap points directly; the other paths add them after
            // transforming.
            if (m_model.EdgeX != null && m_model.EdgeY != null &&
                m_model.EdgeX.Direction == EMathDirection.Positive &&
                m_model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePositionAndDirection_CornerTopLeft(true);

            if (m_model.EdgeX != null && m_model.EdgeY != null &&
                m_model.EdgeX.Direction == EMathDirection.Positive &&
                m_model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePositionAndDirection_CornerTopRight();

            if (m_model.EdgeY != null && m_model.EdgeX != null &&
                m_model.EdgeX.Direction == EMathDirection.Negative &&
                m_model.EdgeY.Direction == EMathDirection.Negative)
                return CreatePositionAndDirection_CornerBottomLeft();

            if (m_model.EdgeY != null && m_model.EdgeX != null &&
                m_model.EdgeX.Direction == EMathDirection.Negative &&
                m_model.EdgeY.Direction == EMathDirection.Positive)
                return CreatePositionAndDirection_CornerBottomRight();

            return null;
        }


        /// <summary>
        /// Builds the list in the top-left frame: a diagonal gap point at (-x, y), rails on the
        /// bottom edge y = -L/2 pointing down (270) and on the right edge x = +L/2 pointing right
        /// (0), the corner fan, then gap points. The model must also be an
        /// IColumnInternalCornerModel, because every length is read through m.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft(bool withGrapPointsForOpenings)
        {
            IColumnInternalCornerModel m = m_model as IColumnInternalCornerModel;
            List<IPositionAndDirection> list = new List<IPositionAndDirection>();
            // Tolerance used in the flat-zone comparisons below so that rails sitting exactly on a
            // zone border count as inside it.
            double epsilon = 0.00001;

            double lengthOfInfluenceX = m.LengthOfInfluence;
            double reducedLengthOfInfluenceX = m.ReducedLengthOfInfluence;

            double lengthOfInfluenceY = m.LengthOfInfluence;
            double reducedLengthOfInfluenceY = m.ReducedLengthOfInfluence;

            double x = lengthOfInfluenceX / 2;
            double y = lengthOfInfluenceY / 2;

            double x1 = reducedLengthOfInfluenceX / 2;
            double y1 = reducedLengthOfInfluenceY / 2;

            // Width of the flat section, the part of the full length not covered by the reduced
            // length. For example, L = 1000 and reduced = 600 give a flat of 400.
            double xFlat = Math.Abs(lengthOfInfluenceX - reducedLengthOfInfluenceX);
            double yFlat = Math.Abs(lengthOfInfluenceY - reducedLengthOfInfluenceY);

            bool hasFlatX = xFlat > 0.0001;
            bool hasFlatY = yFlat > 0.0001;


            // Bottom-edge rails use row1 for their count, but their spacing uses row, the larger
            // of row1 and the opposite edge's count. The right edge does the same with column1 and
            // column2, so the spacing matches the denser side.
            int column = arrangementMatrix[0, 1];
            int row1 = arrangementMatrix[2, 1];
            int row = Math.Max(column, row1);
            int row2 = arrangementMatrix[1, 0];
            int column1 = arrangementMatrix[1, 2];
            int column2 = Math.Max(row2, column1);

            // Shortfall of the edge distance r below half a hex line plus the minimum axial rail
            // distance, or 0 when r is large enough. For example, r = 10, thickness 4 and minimum
            // 15 give 10 - 2 - 15 = -7, so the value is 7.
            double xInhalt = Math.Abs(Math.Min(0, ((IGeometryModel)m).EdgeX.r - ArrangementElementsThickOfHexLinesInMM / 2 - minAxialdistanceOfRailFromEdge));
            double yInhalt = Math.Abs(Math.Min(0, ((IGeometryModel)m).EdgeY.r - ArrangementElementsThickOfHexLinesInMM / 2 - minAxialdistanceOfRailFromEdge));

            // Spacing across the span that remains after the shortfall. With L = 1000, yInhalt = 7
            // and row = 3, the step is 496.5 and the rails sit at x = -493, 3.5 and 500, the last
            // one on the corner. A count of 1 or less gives step 0 and base 0, so a single rail is
            // centred.
            double xStepSize = row > 1 ? (lengthOfInfluenceX - yInhalt) / (row - 1) : 0;
            double yStepSize = column2 >1 ? (lengthOfInfluenceY - xInhalt) / (column2-1) : 0;

            // yInhalt moves the bottom rails' start away from the left end. xInhalt only shortens
            // the right edge's span, so its rails run from -L/2 up to L/2 - xInhalt.
            double x_base = row > 1 ? -x + yInhalt : 0;
            double y_base = column2 > 1 ? -y : 0;

            Vector2D vec = null;
            IPositionAndDirection pos = null;

            // Gap point at the opposite corner with a diagonal direction of 135 degrees.
            pos = new PositionAndDirection( /*Position*/ new Vector2D(-x, y), /*Direction*/ 135) { IsTypeOf = EPositionAndDirection.GapPoint };
            list.Add(pos);

            for (int i = 0; i < row1; i++)
            {
                //position of saussage
                vec = new Vector2D(x_base + i * xStepSize, -y);

                // When there is a flat, only rails within half the reduced length of either end
                // are main rails. With L = 1000 and reduced = 600, that means x <= -200 or x >=
                // 200. Rails in the middle become constructive rails when further rails are
                // allowed, and are dropped otherwise.
                if (hasFlatX)
                {
                    //flat for saussages made...
                    if ((vec.X <= 0 + epsilon && vec.X <= -x + y1 + epsilon) || ((vec.X >= 0 - epsilon) && vec.X >= x - y1 - epsilon))
                    {
                        list.Add(new PositionAndDirection(/*Position*/ vec, /*Direction*/ 270 + 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(/*Position*/ vec, /*Direction*/ 270 + 0) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                }
                else
                {
                    // Without a flat, every computed position becomes a main rail.
                    list.Add(new PositionAndDirection(/*Position*/ vec, /*Direction*/ 270 + 0) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }

            // Same classification as the bottom edge but along Y. x1 and y1 are equal because both
            // come from the same reduced length.
            for (int i = 0; i < column1; i++)
            {
                //position of rail position
                vec = new Vector2D(x, y_base + i * yStepSize);

                if (hasFlatY)
                {
                    //flat for saussages made...
                    if ((vec.Y <= 0 + epsilon && vec.Y <= -y + x1 + epsilon) || ((vec.Y >= 0 - epsilon) && vec.Y >= y - x1 - epsilon))
                    {
                        list.Add(new PositionAndDirection(/*Position*/ vec, /*Direction*/ 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else
                    {
                        if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                        {
                            list.Add(new PositionAndDirection(/*Position*/ vec, /*Direction*/ 0) { IsTypeOf = EPositionAndDirection.ConstructiveRail });
                        }
                    }
                }
                else
                {
                    list.Add(new PositionAndDirection(/*Position*/ vec, /*Direction*/ 0) { IsTypeOf = EPositionAndDirection.MainRail });
                }

            }
            // Adds the fan at (x, -y). It must run after both edge loops, because it searches the
            // list for the edge rails nearest the corner.
            AddConerElements_BottomRight(list);

            //position of grap points
            CreateGrapPoint(list, false, true, true, true, withGrapPointsForOpenings);

            //sort
            list.Sort();
            // Gap points for all four edges are added, because each edge is named by at least one
            // of the passed flags. The list is sorted after they are added.
            return list;
        }


        /// <summary>
        /// Mirrors the top-left result across the Y axis. The matrix columns are swapped first so
        /// that the counts follow the mirror.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // The edge angles are negated around the top-left call because a mirror reverses the
            // sense of rotation, and they are restored right after it.
            arrangementMatrix = new int[,]{ { matrixArrangementModel.OrthoMatrix[0, 2], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 0] },
                                {matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 0] },
                                { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 0] } };

            //verdrehe!!!
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            //calculate position+direction using the topleft corner

            List<IPositionAndDirection> tmpList = CreatePositionAndDirection_CornerTopLeft(false);

            //turn back!
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            //transform the matrix, so it corresponds to the topright corner
            System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix(-1, 0, 0, 1, 0, 0);
            if (tmpList == null)
                return null;
            // Applies the X mirror to each entry's position and direction vector, so the
            // bottom/right layout becomes bottom/left.
            foreach (IPositionAndDirection posAndDir in tmpList)
            {
                matrix.TransformVector2D(posAndDir.Position);
                matrix.TransformVector2D((Vector2D)posAndDir.Direction);
            }

            //position of grap points for openings
            CreateGrapPointForOpenings(tmpList);


            //sort
            tmpList.Sort();

            return tmpList;
        }

        /// <summary>
        /// Mirrors the top-left result across the X axis. Matrix rows 0 and 2 are swapped so the
        /// counts follow the mirror, and the angles are negated for the same reason as in the
        /// top-right case.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            arrangementMatrix = new int[,]{ { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] },
                                        { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
                                        { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] } };

            //verdrehe!!!
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;
            //calculate position+direction using the topleft corner

            List<IPositionAndDirection> tmpList = CreatePositionAndDirection_CornerTopLeft(false);

            //turn back!
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            //transform the matrix, so it corresponds to the bottomleft corner
            System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix(1, 0, 0, -1, 0, 0);
            if (tmpList == null)
                return null;
            foreach (IPositionAndDirection posAndDir in tmpList)
            {
                matrix.TransformVector2D(posAndDir.Position);
                matrix.TransformVector2D((Vector2D)posAndDir.Direction);
            }

            //position of grap points for openings
            CreateGrapPointForOpenings(tmpList);

            //sort
            tmpList.Sort();

            return tmpList;
        }

        /// <summary>
        /// Swaps both rows and columns of the matrix and applies a 180-degree rotation. Unlike the
        /// mirrored cases, this one does not negate the angles, because a rotation keeps the sense
        /// of rotation.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            arrangementMatrix = new int[,]{ { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 0] },
                                        { matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 0] },
                                        { matrixArrangementModel.OrthoMatrix[0, 2], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 0] } };

            //calculate position+direction using the topleft corner

            List<IPositionAndDirection> tmpList = CreatePositionAndDirection_CornerTopLeft(false);

            //transform the matrix, so it corresponds to the bottomright corner
            System.Windows.Media.Matrix matrix = new System.Windows.Media.Matrix(-1, 0, 0, -1, 0, 0);
            if (tmpList == null)
                return null;
            foreach (IPositionAndDirection posAndDir in tmpList)
            {
                matrix.TransformVector2D(posAndDir.Position);
                matrix.TransformVector2D((Vector2D)posAndDir.Direction);
            }

            //position of grap points for openings
            CreateGrapPointForOpenings(tmpList);

            //sort
            tmpList.Sort();

            return tmpList;
        }


        /// <summary>
        /// Places n rails at the bottom-right corner point, fanned between straight down (270) and
        /// straight right (360). With n = 0, no fan rails and no secondary rails are added.
        /// </summary>
        protected override void AddConerElements_BottomRight(List<IPositionAndDirection> list)
        {
            //number of rails to handel
            int n = arrangementMatrix[2, 2];
            if (n == 0)
                return;

            // Uses the full length, not the reduced one, so the fan sits exactly on the corner of
            // the square.
            IColumnInternalCornerModel m = m_model as IColumnInternalCornerModel;
            double lengthOfInfluenceX = m.LengthOfInfluence;

            double lengthOfInfluenceY = m.LengthOfInfluence;

            Vector2D pos = new Vector2D(lengthOfInfluenceX / 2, -lengthOfInfluenceY / 2);

            // Splits the quarter turn into n + 1 equal gaps. For example, n = 2 gives 30-degree
            // steps and directions of 300 and 330.
            double angleStep = 90.0 / (n + 1);
            double eps = 10;

            // tmpL is the bottom-edge rail nearest the corner: within 10 of the bottom, pointing
            // straight down, with the largest X. tmpR is the right-edge rail with the smallest Y
            // that is within 10 of the right side and points right.
            IPositionAndDirection tmpL = list.Where(p => p.Position.Y < -lengthOfInfluenceY / 2 + eps
                && Math.Abs(((Vector2D)p.Direction).X) < 0.001
                && ((Vector2D)p.Direction).Y < 0).OrderByDescending(p => p.Position.X).FirstOrDefault();
            IPositionAndDirection tmpR = list.Where(p => p.Position.X > lengthOfInfluenceX / 2 - eps
                && ((Vector2D)p.Direction).X > 0 && Math.Abs(((Vector2D)p.Direction).Y) < 0.001).OrderBy(p => p.Position.Y).FirstOrDefault();

            // Each new fan rail is linked by secondary rails to the previous one, starting from
            // tmpL. The final call after the loop links the last fan rail to tmpR.
            for (int i = 1; i <= n; i++)
            {
                PositionAndDirection posAndDir = new PositionAndDirection( /*Position*/ pos, /*Direction*/ 270.0 + angleStep * i);
                list.Add((IPositionAndDirection)posAndDir);
                InsertSecondaryRails(list, tmpL, posAndDir, pos, 0);
                tmpL = posAndDir;
            }

            InsertSecondaryRails(list, tmpL, tmpR, pos, 0);
        }

        /// <summary>
        /// Adds two gap points at the ends of each flat section, on the edges selected by the
        /// flags. Each edge is selected by either of its two adjacent corners.
        /// </summary>
        protected override void CreateGrapPoint(List<IPositionAndDirection> list, bool rightTop, bool leftTop, bool leftBottom, bool rightBottom, bool withGrapPointsForOpenings)
        {
            IColumnInternalCornerModel m = m_model as IColumnInternalCornerModel;

            double lengthOfInfluenceX = m.LengthOfInfluence;
            double reducedLengthOfInfluenceX = m.ReducedLengthOfInfluence;

            double lengthOfInfluenceY = m.LengthOfInfluence;
            double reducedLengthOfInfluenceY = m.ReducedLengthOfInfluence;

            double halfOfInfluenceX = lengthOfInfluenceX / 2.0;
            double halfOfInfluenceY = lengthOfInfluenceY / 2.0;

            // A flat of 400 (L = 1000, reduced = 600) puts the gap points at ±200 along the edge.
            double flatX = Math.Abs(lengthOfInfluenceX - reducedLengthOfInfluenceX);
            double flatY = Math.Abs(lengthOfInfluenceY - reducedLengthOfInfluenceY);

            //flat?
            bool hasFlatX = flatX > 0.0001;
            bool hasFlatY = flatY > 0.0001;

            // Top edge, direction 90.
            if (hasFlatX && (rightTop || leftTop))
            {
                list.Add(new PositionAndDirection(/*Position*/ new Vector2D(flatX / 2.0, halfOfInfluenceY), /*Direction*/ 90) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(/*Position*/ new Vector2D(-flatX / 2.0, halfOfInfluenceY), /*Direction*/ 90) { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            // Left edge, direction 180, at ±flatY/2 on y.
            if (hasFlatY && (leftTop || leftBottom))
            {
                list.Add(new PositionAndDirection(/*Position*/ new Vector2D(-halfOfInfluenceX, flatY / 2.0), /*Direction*/ 180) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(/*Position*/ new Vector2D(-halfOfInfluenceX, -flatY / 2.0), /*Direction*/ 180) { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            // Bottom edge, direction 270.
            if (hasFlatX && (leftBottom || rightBottom))
            {
                list.Add(new PositionAndDirection(/*Position*/ new Vector2D(-flatX / 2.0, -halfOfInfluenceY), /*Direction*/ 270) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(/*Position*/ new Vector2D(flatX / 2.0, -halfOfInfluenceY), /*Direction*/ 270) { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            // Right edge, direction 0.
            if (hasFlatY && (rightBottom || rightTop))
            {
                list.Add(new PositionAndDirection(/*Position*/ new Vector2D(halfOfInfluenceX, -flatY / 2.0), /*Direction*/ 0) { IsTypeOf = EPositionAndDirection.GapPoint });
                list.Add(new PositionAndDirection(/*Position*/ new Vector2D(halfOfInfluenceX, flatY / 2.0), /*Direction*/ 0) { IsTypeOf = EPositionAndDirection.GapPoint });
            }

            // The mirrored corners pass false here and add opening gap points themselves after
            // transforming.
            if (withGrapPointsForOpenings)
                CreateGrapPointForOpenings(list);

        }
    }
}
