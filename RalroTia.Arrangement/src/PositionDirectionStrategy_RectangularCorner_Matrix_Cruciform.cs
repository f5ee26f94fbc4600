/*
 * Builds the list of rail positions and directions for a rectangular column at a corner, in a
 * cruciform pattern whose rail counts come from a 3×3 matrix copied from the arrangement model's
 * OrthoMatrix. Only the top-left case is computed directly. The other three corners permute the
 * matrix rows or columns, run the top-left builder, and mirror every position and direction with a
 * WPF Matrix. The corner is picked from the signs of EdgeX and EdgeY, and AddSecondaryRails uses
 * the same dispatch and mirroring to append rails beyond the column ends. The arrangementMatrix
 * field is shared state: each mirrored corner overwrites it before the build, and the top-left
 * builder reads it as it stands.
 */
using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;
using System.Windows.Media;

namespace RalroTia.Arrangement
{
    /// <summary>
    /// 十字形
    /// </summary>
    class PositionDirectionStrategy_RectangularCorner_Matrix_Cruciform : PositionDirectionStrategy_Rectangular_Base_Matrix_Radial
    {
        #region Constructor

        public PositionDirectionStrategy_RectangularCorner_Matrix_Cruciform(IArrangementModel model) : base(model, 0, 0)
        {
            // Copies the 3×3 OrthoMatrix unpermuted, which is the orientation the top-left build
            // reads. The top-left path does not reset this field, so it keeps whatever permutation
            // a mirrored corner last wrote into it.
            arrangementMatrix = new[,] { { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] },
                                         { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
                                         { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] }};
        }

        #endregion


        #region Methods -  Utility


        /// <summary>
        /// Create position pointers
        /// </summary>
        /// <returns></returns>
        public override List<IPositionAndDirection> CreatePositionAndDirection()
        {
            // A null model or any location other than Corner yields null rather than an empty
            // list, so callers must handle null.
            if (m_model is null || m_model.EdgeType != EColumnLocation.Corner)
                return null;

            // Positive X with negative Y is top-left. It is the only case built directly and the
            // only one that asks the builder itself for opening grab points.
            if (m_model.EdgeX != null && m_model.EdgeY != null && (m_model.EdgeX.Direction == EMathDirection.Positive &&
                                                                   m_model.EdgeY.Direction == EMathDirection.Negative))
                return CreatePositionAndDirection_CornerTopLeft(true);

            // Positive X and positive Y: top-right, a mirror of the top-left build across the Y
            // axis.
            if (m_model.EdgeX != null && m_model.EdgeY != null && (m_model.EdgeX.Direction == EMathDirection.Positive &&
                                                                   m_model.EdgeY.Direction == EMathDirection.Positive))
                return CreatePositionAndDirection_CornerTopRight();

            // Negative X and negative Y: bottom-left, a mirror of the top-left build across the X
            // axis.
            if (m_model.EdgeY != null && m_model.EdgeX != null && (m_model.EdgeX.Direction == EMathDirection.Negative &&
                                                                   m_model.EdgeY.Direction == EMathDirection.Negative))
                return CreatePositionAndDirection_CornerBottomLeft();

            // Negative X and positive Y: bottom-right, the top-left build mirrored on both axes.
            if (m_model.EdgeY != null && m_model.EdgeX != null && (m_model.EdgeX.Direction == EMathDirection.Negative &&
                                                                   m_model.EdgeY.Direction == EMathDirection.Positive))
                return CreatePositionAndDirection_CornerBottomRight();
            // Reached when either edge is null or the two directions form none of the listed
            // pairs.
            return null;
        }


        /// <summary>
        /// Builds the top-left layout in order: a gap point at the corner, then rails on the top,
        /// left, bottom and right sides placed on grids derived from arrangementMatrix. The list
        /// then goes to CreateGrapPoint and is sorted. The mirrored corners call this with
        /// withGrapPointsForOpenings false.
        /// </summary>
        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopLeft(bool withGrapPointsForOpenings)
        {
            // The cast uses as, so the model must implement IColumnRectangleModel. The lengths x,
            // y, x1, y1 and the edge values r all come from it.
            var posdir = m_model as IColumnRectangleModel;
            var listPositionAndDirection = new List<IPositionAndDirection>();
            // Tolerance for the end-zone comparisons below, so a rail computed to lie exactly on a
            // zone boundary is not dropped by rounding error.
            double epsiloLimit = 0.00001;

            var halfX = posdir.x / 2;
            var halfY = posdir.y / 2;

            // Half of x1 and y1 sets the width of the zone measured inward from each end of a
            // side, used when that side is cut.
            var cutx = posdir.x1 / 2;
            var cuty = posdir.y1 / 2;

            var diffLengthX = System.Math.Abs(posdir.x - posdir.x1);
            var diffLengthY = System.Math.Abs(posdir.y - posdir.y1);

            // A side counts as cut only when its two lengths differ by more than 0.0001; otherwise
            // every rail on it is added unfiltered. Example: x = 400 and x1 = 100 give diffLengthX
            // = 300, so the top and bottom are filtered.
            var cutofxlength = diffLengthX > 0.0001 ? true : false;
            var cutofylength = diffLengthY > 0.0001 ? true : false;

            var arrangeCount_X_Top = arrangementMatrix[0, 1];     //上側でN字配置される場合に　横方向に必要なアンカー数
            var arrangeCount_X_Bottom = arrangementMatrix[2, 1];   //下側でv字配置される場合に　横方向に必要なアンカー数
            // X spacing uses the larger of the top and bottom counts, so both sides share one
            // pitch and a side with fewer rails takes only the first positions of that grid.
            // Example: top 3 and bottom 2 on x = 400 with no offset give a pitch of 200. The top
            // rails sit at -200, 0 and 200, and the bottom rails at -200 and 0.
            var arrangeCount_X = System.Math.Max(arrangeCount_X_Top, arrangeCount_X_Bottom);

            int arrangeCount_Y_Left = arrangementMatrix[1, 0];      //左側でV字配置される場合に　縦方向に必要なアンカー数
            int arrangeCount_Y_Right = arrangementMatrix[1, 2];     //右側でΛ字配置される場合に　縦方向に必要なアンカー数　
            int arrangeCount_Y = System.Math.Max(arrangeCount_Y_Left, arrangeCount_Y_Right);//max of all

            // Each offset is how far r falls short of bL/2 plus minAxialdistanceOfRailFromEdge,
            // and 0 when it does not fall short. Example: with bL/2 = 20 and a minimum of 50, r =
            // 100 gives 0 and r = 40 gives 30. The left offset comes from EdgeX and the top offset
            // from EdgeY.
            var axialDistanceRail_Left = System.Math.Abs(System.Math.Min(0, posdir.EdgeX.r - (bL / 2) - minAxialdistanceOfRailFromEdge));
            var axialDistanceRail_Top = System.Math.Abs(System.Math.Min(0, posdir.EdgeY.r - (bL / 2) - minAxialdistanceOfRailFromEdge));
            // The pitch splits the length left after the offset into count - 1 gaps. A count of 0
            // or 1 gives a pitch of 0 instead of dividing by zero.
            var changeOfAxialDistanceRail_X = (arrangeCount_X - 1) > 0 ? (posdir.x - axialDistanceRail_Top) / (arrangeCount_X - 1) : 0;
            var changeOfAxialDistanceRail_Y = (arrangeCount_Y - 1) > 0 ? (posdir.y - axialDistanceRail_Left) / (arrangeCount_Y - 1) : 0;

            // A single rail sits at 0, the middle of the side. Otherwise the top and bottom rails
            // start at the left end shifted by the top offset, while the left and right rails
            // start at -halfY with no offset.
            var startValueQ2 = arrangeCount_X == 1 ? 0 : (-halfX + axialDistanceRail_Top);
            var startValueQ3 = arrangeCount_Y == 1 ? 0 : -halfY;

            Vector2D position = null;

            //Center-Center
            IPositionAndDirection posCenterCenter = new PositionAndDirection(new Vector2D(-halfX, halfY), 135) { IsTypeOf = EPositionAndDirection.GapPoint };
            // The gap point sits at (-halfX, halfY), a corner of the rectangle, and faces 135
            // degrees, halfway between the top side's 90 and the left side's 180. It is always the
            // first entry before sorting.
            listPositionAndDirection.Add(posCenterCenter);

            #region Quadrant-2
            //top
            if (arrangeCount_X_Top > 0)
            {
                // Both values come from m_ArrangementModel cast with as, so that model must
                // implement IEC2MatrixArrangementModel here.
                var aS = (m_ArrangementModel as IEC2MatrixArrangementModel).sr;
                var aS0 = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;
                // Estimates how many anchors fit along EdgeX.r. Subtract half of (minimum distance
                // + bL/2), subtract 2·sr0, divide by sr, then add 1. Example: r = 300, minimum 50,
                // bL/2 = 20, sr0 = 60 and sr = 50 give (300 - 35 - 120)/50 + 1 = 3.9 before
                // RoundDown.
                int maxAnchorAboveHalf = MathPlus.RoundDown<int>((((posdir.EdgeX.r - ((minAxialdistanceOfRailFromEdge + bL / 2) / 2)) - 2 * aS0) / aS) + 1);

                // Top rails are added only when more than one anchor fits. Otherwise the whole top
                // side is skipped, even when the matrix asks for rails.
                if (maxAnchorAboveHalf > 1)
                {
                    for (int i = 0; i < arrangeCount_X_Top; i++)
                    {
                        position = new Vector2D(startValueQ2 + i * changeOfAxialDistanceRail_X, halfY);

                        if (cutofxlength)
                        {
                            // A rail counts as an end rail when it lies within cutx of either end.
                            // Example: x = 400 and x1 = 100 give halfX = 200 and cutx = 50, so X ≤
                            // -150 or X ≥ 150 passes. Of -200, 0 and 200, only 0 fails both tests.
                            if ((position.X <= (0 + epsiloLimit) && position.X <= (-halfX + cutx + epsiloLimit)) ||
                                (position.X >= (0 - epsiloLimit) && position.X >= (halfX - cutx - epsiloLimit)))
                            {
                                // Every top rail faces 90 degrees and carries the anchor limit and
                                // the IsBetweenEdgeAndColumn mark.
                                listPositionAndDirection.Add(new PositionAndDirection(position, 90) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalf, IsBetweenEdgeAndColumn = true });
                            }
                            else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            {
                                // A middle rail gets the same entry as an end rail here, so on the
                                // top side IsFutherRailsAllowed only decides whether middle rails
                                // exist at all.
                                listPositionAndDirection.Add(new PositionAndDirection(position, 90) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalf, IsBetweenEdgeAndColumn = true });
                            }
                        }
                        else
                        {
                            // On an uncut side, every computed position is kept.
                            listPositionAndDirection.Add(new PositionAndDirection(position, 90) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalf, IsBetweenEdgeAndColumn = true });
                        }
                    }
                }
            }
            #endregion


            #region Quadrant-3
            //Left
            if (arrangeCount_Y_Left > 0)
            {
                //maximum position of anchor from edges to fit another anchor : divide by 2 to get the intermediate distance between position of two anchor
                var aS = (m_ArrangementModel as IEC2MatrixArrangementModel).sr;
                var aS0 = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;
                // Same estimate as for the top, but from EdgeY.r; with the example numbers it
                // again gives 3.9 before rounding.
                int maxAnchorAboveHalf = MathPlus.RoundDown<int>((((posdir.EdgeY.r - ((minAxialdistanceOfRailFromEdge + bL / 2) / 2)) - 2 * aS0) / aS) + 1);

                // As on the top, a count of 1 or less drops the whole left side.
                if (maxAnchorAboveHalf > 1)
                {
                    // The loop runs arrangeCount_Y_Left times, so the left side gets the rail
                    // count its matrix entry asks for.
                    for (int i = 0; i < arrangeCount_Y_Left; i++)
                    {
                        // Left rails lie on x = -halfX, climb from startValueQ3 by the Y pitch,
                        // and face 180 degrees.
                        position = new Vector2D(-halfX, startValueQ3 + i * changeOfAxialDistanceRail_Y);

                        if (cutofylength)
                        {
                            // Same end-zone test as on the top, applied to Y with cuty.
                            if ((position.Y <= (0 + epsiloLimit) && position.Y <= (-halfY + cuty + epsiloLimit)) ||
                                (position.Y >= (0 - epsiloLimit) && position.Y >= (halfY - cuty - epsiloLimit)))
                            {
                                listPositionAndDirection.Add(new PositionAndDirection(position, 180) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalf, IsBetweenEdgeAndColumn = true });
                            }
                            else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                            {
                                // As on the top, middle rails match end rails when further rails
                                // are allowed.
                                listPositionAndDirection.Add(new PositionAndDirection(position, 180) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalf, IsBetweenEdgeAndColumn = true });
                            }
                        }
                        else
                        {
                            listPositionAndDirection.Add(new PositionAndDirection(position, 180) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalf, IsBetweenEdgeAndColumn = true });
                        }
                    }
                }
            }
            #endregion

            #region Quadrant-4
            //bottom
            for (int i = 0; i < arrangeCount_X_Bottom; i++)
            {
                // Bottom rails have no anchor-count gate. One is placed for each count in the
                // matrix, on y = -halfY facing 270, using the same X grid as the top.
                position = new Vector2D(startValueQ2 + i * changeOfAxialDistanceRail_X, -halfY);

                if (cutofxlength)
                {
                    if ((position.X <= (0 + epsiloLimit) && position.X <= (-halfX + cutx + epsiloLimit)) ||
                        (position.X >= (0 - epsiloLimit) && position.X >= (halfX - cutx - epsiloLimit)))
                    {
                        // On a cut side, rails kept at the ends are MainRail. Extra
                        // middle rails, when they are allowed, are tagged EdgeSidePositionOnCircle
                        // instead.
                        listPositionAndDirection.Add(new PositionAndDirection(position, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        listPositionAndDirection.Add(new PositionAndDirection(position, 270) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle });
                    }
                }
                else
                {
                    // On an uncut bottom side, every rail is a MainRail.
                    listPositionAndDirection.Add(new PositionAndDirection(position, 270) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }
            #endregion


            #region Quadrant-1
            //right
            for (int i = 0; i < arrangeCount_Y_Right; i++)
            {
                // Right rails lie on x = halfX, use the same Y grid as the left side, and face 0
                // degrees. Like the bottom rails, they have no anchor-count gate.
                position = new Vector2D(halfX, startValueQ3 + i * changeOfAxialDistanceRail_Y);

                if (cutofylength)
                {
                    if ((position.Y <= (0 + epsiloLimit) && position.Y <= (-halfY + cuty + epsiloLimit)) ||
                        (position.Y >= (0 - epsiloLimit) && position.Y >= (halfY - cuty - epsiloLimit)))
                    {
                        // Tagging matches the bottom side: MainRail at the ends,
                        // EdgeSidePositionOnCircle for middle rails.
                        listPositionAndDirection.Add(new PositionAndDirection(position, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                    }
                    else if (m_model.ArrangementAdditionalProperties.IsFutherRailsAllowed)
                    {
                        listPositionAndDirection.Add(new PositionAndDirection(position, 0) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle });
                    }
                }
                else
                {
                    listPositionAndDirection.Add(new PositionAndDirection(position, 0) { IsTypeOf = EPositionAndDirection.MainRail });
                }
            }
            #endregion

            // The four flags are passed true. The last argument controls opening grab points and
            // is true only when this builder is called directly for top-left.
            CreateGrapPoint(listPositionAndDirection, true, true, true, true, withGrapPointsForOpenings);

            // Sorting uses the elements' own comparison, so the result need not keep the
            // side-by-side order in which rails were added.
            listPositionAndDirection.Sort();
            return listPositionAndDirection;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerTopRight()
        {
            // Reversing the columns swaps the left and right counts, so after the X mirror each
            // count lands back on its own side.
            arrangementMatrix = new[,] { { matrixArrangementModel.OrthoMatrix[0, 2], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 0] },
                                         { matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 0] },
                                         { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 0] }};

            // The edge angles are negated for the build and negated back afterwards, so the model
            // ends with the values it had.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            // Opening grab points are left out here and added after mirroring.
            var posdir = CreatePositionAndDirection_CornerTopLeft(false);

            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            // WPF Matrix(-1, 0, 0, 1, 0, 0) negates X and keeps Y, a mirror across the Y axis.
            Matrix flipHorizontal = new Matrix(-1, 0, 0, 1, 0, 0);

            if (posdir is null)
                return null;

            foreach (var p in posdir)
            {
                // Position and direction go through the same matrix, so each rail still faces
                // outward from its mirrored side.
                flipHorizontal.TransformVector2D(p.Position);
                flipHorizontal.TransformVector2D((Vector2D)p.Direction);
            }

            // Opening grab points are built from the mirrored list, in final coordinates.
            CreateGrapPointForOpenings(posdir);

            // Sorted again, since the earlier sort ran on the unmirrored coordinates.
            posdir.Sort();
            return posdir;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomLeft()
        {
            // Reversing the rows swaps the top and bottom counts, so after the Y mirror each count
            // ends on its own side.
            arrangementMatrix = new[,] { { matrixArrangementModel.OrthoMatrix[2, 0], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 2] },
                                         { matrixArrangementModel.OrthoMatrix[1, 0], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 2] },
                                         { matrixArrangementModel.OrthoMatrix[0, 0], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 2] }};

            // Same temporary angle negation as the top-right case.
            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            var posdir = CreatePositionAndDirection_CornerTopLeft(false);

            m_model.EdgeX.Angle *= -1;
            m_model.EdgeY.Angle *= -1;

            // Matrix(1, 0, 0, -1, 0, 0) keeps X and negates Y, mirroring the top-left layout
            // downward.
            Matrix rotate180 = new Matrix(1, 0, 0, -1, 0, 0);

            if (posdir is null)
                return null;

            foreach (var p in posdir)
            {
                rotate180.TransformVector2D(p.Position);
                rotate180.TransformVector2D((Vector2D)p.Direction);
            }

            CreateGrapPointForOpenings(posdir);

            posdir.Sort();
            return posdir;
        }

        private List<IPositionAndDirection> CreatePositionAndDirection_CornerBottomRight()
        {
            // Reverses both rows and columns. This corner does not negate the edge angles around
            // the build, unlike the other two mirrored corners.
            arrangementMatrix = new[,] { { matrixArrangementModel.OrthoMatrix[2, 2], matrixArrangementModel.OrthoMatrix[2, 1], matrixArrangementModel.OrthoMatrix[2, 0] },
                                         { matrixArrangementModel.OrthoMatrix[1, 2], matrixArrangementModel.OrthoMatrix[1, 1], matrixArrangementModel.OrthoMatrix[1, 0] },
                                         { matrixArrangementModel.OrthoMatrix[0, 2], matrixArrangementModel.OrthoMatrix[0, 1], matrixArrangementModel.OrthoMatrix[0, 0] }};

            var posdir = CreatePositionAndDirection_CornerTopLeft(false);

            // Matrix(-1, 0, 0, -1, 0, 0) negates both X and Y, a 180-degree rotation about the
            // origin.
            Matrix flipHorizontal = new Matrix(-1, 0, 0, -1, 0, 0);

            if (posdir is null)
                return null;

            foreach (var p in posdir)
            {
                flipHorizontal.TransformVector2D(p.Position);
                flipHorizontal.TransformVector2D((Vector2D)p.Direction);
            }

            CreateGrapPointForOpenings(posdir);

            posdir.Sort();
            return posdir;
        }

        /// <summary>
        /// Appends extra rails for the detected corner to the caller's list and re-sorts that list
        /// in place; nothing is returned.
        /// </summary>
        public void AddSecondaryRails(List<IPositionAndDirection> positionAndDirections, int secondaryRailCount, bool isAlternateSecondaryRails)
        {
            // Unlike CreatePositionAndDirection, a null model or a non-corner location leaves the
            // list untouched.
            if (m_model is null || m_model.EdgeType != EColumnLocation.Corner)
                return;

            // Starts empty, so when no corner case matches, AddRange adds nothing and the list is
            // only re-sorted.
            List<IPositionAndDirection> newPositions = new List<IPositionAndDirection>();

            // The same sign rules as in CreatePositionAndDirection choose the corner.
            if (m_model.EdgeX != null && m_model.EdgeY != null && (m_model.EdgeX.Direction == EMathDirection.Positive &&
                                                                    m_model.EdgeY.Direction == EMathDirection.Negative))
                newPositions = AddSecondaryRails_CornerTopLeft(secondaryRailCount, isAlternateSecondaryRails);

            if (m_model.EdgeX != null && m_model.EdgeY != null && (m_model.EdgeX.Direction == EMathDirection.Positive &&
                                                                   m_model.EdgeY.Direction == EMathDirection.Positive))
                newPositions = AddSecondaryRailsCornerTopRight(secondaryRailCount, isAlternateSecondaryRails);

            if (m_model.EdgeY != null && m_model.EdgeX != null && (m_model.EdgeX.Direction == EMathDirection.Negative &&
                                                                    m_model.EdgeY.Direction == EMathDirection.Negative))
                newPositions = AddSecondaryRails_CornerBottomLeft(secondaryRailCount, isAlternateSecondaryRails);

            if (m_model.EdgeY != null && m_model.EdgeX != null && (m_model.EdgeX.Direction == EMathDirection.Negative &&
                                                                  m_model.EdgeY.Direction == EMathDirection.Positive))
                newPositions = AddSecondaryRails_CornerBottomRight(secondaryRailCount, isAlternateSecondaryRails);

            positionAndDirections.AddRange(newPositions);
            positionAndDirections.Sort();
        }

        /// <summary>
        /// Computes secondary rails in the top-left orientation, placed beyond the ends of the
        /// longer side: first sr0 past the end, then sr apart. Nothing here reads
        /// arrangementMatrix.
        /// </summary>
        List<IPositionAndDirection> AddSecondaryRails_CornerTopLeft(int secondaryRailCount, bool isAlternateSecondaryRails)
        {
            var s_positionAndDirections = new List<IPositionAndDirection>();

            var model = m_model as IColumnRectangleModel;

            // Uses the same as-cast as the builder, so IEC2MatrixArrangementModel is required.
            double aS = (m_ArrangementModel as IEC2MatrixArrangementModel).sr;
            double aS0 = (m_ArrangementModel as IEC2MatrixArrangementModel).sr0;

            var halfX = model.x / 2;
            var halfY = model.y / 2;

            // Same anchor estimates as in the builder, from EdgeX.r and EdgeY.r.
            int maxAnchorAboveHalfInX = MathPlus.RoundDown<int>((((model.EdgeX.r - ((minAxialdistanceOfRailFromEdge + bL / 2) / 2)) - 2 * aS0) / aS) + 1);
            int maxAnchorAboveHalfInY = MathPlus.RoundDown<int>((((model.EdgeY.r - ((minAxialdistanceOfRailFromEdge + bL / 2) / 2)) - 2 * aS0) / aS) + 1);

            // When x ≥ y, including a square, rails extend past the left and right ends of the top
            // and bottom sides. Otherwise they extend past the top and bottom ends of the left and
            // right sides.
            if (model.x >= model.y)
            {
                //secondary REBARs direction with respect of ortho rebars
                if (maxAnchorAboveHalfInX > 1)
                {
                    // The top pair of loops runs only when more than one anchor fits along EdgeX.
                    for (int i = 0; i < secondaryRailCount; i++)
                    {
                        // With alternation, even indices are skipped, so only i = 1, 3, 5… produce
                        // rails. Example: secondaryRailCount 4 gives rails only for i = 1 and 3.
                        if (isAlternateSecondaryRails == true && i % 2 == 0)
                            continue;

                        // Example: halfX = 200, sr0 = 60 and sr = 100 give X = 260, 360, 460 for i
                        // = 0, 1, 2.
                        Vector2D secondaryREBAR1 = new Vector2D(halfX + aS0 + (i * aS), halfY);
                        s_positionAndDirections.Add(new PositionAndDirection(secondaryREBAR1, 90) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalfInX });
                    }

                    // Places the same distances on the negative X side; this loop runs
                    // maxAnchorAboveHalfInY times rather than secondaryRailCount.
                    for (int i = 0; i < maxAnchorAboveHalfInY; i++)
                    {
                        if (isAlternateSecondaryRails == true && i % 2 == 0)
                            continue;

                        Vector2D secondaryREBAR1 = new Vector2D(-(halfX + aS0 + (i * aS)), halfY);
                        s_positionAndDirections.Add(new PositionAndDirection(secondaryREBAR1, 90) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalfInX });
                    }
                }

                //below half column height
                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (isAlternateSecondaryRails == true && i % 2 == 0)
                        continue;

                    // Bottom rails to the right have no anchor gate, are tagged SecondaryRail with
                    // SubCategory 4, and face 270.
                    Vector2D secondaryREBAR1 = new Vector2D(halfX + aS0 + (i * aS), -halfY);
                    s_positionAndDirections.Add(new PositionAndDirection(secondaryREBAR1, 270) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 4 });
                }

                for (int i = 0; i < maxAnchorAboveHalfInY; i++)
                {
                    if (isAlternateSecondaryRails == true && i % 2 == 0)
                        continue;

                    Vector2D secondaryREBAR1 = new Vector2D(-(halfX + aS0 + (i * aS)), -halfY);
                    // Bottom rails to the left are tagged EdgeSidePositionOnCircle and carry no
                    // anchor limit.
                    s_positionAndDirections.Add(new PositionAndDirection(secondaryREBAR1, 270) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle });
                }
            }
            else//y > x
            {
                // For y > x the same scheme moves to the left and right sides, gated on the EdgeY
                // estimate.
                if (maxAnchorAboveHalfInY > 1)
                {
                    for (int i = 0; i < secondaryRailCount; i++)
                    {
                        if (isAlternateSecondaryRails == true && i % 2 == 0)
                            continue;

                        // Left rails below the bottom end, at Y = -(halfY + sr0 + i·sr), facing
                        // 180.
                        Vector2D secondaryREBAR1 = new Vector2D(-halfX, -(halfY + aS0 + (i * aS)));

                        s_positionAndDirections.Add(new PositionAndDirection(secondaryREBAR1, 180) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalfInY });
                    }

                    for (int i = 0; i < secondaryRailCount; i++)
                    {
                        if (isAlternateSecondaryRails == true && i % 2 == 0)
                            continue;

                        // Left rails above the top end, at the same distances.
                        Vector2D secondaryREBAR1 = new Vector2D(-halfX, +halfY + aS0 + (i * aS));
                        s_positionAndDirections.Add(new PositionAndDirection(secondaryREBAR1, 180) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle, maxAnchorCount = maxAnchorAboveHalfInY });
                    }
                }

                //below half column height
                for (int i = 0; i < secondaryRailCount; i++)
                {
                    if (isAlternateSecondaryRails == true && i % 2 == 0)
                        continue;

                    Vector2D secondaryREBAR1 = new Vector2D(halfX, -(halfY + aS0 + (i * aS)));
                    // Right rails below the bottom end are SecondaryRail with SubCategory 4, face
                    // 0, and have no anchor gate.
                    s_positionAndDirections.Add(new PositionAndDirection(secondaryREBAR1, 0) { IsTypeOf = EPositionAndDirection.SecondaryRail, SubCategory = 4 });
                }
                // Right rails above the top end; this loop runs maxAnchorAboveHalfInX times.
                for (int i = 0; i < maxAnchorAboveHalfInX; i++)
                {
                    if (isAlternateSecondaryRails == true && i % 2 == 0)
                        continue;

                    Vector2D secondaryREBAR1 = new Vector2D(halfX, halfY + aS0 + (i * aS));
                    s_positionAndDirections.Add(new PositionAndDirection(secondaryREBAR1, 0) { IsTypeOf = EPositionAndDirection.EdgeSidePositionOnCircle });
                }
            }

            // Returned unsorted; AddSecondaryRails sorts after merging.
            return s_positionAndDirections;
        }

        /// <summary>
        /// Top-right: the top-left set mirrored across the Y axis. Neither arrangementMatrix nor
        /// the edge angles are touched here.
        /// </summary>
        List<IPositionAndDirection> AddSecondaryRailsCornerTopRight(int secondaryRailCount, bool isAlternateSecondaryRails)
        {
            var s_positionAndDirections = AddSecondaryRails_CornerTopLeft(secondaryRailCount, isAlternateSecondaryRails);

            //flip horizontal
            Matrix flipHorizontal = new Matrix(-1, 0, 0, 1, 0, 0);

            if (s_positionAndDirections is null)
                return null;

            foreach (var p in s_positionAndDirections)
            {
                flipHorizontal.TransformVector2D(p.Position);
                flipHorizontal.TransformVector2D((Vector2D)p.Direction);
            }

            return s_positionAndDirections;
        }

        /// <summary>
        /// Bottom-left: the top-left set mirrored across the X axis.
        /// </summary>
        private List<IPositionAndDirection> AddSecondaryRails_CornerBottomLeft(int secondaryRailCount, bool isAlternateSecondaryRails)
        {
            var s_positionAndDirections = AddSecondaryRails_CornerTopLeft(secondaryRailCount, isAlternateSecondaryRails);

            // Matrix(1, 0, 0, -1, 0, 0) negates Y, mirroring the set downward.
            Matrix flipVertical = new Matrix(1, 0, 0, -1, 0, 0);

            if (s_positionAndDirections is null)
                return null;

            foreach (var p in s_positionAndDirections)
            {
                flipVertical.TransformVector2D(p.Position);
                flipVertical.TransformVector2D((Vector2D)p.Direction);
            }

            return s_positionAndDirections;
        }

        private List<IPositionAndDirection> AddSecondaryRails_CornerBottomRight(int secondaryRailCount, bool isAlternateSecondaryRails)
        {
            // Bottom-right: the top-left set mirrored on both axes.
            var s_positionAndDirections = AddSecondaryRails_CornerTopLeft(secondaryRailCount, isAlternateSecondaryRails);

            // Matrix(-1, 0, 0, -1, 0, 0) negates both coordinates, a 180-degree rotation.
            Matrix rotate180 = new Matrix(-1, 0, 0, -1, 0, 0);

            if (s_positionAndDirections is null)
                return null;

            foreach (var p in s_positionAndDirections)
            {
                rotate180.TransformVector2D(p.Position);
                rotate180.TransformVector2D((Vector2D)p.Direction);
            }

            return s_positionAndDirections;
        }

        #endregion
    }
}
