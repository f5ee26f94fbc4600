/*
 * Removes rails that would lie outside the slab next to a column at a slab edge, outer corner or
 * re-entrant corner. Each public entry point sets the shared concrete cover and then dispatches on
 * model.EdgeType to a private routine. That routine turns the column half-size, the edge distance
 * r and the cover into axis limits measured from the column centre, gathers every rail or position
 * beyond those limits, and removes them afterwards. At edges and outer corners, any endpoint past
 * any limit removes the rail. At re-entrant corners, only points lying past both limits at once,
 * inside the missing quadrant, are removed. The list overload works on position-and-direction
 * items and leaves gap points in place.
 */
namespace RalroTia.Arrangement
{
    using SellaVia.Math;
    using RalroTia.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    /// <summary>
    /// Method for implementation of strategy for delete rails outside the slab.
    /// </summary>
    internal class DeleteRailsOutsideSlabStrategy
    {
        /// <summary>
        /// Shared by every limit calculation below; both public entry points overwrite it before
        /// dispatching, so the limits always use the cover of the model passed in.
        /// </summary>
        private double concreteCover = 30;
        /// <summary>
        /// Method for delete rails outside the slab for rectangular column and rail or ic arrangement.
        /// </summary>
        public void DeleteRailsOutsideSlab(IGeometryModel model, Arrangement arrangement)
        {
            // Takes the smaller of the two covers but never less than 20; e.g. co 15 and cu 25
            // give 15, which is raised to 20.
            this.concreteCover = Math.Max(20, Math.Min(model.co, model.cu));

            // Only the three listed locations are handled; for any other EdgeType the arrangement
            // is left unchanged.
            switch (model.EdgeType)
            {
                case EColumnLocation.Edge:
                    this.DeleteRailsOutsideSlab_Edge(model, arrangement);
                    break;
                case EColumnLocation.Corner:
                    this.DeleteRailsOutsideSlab_Corner(model, arrangement);
                    break;
                case EColumnLocation.ReentrantCorner:
                    this.DeleteRailsOutsideSlab_ReentrantCorner(model, arrangement);
                    break;
            }
        }

        /// <summary>
        /// Method for delete rails outside the slab for GenericSection column and grap tool.
        /// </summary>
        public void DeleteRailsOutsideSlab(IGeometryModel model, List<IPositionAndDirection> list)
        {
            // Unlike the rail overload, no lower bound of 20 applies here: co 15 and cu 25 give a
            // cover of 15.
            this.concreteCover = Math.Min(model.co, model.cu);

            // Only re-entrant corners are filtered for this list; every other location returns it
            // untouched.
            switch (model.EdgeType)
            {
                case EColumnLocation.ReentrantCorner:
                    this.DeleteRailsOutsideSlab_ReentrantCorner(model, list);
                    break;
            }
        }

        /// <summary>
        /// Method for delete rails outside the slab for edge column and rail or ic arrangement.
        /// </summary>
        private void DeleteRailsOutsideSlab_Edge(IGeometryModel model, Arrangement arrangement)
        {
            // Every limit starts at the extreme double value so that a side without a slab edge
            // can never remove anything; only the one side picked below is tightened.
            double limitTop = double.MaxValue;
            double limitBottom = double.MinValue;
            double limitLeft = double.MinValue;
            double limitRight = double.MaxValue;

            // Limitation of the Case 3 for rectangular column.
            if (model.InnerPerimeterAdditionalProperties.EdgeX != null && model.InnerPerimeterAdditionalProperties.EdgeY == null && model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // Limit is half the column height plus the edge distance minus the cover, from the
                // column centre; e.g. Height 400, r 150, cover 30 give limitTop 200 + 150 - 30 =
                // 320, so a rail ending at Y 350 is removed. The branch is chosen from the
                // inner-perimeter edges but the value reads model.EdgeX, which must be non-null
                // whenever this branch is taken.
                limitTop = model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover;
            }
            else if (model.InnerPerimeterAdditionalProperties.EdgeX != null && model.InnerPerimeterAdditionalProperties.EdgeY == null && model.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                // Limitation of the Case 1 for rectangular column.
                limitBottom = -(model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover);
            }
            else if (model.InnerPerimeterAdditionalProperties.EdgeY != null && model.InnerPerimeterAdditionalProperties.EdgeX == null && model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // Limitation of the Case 4 for rectangular column.
                limitLeft = -(model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover);
            }
            else if (model.InnerPerimeterAdditionalProperties.EdgeY != null && model.InnerPerimeterAdditionalProperties.EdgeX == null && model.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                // Limitation of the Case 2 für rectangular column.
                limitRight = model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover;
            }

            // Rails to remove are gathered first and removed afterwards, so the list walked by
            // ForEach is not changed during the loop.
            List<IRail> toDeleteRails = new List<IRail>();

            arrangement.Rails.ForEach(rail =>
            {
                // A rail goes if either endpoint crosses any limit, so a rail that starts inside
                // but ends beyond the edge is removed as well.
                if (rail.StartPoint.Y > limitTop || rail.EndPoint.Y > limitTop ||
                    rail.StartPoint.Y < limitBottom || rail.EndPoint.Y < limitBottom ||
                    rail.StartPoint.X < limitLeft || rail.EndPoint.X < limitLeft ||
                    rail.StartPoint.X > limitRight || rail.EndPoint.X > limitRight)
                {
                    toDeleteRails.Add(rail);
                }
            });

            // Remove drops the first equal item each time, so every gathered rail leaves the
            // arrangement once.
            toDeleteRails.ForEach(rail =>
            {
                arrangement.Rails.Remove(rail);
            });
        }

        /// <summary>
        /// Method for delete rails outside the slab for corner column and rail or ic arrangement.
        /// </summary>
        private void DeleteRailsOutsideSlab_Corner(IGeometryModel model, Arrangement arrangement)
        {
            // Two limits are tightened here, one vertical and one horizontal. EdgeX chooses top or
            // bottom and EdgeY chooses right or left; if no direction pair matches, all limits
            // stay infinite and nothing is removed.
            double limitTop = double.MaxValue;
            double limitBottom = double.MinValue;
            double limitLeft = double.MinValue;
            double limitRight = double.MaxValue;

            // Limitation of the Case 3 for rectangular column.
            if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
            {
                // Same formula as for the edge column; e.g. Height 400, Width 300, both r 150,
                // cover 30 give limitTop 320 and limitLeft -(150 + 150 - 30) = -270.
                limitTop = model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover;
                limitLeft = -(model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover);
            }
            else if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
            {
                // Limitation of the Case 2 for rectangular column.
                limitTop = model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover;
                limitRight = model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover;
            }
            else if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
            {
                // Limitation of the Case 1 for rectangular column.
                limitBottom = -(model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover);
                // Bottom and left limits are negated because both lie on the negative side of the
                // column centre.
                limitLeft = -(model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover);
            }
            else if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
            {
                // Limitation of the Case 4 for rectangular column.
                limitBottom = -(model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover);
                limitRight = model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover;
            }

            List<IRail> toDeleteRails = new List<IRail>();

            arrangement.Rails.ForEach(rail =>
            {
                // Any endpoint beyond either limit removes the rail, so only rails within both
                // slab edges are kept.
                if (rail.StartPoint.Y > limitTop || rail.EndPoint.Y > limitTop ||
                    rail.StartPoint.Y < limitBottom || rail.EndPoint.Y < limitBottom ||
                    rail.StartPoint.X < limitLeft || rail.EndPoint.X < limitLeft ||
                    rail.StartPoint.X > limitRight || rail.EndPoint.X > limitRight)
                {
                    toDeleteRails.Add(rail);
                }
            });

            toDeleteRails.ForEach(rail =>
            {
                arrangement.Rails.Remove(rail);
            });
        }

        /// <summary>
        /// Method for delete rails outside the slab for reentrant corner column and rail or ic arrangement.
        /// </summary>
        private void DeleteRailsOutsideSlab_ReentrantCorner(IGeometryModel model, Arrangement arrangement)
        {
            double limitTop = double.MaxValue;
            double limitBottom = double.MinValue;
            double limitLeft = double.MinValue;
            double limitRight = double.MaxValue;
            // Quadrant code for the filter below: 1 top-left, 2 top-right, 3 bottom-left, 4
            // bottom-right. These numbers differ from the Case numbers in the comments, and the
            // code stays 0 when no direction pair matches.
            int caseMargin = 0;
            // Limitation of the Case 3 for rectangular reentrant corner column.
            if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
            {
                limitTop = model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover;
                limitLeft = -(model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover);
                caseMargin = 1;
            }
            else if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
            {
                // Limitation of the Case 2 for rectangular reentrant corner column.
                limitTop = model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover;
                limitRight = model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover;
                caseMargin = 2;
            }
            else if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
            {
                // Limitation of the Case 1 for rectangular reentrant corner column.
                limitBottom = -(model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover);
                limitLeft = -(model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover);
                caseMargin = 3;
            }
            else if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
            {
                // Limitation of the Case 4 for rectangular reentrant corner column.
                limitBottom = -(model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover);
                limitRight = model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover;
                caseMargin = 4;
            }

            List<IRail> toDeleteRails = new List<IRail>();

            arrangement.Rails.ForEach(rail =>
            {
                // A point counts only when it lies past both limits at once, i.e. in the quadrant
                // cut out of the slab; a point past just one limit is kept. E.g. with limitTop 320
                // and limitLeft -320, an endpoint at (-400, 350) removes the rail, while one at
                // (-400, 100) does not.
                switch (caseMargin)
                {
                    case 1:
                        if ((rail.StartPoint.Y > limitTop && rail.StartPoint.X < limitLeft) || (rail.EndPoint.Y > limitTop && rail.EndPoint.X < limitLeft))
                            toDeleteRails.Add(rail);
                        break;
                    case 2:
                        if ((rail.StartPoint.Y > limitTop && rail.StartPoint.X > limitRight) || (rail.EndPoint.Y > limitTop && rail.EndPoint.X > limitRight))
                            toDeleteRails.Add(rail);
                        break;
                    case 3:
                        if ((rail.StartPoint.Y < limitBottom && rail.StartPoint.X < limitLeft) || (rail.EndPoint.Y < limitBottom && rail.EndPoint.X < limitLeft))
                            toDeleteRails.Add(rail);
                        break;
                    case 4:
                        if ((rail.StartPoint.Y < limitBottom && rail.StartPoint.X > limitRight) || (rail.EndPoint.Y < limitBottom && rail.EndPoint.X > limitRight))
                            toDeleteRails.Add(rail);
                        break;
                    // With caseMargin still 0 every rail throws; an empty rail list never enters
                    // this lambda, so it passes without error.
                    default:
                        throw new NotImplementedException();
                }
            });

            toDeleteRails.ForEach(rail =>
            {
                arrangement.Rails.Remove(rail);
            });
        }

        /// <summary>
        /// Method for delete rails outside the slab for GenericSection column and grap tool.
        /// </summary>
        private void DeleteRailsOutsideSlab_ReentrantCorner(IGeometryModel model, List<IPositionAndDirection> list)
        {
            // Filtering runs only when both edges exist and at least one edge distance is
            // negative; e.g. EdgeX.r -50 with EdgeY.r 200 proceeds, while 0 with 200 returns at
            // once and leaves the list unchanged.
            if (model.EdgeX == null || model.EdgeY == null || (model.EdgeX.r >= 0 && model.EdgeY.r >= 0))
                return;
            double limitTop = double.MaxValue;
            double limitBottom = double.MinValue;
            double limitLeft = double.MinValue;
            double limitRight = double.MaxValue;
            int caseMargin = 0;

            // Limitation of the Case 3 for rectangular reentrant corner column.
            if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Negative)
            {
                limitTop = model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover;
                limitLeft = -(model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover);
                caseMargin = 1;
            }
            else if (model.EdgeX != null && model.EdgeY != null && model.EdgeX.Direction == EMathDirection.Positive && model.EdgeY.Direction == EMathDirection.Positive)
            {
                // Limitation of the Case 2 for rectangular reentrant corner column.
                limitTop = model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover;
                limitRight = model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover;
                caseMargin = 2;
            }
            else if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Negative)
            {
                // Limitation of the Case 1 for rectangular reentrant corner column.
                limitBottom = -(model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover);
                limitLeft = -(model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover);
                caseMargin = 3;
            }
            else if (model.EdgeY != null && model.EdgeX != null && model.EdgeX.Direction == EMathDirection.Negative && model.EdgeY.Direction == EMathDirection.Positive)
            {
                // Limitation of the Case 4 for rectangular reentrant corner column.
                limitBottom = -(model.ColumnBounds.Height / 2 + model.EdgeX.r - this.concreteCover);
                limitRight = model.ColumnBounds.Width / 2 + model.EdgeY.r - this.concreteCover;
                caseMargin = 4;
            }

            List<IPositionAndDirection> toDeleteRails = new List<IPositionAndDirection>();
            // Look-ahead length is the larger edge distance but at least 100; r values -50 and 200
            // give 200, and -50 with 40 give 100.
            double edgeDistance = Math.Max(Math.Max(model.EdgeX.r, model.EdgeY.r), 100);
            list.ForEach(rail =>
            {
                // Each item is judged at a point projected from its position by Direction times 2
                // × edgeDistance, i.e. where it leads rather than where it starts; e.g. position
                // (-100, 150), direction (0, 1) and edgeDistance 200 give (-100, 550).
                Vector2D railEndPoint = rail.Position + (Vector2D)rail.Direction * 2 * edgeDistance;

                switch (caseMargin)
                {
                    case 1:
                        // Gap points are never removed; any other item goes when its projected
                        // point lies past both limits of the quadrant.
                        if ((rail.IsTypeOf != EPositionAndDirection.GapPoint) && (railEndPoint.Y > limitTop && railEndPoint.X < limitLeft))
                            toDeleteRails.Add(rail);
                        break;
                    case 2:
                        if ((rail.IsTypeOf != EPositionAndDirection.GapPoint) && (railEndPoint.Y > limitTop && railEndPoint.X > limitRight))
                            toDeleteRails.Add(rail);
                        break;
                    case 3:
                        if ((rail.IsTypeOf != EPositionAndDirection.GapPoint) && (railEndPoint.Y < limitBottom && railEndPoint.X < limitLeft))
                            toDeleteRails.Add(rail);
                        break;
                    case 4:
                        if ((rail.IsTypeOf != EPositionAndDirection.GapPoint) && (railEndPoint.Y < limitBottom && railEndPoint.X > limitRight))
                            toDeleteRails.Add(rail);
                        break;
                    default:
                        // As in the rail version, an unmatched direction pair throws only when the
                        // list holds at least one item.
                        throw new NotImplementedException();
                }
            });

            // Removal is deferred for the same reason as above, so the list is not changed while
            // ForEach walks it.
            toDeleteRails.ForEach(rail =>
            {
                list.Remove(rail);
            });
        }
    }
}
