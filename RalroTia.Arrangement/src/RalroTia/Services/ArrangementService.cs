/*
 * Builds punching-shear rail layouts around a column in two stages. First it picks a
 * position-and-direction strategy from the arrangement type, radial angle, column shape, column
 * location, design code and whether the model is an IEC2MatrixArrangementModel, and that strategy
 * produces the list of positions. Get_Arrangement then turns that list into rails with anchor
 * distance lists. It removes rails that collide with slab openings, or marks them secondary. On
 * the radial path only, it also deletes rails outside the slab. Movement corridors come from the
 * u0 perimeter through the service provider that OnContainerLoadFinished stores.
 * AddCruciformSecondaryRails extends an already built cruciform list in place.
 */
namespace RalroTia.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FentaVan.Extensions;
    using SellaVia.Math;
    using RalroTia.Arrangement;
    using RalroTia.Contracts;

    /// <summary>
    /// Holds no per-layout state: each strategy and Arrangement is created fresh per call, so the
    /// only shared objects are the stored provider and the outside-slab deletion strategy.
    /// </summary>
    internal class ArrangementService : IArrangementService, IDelayLoadService
    {
        /// <summary>
        /// Set only by OnContainerLoadFinished and read only by SetMovementCorridors, so corridors
        /// cannot be built before the container has finished loading.
        /// </summary>
        private IServiceProvider m_serviceProvider;

        /// <summary>
        /// One instance serves every call. It runs only at the end of the radial arrangement path;
        /// the cruciform path never calls it.
        /// </summary>
        private DeleteRailsOutsideSlabStrategy m_deleteRailsOutsideSlabStrategy = new DeleteRailsOutsideSlabStrategy();


        /// <summary>
        /// Reports the runtime type's full name, so a subclass would report its own name rather
        /// than this class's.
        /// </summary>
        public string Name { get { return GetType().FullName; } }

        public ArrangementService() { }

        /// <summary>
        /// Stores the container after passing it through ThrowIfNull; nothing else in the class
        /// touches the provider until SetMovementCorridors asks it for the perimeter service.
        /// </summary>
        public void OnContainerLoadFinished(IServiceProvider container)
        {
            m_serviceProvider = container.ThrowIfNull(nameof(container));
        }

        /// <summary>
        /// When a call passes only a model, C# prefers the one-parameter overload below over this
        /// one with its optional argument omitted. This overload is therefore reached only when
        /// secondaryRailCount is given explicitly. Here cruciform throws, while the other overload
        /// supports it.
        /// </summary>
        public IList<IPositionAndDirection> Get_PositionAndDirection(IArrangementModel model, int secondaryRailCount = 0)
        {
            PositionDirectionStrategy_Base positionDirectionStrategy = null;
            switch (model.ArrangementType)
            {
                // The angle is passed on as 30 or 45 to the chosen strategy along with
                // secondaryRailCount, so rails per layout follow from both values.
                case EArrangementType.Radial_30_Degree:
                    positionDirectionStrategy = Get_Strategy_Radial30(model, secondaryRailCount);
                    break;
                case EArrangementType.Radial_45_Degree:
                    positionDirectionStrategy = Get_Strategy_Radial45(model, secondaryRailCount);
                    break;
                case EArrangementType.Cruciform:
                    throw new NotImplementedException("EArrangementType.Cruciform is not implemented.");
                default:
                    break;
            }
            // Null means either an arrangement type not handled by the switch or a shape and
            // location pair that the dispatch methods do not cover; callers must expect null
            // rather than an empty list.
            if (positionDirectionStrategy == null) { return null; }
            return positionDirectionStrategy.CreatePositionAndDirection();
        }

        /// <summary>
        /// Same dispatch as the overload above, but always with secondaryRailCount 0, and cruciform
        /// is resolved through the design-code dispatch instead of throwing.
        /// </summary>
        public IList<IPositionAndDirection> Get_PositionAndDirection(IArrangementModel model)
        {
            PositionDirectionStrategy_Base positionDirectionStrategy = null;
            switch (model.ArrangementType)
            {
                case EArrangementType.Radial_30_Degree:
                    positionDirectionStrategy = Get_Strategy_Radial30(model, 0);
                    break;
                case EArrangementType.Radial_45_Degree:
                    positionDirectionStrategy = Get_Strategy_Radial45(model, 0);
                    break;
                case EArrangementType.Cruciform:
                    positionDirectionStrategy = Get_Strategy_Cruciform(model);
                    break;
                default:
                    break;
            }
            if (positionDirectionStrategy == null) { return null; }
            return positionDirectionStrategy.CreatePositionAndDirection();
        }

        /// <summary>
        /// Wraps a single point and direction into an entry. The direction vector is reduced to its
        /// angle through AngleMod360, so its length is dropped. Type and subcategory are set
        /// afterwards through the object initializer.
        /// </summary>
        public IPositionAndDirection Get_PositionAndDirection(Vector2D position, Vector2D direction, EPositionAndDirection isTypeOf, int subCategory)
        {
            return new PositionAndDirection(position, direction.AngleMod360)
            {
                IsTypeOf = isTypeOf,
                SubCategory = subCategory,
            };
        }


        /// <summary>
        /// Dispatch for 30-degree radial layouts. Circular and oval columns get the plain radial
        /// strategies here even when the model is an IEC2MatrixArrangementModel, because the matrix
        /// check exists only in the rectangular branch. Wall end and wall corner fall through to
        /// null for round columns, and reentrant corners also fall through to null for oval ones.
        /// </summary>
        private PositionDirectionStrategy_Base Get_Strategy_Radial30(IArrangementModel model, int secondaryRailCount)
        {
            switch (model.GeometryModel.ColumnType)
            {
                case EColumnShape.Circular:
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_CircularInternal_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_CircularEdge_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_CircularCorner_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.ReentrantCorner:
                            return new PositionDirectionStrategy_CircularReentrantCorner_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.WallEnd:
                        case EColumnLocation.WallCorner:
                            break;
                        default:
                            break;
                    }
                    break;
                case EColumnShape.Oval:
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_OvalInternal_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_OvalEdge_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_OvalCorner_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.ReentrantCorner:
                        case EColumnLocation.WallEnd:
                        case EColumnLocation.WallCorner:
                            break;
                        default:
                            break;
                    }
                    break;
                case EColumnShape.Rectangular:
                    // The matrix check comes before the location switch, so a matrix model never
                    // reaches the plain rectangular strategies below, even for locations the
                    // matrix switch lacks.
                    if (model is IEC2MatrixArrangementModel)
                    {
                        switch (model.GeometryModel.EdgeTypeForArrangement)
                        {
                            case EColumnLocation.Internal:
                                return new PositionDirectionStrategy_RectangularInternal_Matrix_Radial(model, 30, secondaryRailCount);
                            case EColumnLocation.Edge:
                                return new PositionDirectionStrategy_RectangularEdge_Matrix_Radial(model, 30, secondaryRailCount);
                            case EColumnLocation.Corner:
                                return new PositionDirectionStrategy_RectangularCorner_Matrix_Radial(model, 30, secondaryRailCount);
                            case EColumnLocation.ReentrantCorner:
                                return new PositionDirectionStrategy_RectangularReentrantCorner_Matrix_Radial(model, 30, secondaryRailCount);
                            case EColumnLocation.WallCorner:
                                return new PositionDirectionStrategy_Wallcorner_Matrix_Radial(model, 30, secondaryRailCount);
                            case EColumnLocation.WallEnd:
                                return new PositionDirectionStrategy_Wallend_Matrix_Radial(model, 30, secondaryRailCount);
                            default:
                                // Unlike the plain rectangular switch, which returns null for an
                                // unlisted location, a matrix model with an unlisted location
                                // throws NotImplementedException.
                                throw new NotImplementedException();
                        }
                    }
                    // All six named locations map to a strategy; any other location leaves the
                    // switch, reaches the break and ends at the final null.
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_RectangularInternal_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_RectangularEdge_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_RectangularCorner_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.ReentrantCorner:
                            return new PositionDirectionStrategy_RectangularReentrantCorner_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.WallCorner:
                            return new PositionDirectionStrategy_Wallcorner_Radial(model, 30, secondaryRailCount);
                        case EColumnLocation.WallEnd:
                            return new PositionDirectionStrategy_Wallend_Radial(model, 30, secondaryRailCount);
                    }
                    break;
            }
            // Reached for shapes other than circular, oval and rectangular, and for each location
            // that a branch above only breaks on.
            return null;
        }

        /// <summary>
        /// Dispatch for 45-degree radial layouts. Unlike the 30-degree path, circular and oval
        /// columns also have matrix variants. A matrix model whose location is not listed throws
        /// NotImplementedException rather than returning null. For example, a matrix oval column at
        /// a reentrant corner throws, while the same non-matrix column returns null.
        /// </summary>
        private PositionDirectionStrategy_Base Get_Strategy_Radial45(IArrangementModel model, int secondaryRailCount)
        {
            switch (model.GeometryModel.ColumnType)
            {
                case EColumnShape.Circular:
                    // A matrix circular column supports only internal, edge, corner and reentrant
                    // corner; wall end and wall corner go to the default and throw.
                    if (model is IEC2MatrixArrangementModel)
                    {
                        switch (model.GeometryModel.EdgeTypeForArrangement)
                        {
                            case EColumnLocation.Internal:
                                return new PositionDirectionStrategy_CircularInternal_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.Edge:
                                return new PositionDirectionStrategy_CircularEdge_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.Corner:
                                return new PositionDirectionStrategy_CircularCorner_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.ReentrantCorner:
                                return new PositionDirectionStrategy_CircularReentrantCorner_Matrix_Radial(model, 45, secondaryRailCount);
                            default:
                                throw new NotImplementedException();
                        }
                    }
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_CircularInternal_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_CircularEdge_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_CircularCorner_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.ReentrantCorner:
                            return new PositionDirectionStrategy_CircularReentrantCorner_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.WallEnd:
                        case EColumnLocation.WallCorner:
                            break;
                    }
                    break;
                case EColumnShape.Oval:
                    // A matrix oval column has no reentrant corner strategy, so that location
                    // throws here, although the plain oval switch below would only break and
                    // return null.
                    if (model is IEC2MatrixArrangementModel)
                    {
                        switch (model.GeometryModel.EdgeTypeForArrangement)
                        {
                            case EColumnLocation.Internal:
                                return new PositionDirectionStrategy_OvalInternal_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.Edge:
                                return new PositionDirectionStrategy_OvalEdge_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.Corner:
                                return new PositionDirectionStrategy_OvalCorner_Matrix_Radial(model, 45, secondaryRailCount);
                            default:
                                throw new NotImplementedException();
                        }
                    }
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_OvalInternal_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_OvalEdge_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_OvalCorner_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.ReentrantCorner:
                        case EColumnLocation.WallEnd:
                        case EColumnLocation.WallCorner:
                            break;
                    }
                    break;
                case EColumnShape.Rectangular:
                    // Rectangular columns are handled the same way as in the 30-degree dispatch,
                    // only with 45 passed to each strategy.
                    if (model is IEC2MatrixArrangementModel)
                    {
                        switch (model.GeometryModel.EdgeTypeForArrangement)
                        {
                            case EColumnLocation.Internal:
                                return new PositionDirectionStrategy_RectangularInternal_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.Edge:
                                return new PositionDirectionStrategy_RectangularEdge_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.Corner:
                                return new PositionDirectionStrategy_RectangularCorner_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.ReentrantCorner:
                                return new PositionDirectionStrategy_RectangularReentrantCorner_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.WallCorner:
                                return new PositionDirectionStrategy_Wallcorner_Matrix_Radial(model, 45, secondaryRailCount);
                            case EColumnLocation.WallEnd:
                                return new PositionDirectionStrategy_Wallend_Matrix_Radial(model, 45, secondaryRailCount);
                            default:
                                throw new NotImplementedException();
                        }
                    }
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_RectangularInternal_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_RectangularEdge_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_RectangularCorner_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.ReentrantCorner:
                            return new PositionDirectionStrategy_RectangularReentrantCorner_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.WallCorner:
                            return new PositionDirectionStrategy_Wallcorner_Radial(model, 45, secondaryRailCount);
                        case EColumnLocation.WallEnd:
                            return new PositionDirectionStrategy_Wallend_Radial(model, 45, secondaryRailCount);
                    }
                    break;
            }
            // Null for any shape outside the three handled, and for round columns at wall
            // locations in a non-matrix model.
            return null;
        }

        /// <summary>
        /// Cruciform layouts depend on the design code rather than on an angle, and none of their
        /// strategies take a secondary rail count; a design code not listed returns null.
        /// </summary>
        private PositionDirectionStrategy_Base Get_Strategy_Cruciform(IArrangementModel model)
        {
            // ACI 318 takes the AS3600 strategies: its arrangement model is an IAUSArrangementModel.
            switch (model.GeometryModel.DesignCode)
            {
                case EDesignCode.EC2UK:
                    return Get_Strategy_Cruciform_EC2(model);
                case EDesignCode.AS3600:
                case EDesignCode.ACI318:
                    return Get_Strategy_Cruciform_AUS(model);
            }
            return null;
        }

        /// <summary>
        /// EC2 cruciform supports only rectangular columns; circular and oval break straight to
        /// null.
        /// </summary>
        private PositionDirectionStrategy_Base Get_Strategy_Cruciform_EC2(IArrangementModel model)
        {
            switch (model.GeometryModel.ColumnType)
            {
                case EColumnShape.Circular:
                case EColumnShape.Oval:
                    break;

                case EColumnShape.Rectangular:
                    // The inner switch has no default. A matrix model at a wall end or wall corner
                    // therefore falls through to the plain switch below, which also breaks, so the
                    // method returns null instead of throwing.
                    if (model is IEC2MatrixArrangementModel)
                    {
                        switch (model.GeometryModel.EdgeTypeForArrangement)
                        {
                            case EColumnLocation.Internal:
                                return new PositionDirectionStrategy_RectangularInternal_Matrix_Cruciform(model);
                            case EColumnLocation.Edge:
                                return new PositionDirectionStrategy_RectangularEdge_Matrix_Cruciform(model);
                            case EColumnLocation.Corner:
                                return new PositionDirectionStrategy_RectangularCorner_Matrix_Cruciform(model);
                            case EColumnLocation.ReentrantCorner:
                                return new PositionDirectionStrategy_RectangularReentrantCorner_Matrix_Cruciform(model);

                        }
                    }
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_RectangularInternal_Cruciform(model);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_RectangularEdge_Cruciform(model);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_RectangularCorner_Cruciform(model);
                        case EColumnLocation.ReentrantCorner:
                            return new PositionDirectionStrategy_RectangularReentrantCorner_Cruciform(model);
                        case EColumnLocation.WallEnd:
                        case EColumnLocation.WallCorner:
                            break;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Rectangular and circular columns each cover internal, edge, corner and reentrant corner.
        /// Oval columns and wall locations return null.
        /// </summary>
        private PositionDirectionStrategy_Base Get_Strategy_Cruciform_AUS(IArrangementModel model)
        {
            switch (model.GeometryModel.ColumnType)
            {
                case EColumnShape.Rectangular:
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_Internal_Cruciform_AUS(model);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_RectangularEdge_Cruciform_AUS(model);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_RectangularCorner_Cruciform_AUS(model);
                        case EColumnLocation.ReentrantCorner:
                            return new PositionDirectionStrategy_RectangularReentrantCorner_Cruciform_AUS(model);
                    }
                    break;
                case EColumnShape.Circular:
                    switch (model.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal:
                            return new PositionDirectionStrategy_CircularInternal_Cruciform_AUS(model);
                        case EColumnLocation.Edge:
                            return new PositionDirectionStrategy_CircularEdge_Cruciform_AUS(model);
                        case EColumnLocation.Corner:
                            return new PositionDirectionStrategy_CircularCorner_Cruciform_AUS(model);
                        case EColumnLocation.ReentrantCorner:
                            return new PositionDirectionStrategy_CircularReentrantCorner_Cruciform_AUS(model);
                        default:
                            break;
                    }
                    break;
            }
            return null;
        }


        /// <summary>
        /// With only a geometry model there is no arrangement type to read, so this always takes
        /// the radial path, including the outside-slab deletion, and dA falls back to 0 when not
        /// given.
        /// </summary>
        public IArrangement Get_Arrangement(IGeometryModel model, IList<IPositionAndDirection> positionAndDirection, IList<double> mainRailAnchorDistances, IList<double> secondaryRailAnchorDistances = null, double dA = 0.0)
        {
            return Get_Arrangement_Radial(model, positionAndDirection,
                    mainRailAnchorDistances, dA, secondaryRailAnchorDistances);
        }

        /// <summary>
        /// The arrangement type picks the conversion. dA comes from the model rather than a
        /// parameter, so the opening checks use the model's value.
        /// </summary>
        public IArrangement Get_Arrangement(IArrangementModel model, IList<IPositionAndDirection> positionAndDirection, IList<double> mainRailAnchorDistances, IList<double> secondaryRailAnchorDistances = null)
        {
            if (model.ArrangementType == EArrangementType.Cruciform)
            {
                return Get_Arrangement_Cruciform(model.GeometryModel, positionAndDirection,
                    mainRailAnchorDistances, model.dA, secondaryRailAnchorDistances);
            }
            return Get_Arrangement_Radial(model.GeometryModel, positionAndDirection,
                mainRailAnchorDistances, model.dA, secondaryRailAnchorDistances);
        }

        /// <summary>
        /// Walks the positions in order and turns each kind into a rail or a gap. It then checks
        /// the rails against openings and, as the last step, removes rails outside the slab, so
        /// removal sees only rails that survived the opening checks. Entry kinds without a case
        /// here add nothing.
        /// </summary>
        private IArrangement Get_Arrangement_Radial(IGeometryModel model, IList<IPositionAndDirection> positionAndDirection, IList<double> mainRailAnchorDistances, double dA, IList<double> secondaryRailAnchorDistances = null)
        {
            var arrangement = new Arrangement();
            foreach (var item in positionAndDirection)
            {
                switch (item.IsTypeOf)
                {
                    case EPositionAndDirection.MainRail:
                        // For maxAnchorCount above 1, only the first maxAnchorCount + 1 distances
                        // are kept, capped at the list length. For example, maxAnchorCount 3 with
                        // six distances gives GetRange(0, 4), four entries. The cast needs the
                        // caller's list to really be a List<double>; any other IList throws
                        // InvalidCastException here.
                        arrangement.Rails.Add(new Rail(item, (item.maxAnchorCount <= 1) ? mainRailAnchorDistances :
                            ((List<double>)mainRailAnchorDistances).GetRange(0, Math.Min(item.maxAnchorCount + 1, mainRailAnchorDistances.Count)))
                        { IsBetweenEdgeAndColumn = item.IsBetweenEdgeAndColumn });
                        break;

                    // Uses the main rail distances and the same truncation, but the resulting rail
                    // is typed as a secondary rail, so later code treats it as secondary.
                    case EPositionAndDirection.EdgeSidePositionOnCircle:
                        arrangement.Rails.Add(new Rail(item, (item.maxAnchorCount <= 1) ? mainRailAnchorDistances :
                            ((List<double>)mainRailAnchorDistances).GetRange(0, Math.Min(item.maxAnchorCount + 1, mainRailAnchorDistances.Count)))
                        { IsTypeOf = EPositionAndDirection.SecondaryRail, IsBetweenEdgeAndColumn = item.IsBetweenEdgeAndColumn });
                        break;

                    case EPositionAndDirection.SecondaryRail:
                        switch (item.SubCategory)
                        {
                            // Subcategory 1 reuses the main distances. List.Remove drops only the
                            // first 0.0, and then the first two remaining entries swap. For
                            // example, 0, 50, 120, 190 becomes 120, 50, 190. At least two entries
                            // must remain after the removal, or the indexing throws.
                            case 1:
                                IList<double> wList = new List<double>(mainRailAnchorDistances);
                                wList.Remove(0.0);
                                double swap_wList = wList[0];
                                wList[0] = wList[1];
                                wList[1] = swap_wList;
                                arrangement.Rails.Add(new Rail(item, wList));
                                break;
                            case 2:
                                // Subcategory 2 takes its distances from a token carried by the
                                // entry itself rather than from the parameters. When no such token
                                // exists, or its list is null or empty, no rail is created for
                                // this entry.
                                var secondaryRailAnchorDistancesToken = item.Tokens.Where(n => n is ISecondaryRailAnchorDistancesToken).FirstOrDefault() as ISecondaryRailAnchorDistancesToken;
                                if (secondaryRailAnchorDistancesToken != null && secondaryRailAnchorDistancesToken.SecondaryRailAnchorDistances != null && secondaryRailAnchorDistancesToken.SecondaryRailAnchorDistances.Count != 0)
                                {

                                    // Searches backward, wrapping with modulo, for the nearest
                                    // main rail or subcategory-1 secondary rail. For example, with
                                    // eight entries and the item at index 0, the first step gives
                                    // (0 - 1 + 8) % 8 = 7. The do-while has no other exit, so the
                                    // list must contain at least one such entry.
                                    int itemIndex = positionAndDirection.IndexOf(item);
                                    int prevIndex = itemIndex;
                                    do
                                    {
                                        prevIndex = ((prevIndex - 1 + positionAndDirection.Count) % positionAndDirection.Count);
                                    }
                                    while (positionAndDirection[prevIndex].IsTypeOf != EPositionAndDirection.MainRail &&
                                        (positionAndDirection[prevIndex].IsTypeOf != EPositionAndDirection.SecondaryRail || positionAndDirection[prevIndex].SubCategory != 1));

                                    // Mirrors the backward search forward with (index + 1) %
                                    // Count. Both neighbours can be the same entry when only one
                                    // qualifying rail exists.
                                    int nextIndex = itemIndex;
                                    do
                                    {
                                        nextIndex = ((nextIndex + 1) % positionAndDirection.Count);
                                    }
                                    while (positionAndDirection[nextIndex].IsTypeOf != EPositionAndDirection.MainRail &&
                                        (positionAndDirection[nextIndex].IsTypeOf != EPositionAndDirection.SecondaryRail || positionAndDirection[nextIndex].SubCategory != 1));

                                    // The rail is built with its two bounding neighbours, so it
                                    // can place itself relative to them; the neighbours are
                                    // entries, not built rails.
                                    arrangement.Rails.Add(new Rail(item, secondaryRailAnchorDistancesToken.SecondaryRailAnchorDistances, positionAndDirection[prevIndex], positionAndDirection[nextIndex]));
                                }
                                break;
                            case 3:
                                // Subcategory 3 takes the method's secondary distances and simply
                                // uses the entries directly before and after it, whatever their
                                // kind. Wrapping keeps index 0 and the last index valid. An empty
                                // or null distance list drops the rail.
                                if (secondaryRailAnchorDistances != null && secondaryRailAnchorDistances.Count > 0)
                                {
                                    int itemIndex = positionAndDirection.IndexOf(item);
                                    int prevIndex = itemIndex;
                                    prevIndex = ((prevIndex - 1 + positionAndDirection.Count) % positionAndDirection.Count);

                                    int nextIndex = itemIndex;
                                    nextIndex = ((nextIndex + 1) % positionAndDirection.Count);

                                    arrangement.Rails.Add(new Rail(item, secondaryRailAnchorDistances, positionAndDirection[prevIndex], positionAndDirection[nextIndex]));
                                }
                                break;
                            case 4:
                                // Subcategory 4 gets the full main rail distance list, with no
                                // maxAnchorCount truncation.
                                arrangement.Rails.Add(new Rail(item, mainRailAnchorDistances));
                                break;
                            default:
                                // Any other subcategory uses the method's secondary distances and
                                // searches both ways only for main rails. A list without a main
                                // rail would never leave these loops.
                                if (secondaryRailAnchorDistances != null && secondaryRailAnchorDistances.Count > 0)
                                {
                                    int itemIndex = positionAndDirection.IndexOf(item);
                                    int prevIndex = itemIndex;
                                    do
                                    {
                                        prevIndex = ((prevIndex - 1 + positionAndDirection.Count) % positionAndDirection.Count);
                                    }
                                    while (positionAndDirection[prevIndex].IsTypeOf != EPositionAndDirection.MainRail);

                                    int nextIndex = itemIndex;
                                    do
                                    {
                                        nextIndex = ((nextIndex + 1) % positionAndDirection.Count);
                                    }
                                    while (positionAndDirection[nextIndex].IsTypeOf != EPositionAndDirection.MainRail);

                                    arrangement.Rails.Add(new Rail(item, secondaryRailAnchorDistances, positionAndDirection[prevIndex], positionAndDirection[nextIndex]));
                                }
                                break;
                        }
                        break;

                    // Gap points become no rail; they are kept in Gaps unchanged.
                    case EPositionAndDirection.GapPoint:
                        arrangement.Gaps.Add(item);
                        break;
                }
            }

            // The opening pass runs only when the geometry has openings.
            if (model.Openings.Count() > 0)
            {
                AccountOpenings(model, arrangement, dA);
            }

            // Runs only after the opening checks, so it works on the rails that are left.
            m_deleteRailsOutsideSlabStrategy.DeleteRailsOutsideSlab(model, arrangement);

            return arrangement;
        }

        /// <summary>
        /// Follows the radial conversion, but secondary rails ignore SubCategory and neighbours.
        /// They use the method's secondary distances, truncated by maxAnchorCount like main rails,
        /// and are skipped when that list is null or empty. No outside-slab deletion follows.
        /// </summary>
        private IArrangement Get_Arrangement_Cruciform(IGeometryModel model, IList<IPositionAndDirection> positionAndDirection, IList<double> mainRailAnchorDistances, double dA, IList<double> secondaryRailAnchorDistances = null)
        {
            var arrangement = new Arrangement();
            foreach (var item in positionAndDirection)
            {
                switch (item.IsTypeOf)
                {
                    case EPositionAndDirection.MainRail:
                        arrangement.Rails.Add(new Rail(item, (item.maxAnchorCount <= 1) ? mainRailAnchorDistances :
                            ((List<double>)mainRailAnchorDistances).GetRange(0, Math.Min(item.maxAnchorCount + 1, mainRailAnchorDistances.Count)))
                        { IsBetweenEdgeAndColumn = item.IsBetweenEdgeAndColumn });
                        break;

                    case EPositionAndDirection.EdgeSidePositionOnCircle:
                        arrangement.Rails.Add(new Rail(item, (item.maxAnchorCount <= 1) ? mainRailAnchorDistances :
                            ((List<double>)mainRailAnchorDistances).GetRange(0, Math.Min(item.maxAnchorCount + 1, mainRailAnchorDistances.Count)))
                        { IsTypeOf = EPositionAndDirection.SecondaryRail, IsBetweenEdgeAndColumn = item.IsBetweenEdgeAndColumn });
                        break;
                    case EPositionAndDirection.SecondaryRail:
                        if (secondaryRailAnchorDistances != null && secondaryRailAnchorDistances.Count > 0)
                        {
                            // Same truncation rule as for main rails. For example, maxAnchorCount
                            // 2 keeps at most three secondary distances, and the list must be a
                            // List<double> for the cast.
                            arrangement.Rails.Add(new Rail(item, (item.maxAnchorCount <= 1) ? secondaryRailAnchorDistances :
                                ((List<double>)secondaryRailAnchorDistances).GetRange(0, Math.Min(item.maxAnchorCount + 1, secondaryRailAnchorDistances.Count)))
                            { IsBetweenEdgeAndColumn = item.IsBetweenEdgeAndColumn });

                        }
                        break;
                    case EPositionAndDirection.GapPoint:
                        arrangement.Gaps.Add(item);
                        break;
                }
            }

            // Openings are the only post-processing in the cruciform path; the result is returned
            // as built here.
            if (model.Openings.Count() > 0)
            {
                AccountOpenings(model, arrangement, dA);
            }

            return arrangement;
        }

        private void AccountOpenings(IGeometryModel model, Arrangement arrangement, double dA)
        {
            // EC2 and any other code use the EC2 rules. Only AS3600 uses the AS3600 variant.
            switch (model.DesignCode)
            {
                case EDesignCode.AS3600:
                    AccountOpenings_AS3600(model, arrangement, dA);
                    break;
                case EDesignCode.EC2UK:
                default:
                    AccountOpenings_EC2(model, arrangement, dA);
                    break;
            }
        }

        /// <summary>
        /// For each opening with both tangents, every rail is checked from the last to the first,
        /// so Remove does not shift rails not yet visited. A rail whose metal strip touches the
        /// grown opening is removed whether or not any anchors fall in the region. A rail with
        /// every anchor in the region is also removed. A rail with only some anchors there is
        /// removed on a full collision, otherwise it is retyped as secondary.
        /// </summary>
        private void AccountOpenings_EC2(IGeometryModel model, Arrangement arrangement, double dA)
        {
            // The opening is grown by this larger of model.co and model.cu on each side in both
            // collision checks.
            double couvertureHorizontal = Math.Max(model.co, model.cu);

            foreach (var opening in model.Openings)
            {
                // An opening lacking either tangent is skipped completely, including the metal
                // strip check.
                if (opening.Tangent1 == null || opening.Tangent2 == null) continue;

                for (int rail_i = arrangement.Rails.Count - 1; rail_i >= 0; rail_i--)
                {
                    var anchorIntersect = new List<Vector2D>();
                    foreach (var anchor in arrangement.Rails[rail_i].AnchorPositions)
                    {
                        // Anchors are tested against the region given by the first tangent's start
                        // and end and the second tangent's end point.
                        if (VectorGeo.PointOnPlane2D(anchor, opening.Tangent1.StartVector, opening.Tangent1.EndVector, opening.Tangent2.EndVector))
                        {
                            anchorIntersect.Add(anchor);
                        }
                    }

                    // The strip check runs before the anchor counts, so a strip collision removes
                    // the rail even when no anchor lies in the region.
                    if (CheckForCollision_RailMetalStripWithOpening(arrangement.Rails[rail_i], opening, couvertureHorizontal, dA))
                    {
                        arrangement.Rails.Remove(arrangement.Rails[rail_i]);
                        continue;
                    }

                    if (anchorIntersect.Count == 0) continue;
                    // When every anchor falls in the region the rail is removed without the finer
                    // collision test.
                    if (anchorIntersect.Count == arrangement.Rails[rail_i].AnchorPositions.Count)
                    {
                        arrangement.Rails.Remove(arrangement.Rails[rail_i]);
                    }
                    else
                    {
                        // Partly covered rails either go, when the full check finds a collision,
                        // or stay as secondary rails, which changes their type for anything that
                        // reads IsTypeOf later.
                        if (CheckForCollision_RailWithOpening(arrangement.Rails[rail_i], opening, couvertureHorizontal, dA))
                        {
                            arrangement.Rails.Remove(arrangement.Rails[rail_i]);
                        }
                        else
                        {
                            ((Rail)arrangement.Rails[rail_i]).IsTypeOf = EPositionAndDirection.SecondaryRail;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shares the EC2 loop and strip check but has no all-anchors rule and never retypes a
        /// rail. A rail with any anchor in the region is removed only when the full collision check
        /// hits; otherwise it stays unchanged.
        /// </summary>
        private void AccountOpenings_AS3600(IGeometryModel model, Arrangement arrangement, double dA)
        {
            double couvertureHorizontal = Math.Max(model.co, model.cu);

            foreach (var opening in model.Openings)
            {
                if (opening.Tangent1 == null || opening.Tangent2 == null) continue;

                for (int rail_i = arrangement.Rails.Count - 1; rail_i >= 0; rail_i--)
                {
                    var anchorIntersect = new List<Vector2D>();
                    foreach (var anchor in arrangement.Rails[rail_i].AnchorPositions)
                    {
                        if (VectorGeo.PointOnPlane2D(anchor, opening.Tangent1.StartVector, opening.Tangent1.EndVector, opening.Tangent2.EndVector))
                        {
                            anchorIntersect.Add(anchor);
                        }
                    }

                    if (CheckForCollision_RailMetalStripWithOpening(arrangement.Rails[rail_i], opening, couvertureHorizontal, dA))
                    {
                        arrangement.Rails.Remove(arrangement.Rails[rail_i]);
                        continue;
                    }

                    // Rails with no anchor in the region stay even if the full collision check
                    // would hit them.
                    if (anchorIntersect.Count == 0) continue;
                    if (CheckForCollision_RailWithOpening(arrangement.Rails[rail_i], opening, couvertureHorizontal, dA))
                    {
                        arrangement.Rails.Remove(arrangement.Rails[rail_i]);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Grows the opening by c on every side. For a rectangle, dx 200, dy 100 and c 30 give w
        /// 260 and h 160. A round opening uses dx for both, so w / 2 is its grown radius. A
        /// bounding box test rejects far rails first; then the strip, the anchor rectangle and each
        /// anchor are tested in turn.
        /// </summary>
        private bool CheckForCollision_RailWithOpening(IRail rail, IOpeningModel opening, double c, double dA)
        {
            double w = opening.dx + 2 * c;
            double h = (opening.Shape == EOpeningShape.Rectangular ? opening.dy : opening.dx) + 2 * c;

            // The opening's top-left corner (smallest X, largest Y), which is the corner
            // RectangleCollision receives.
            Vector2D a = new Vector2D(opening.Center.X - w / 2, opening.Center.Y + h / 2);

            Vector2D[] contour = metalStripRectangleContour(rail);

            Vector2D min = new Vector2D(contour.Min(n => n.X), contour.Min(n => n.Y));
            Vector2D max = new Vector2D(contour.Max(n => n.X), contour.Max(n => n.Y));

            Vector2D[] anchorContour = anchorRectangleContour(rail, dA);

            Vector2D minAnchor = new Vector2D(anchorContour.Min(n => n.X), anchorContour.Min(n => n.Y));
            Vector2D maxAnchor = new Vector2D(anchorContour.Max(n => n.X), anchorContour.Max(n => n.Y));

            // Merges the strip and anchor rectangle bounding boxes into one axis-aligned box, so
            // one test covers both shapes.
            Vector2D finalMin = new Vector2D(Math.Min(min.X, minAnchor.X), Math.Min(min.Y, minAnchor.Y));
            Vector2D finalMax = new Vector2D(Math.Max(max.X, maxAnchor.X), Math.Max(max.Y, maxAnchor.Y));

            // Top-left corner of the merged box, built the same way as the opening corner so both
            // rectangles are given alike.
            Vector2D b = new Vector2D(finalMin.X, finalMax.Y);

            if (!VectorGeo.RectangleCollision(a, w, h, b, finalMax.X - finalMin.X, finalMax.Y - finalMin.Y)) return false;

            // A strip hit decides at once. A rail whose anchor rectangle misses the opening is
            // kept. Only when the anchor rectangle overlaps are the individual anchors tested.
            if (opening.Shape == EOpeningShape.Rectangular)
            {
                Vector2D[] openingContour = new Vector2D[4];
                openingContour[0] = new Vector2D(opening.Center.X - w / 2, opening.Center.Y - h / 2);
                openingContour[1] = new Vector2D(opening.Center.X + w / 2, opening.Center.Y - h / 2);
                openingContour[2] = new Vector2D(opening.Center.X + w / 2, opening.Center.Y + h / 2);
                openingContour[3] = new Vector2D(opening.Center.X - w / 2, opening.Center.Y + h / 2);

                // The contour runs counter-clockwise from the bottom-left corner, matching the
                // order used in the strip-only check.
                if (VectorGeo.ContourCollision(openingContour, contour)) return true;
                if (!VectorGeo.ContourCollision(openingContour, anchorContour)) return false;

                for (int i = 0; i < rail.AnchorPositions.Count; i++)
                {
                    // Each anchor head is tested as a circle of radius dA / 2 against the grown
                    // opening contour.
                    if (VectorGeo.CircleContourCollision(rail.AnchorPositions[i], dA / 2, openingContour)) return true;
                }
            }
            else
            {
                // The round opening becomes a circle of radius w / 2. With dx 200 and c 30 that
                // radius is 130.
                if (VectorGeo.CircleContourCollision(opening.Center, w / 2, contour)) return true;

                if (!VectorGeo.CircleContourCollision(opening.Center, w / 2, anchorContour)) return false;

                // An anchor collides when its centre is closer than the grown radius plus half of
                // dA. For example, w 260 and dA 10 give 135.
                double dist = w / 2 + dA / 2;
                for (int i = 0; i < rail.AnchorPositions.Count; i++)
                {
                    if ((rail.AnchorPositions[i] - opening.Center).Length < dist) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A cheaper check that looks only at the rail's metal strip, not its anchors or bounding
        /// box. Both opening variants run it first, and a hit removes the rail outright.
        /// </summary>
        private bool CheckForCollision_RailMetalStripWithOpening(IRail rail, IOpeningModel opening, double c, double dA)
        {
            double w = opening.dx + 2 * c;
            // The opening is grown exactly as in the full check, so the two checks agree on its
            // outline.
            double h = (opening.Shape == EOpeningShape.Rectangular ? opening.dy : opening.dx) + 2 * c;

            Vector2D[] contour = metalStripRectangleContour(rail);

            if (opening.Shape == EOpeningShape.Rectangular)
            {
                Vector2D[] openingContour = new Vector2D[4];
                openingContour[0] = new Vector2D(opening.Center.X - w / 2, opening.Center.Y - h / 2);
                openingContour[1] = new Vector2D(opening.Center.X + w / 2, opening.Center.Y - h / 2);
                openingContour[2] = new Vector2D(opening.Center.X + w / 2, opening.Center.Y + h / 2);
                openingContour[3] = new Vector2D(opening.Center.X - w / 2, opening.Center.Y + h / 2);

                if (VectorGeo.ContourCollision(openingContour, contour)) return true;
            }
            else
            {
                if (VectorGeo.CircleContourCollision(opening.Center, w / 2, contour)) return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the strip rectangle in rail-local coordinates and then turns it about StartPoint
        /// by the direction angle. It spans the rail length along the rail and 5 + 2 * dX across,
        /// centred on the rail line. With dX 16 it runs from -18.5 to +18.5.
        /// </summary>
        private Vector2D[] metalStripRectangleContour(IRail rail)
        {
            // The 0.001 margin lets a diameter stored as 19.9995 still count as 20; any value
            // below that is treated as 16.
            double dX = rail.AnchorDiameter > 20 - 0.001 ? 20 : 16; // rail.AnchorDiameter is 16mm or 20mm

            Vector2D[] results = new Vector2D[4];
            results[0] = rail.StartPoint + new Vector2D(0, -(2.5 + dX));
            results[1] = results[0] + new Vector2D(rail.Length, 0);
            results[2] = results[1] + new Vector2D(0, 5 + 2 * dX);
            // The fourth corner takes X from the first corner and Y from the third, closing the
            // rectangle before rotation.
            results[3] = new Vector2D(results[0].X, results[2].Y);

            foreach (var result in results) result.RotateAt(((Vector2D)rail.Direction).Angle, rail.StartPoint);

            return results;
        }

        /// <summary>
        /// Builds a rectangle around the anchors. The line from the first to the last anchor is
        /// extended by A = 1.5 * dA at each end; for example, dA 10 extends each end by 15. It is
        /// then offset sideways both ways by vDir.Normal scaled by A. AnchorPositions must be
        /// non-empty and ordered from first to last anchor.
        /// </summary>
        private Vector2D[] anchorRectangleContour(IRail rail, double dA)
        {
            Vector2D[] results = new Vector2D[4];

            double A = 3 * dA / 2;
            Vector2D vStart = rail.AnchorPositions[0];
            Vector2D vEnd = rail.AnchorPositions[rail.AnchorPositions.Count - 1];

            Vector2D vDir = vEnd - vStart;
            vDir.Normalize();
            vDir *= A;

            vStart -= vDir;
            vEnd += vDir;

            Vector2D vNor = vDir.Normal;
            vNor *= A;

            results[0] = vStart + vNor;
            results[1] = vEnd + vNor;
            results[2] = vEnd - vNor;
            results[3] = vStart - vNor;

            return results;
        }

        /// <summary>
        /// Trims rails instead of removing them. A rail keeps its place only when at most Count - 2
        /// of its anchors lie in the opening region. Nearby anchors are then added to the cut set,
        /// and the rail is shortened at its start or end.
        /// </summary>
        private void AccountOpenings_OLD(IGeometryModel model, Arrangement arrangement)
        {
            foreach (var opening in model.Openings)
            {
                if (opening.Tangent1 == null || opening.Tangent2 == null) continue;

                for (int rail_i = arrangement.Rails.Count - 1; rail_i >= 0; rail_i--)
                {
                    var anchorIntersect = new List<Vector2D>();
                    foreach (var anchor in arrangement.Rails[rail_i].AnchorPositions)
                    {
                        if (VectorGeo.PointOnPlane2D(anchor, opening.Tangent1.StartVector, opening.Tangent1.EndVector, opening.Tangent2.EndVector))
                        {
                            anchorIntersect.Add(anchor);
                        }
                    }

                    if (anchorIntersect.Count > 0)
                    {
                        // With six anchors, a rail is removed once five or more fall in the
                        // region, so at least two anchors must remain.
                        if (anchorIntersect.Count > arrangement.Rails[rail_i].AnchorPositions.Count - 2)
                        {
                            arrangement.Rails.Remove(arrangement.Rails[rail_i]);
                        }
                        else
                        {
                            double minimum_dist_from_opening = 20; // mm
                            // Walks the anchors not counted as inside, from Count - intersectCount
                            // - 1 down to 0, and adds any whose foot point on either tangent line
                            // is closer than 20. For example, six anchors with two inside check
                            // indices 3 to 0.
                            for (int d = arrangement.Rails[rail_i].AnchorPositions.Count - anchorIntersect.Count - 1; d >= 0; d--)
                            {
                                var Pa = arrangement.Rails[rail_i].AnchorPositions[d];
                                var Pb = VectorGeo.GetPlumbPointOnLine(opening.Tangent1.StartVector, opening.Tangent1.EndVector, Pa);
                                var Pc = VectorGeo.GetPlumbPointOnLine(opening.Tangent2.StartVector, opening.Tangent2.EndVector, Pa);

                                if ((Pb != null && VectorGeo.Distance(Pb, Pa) < minimum_dist_from_opening) ||
                                    (Pc != null && VectorGeo.Distance(Pc, Pa) < minimum_dist_from_opening))
                                {
                                    anchorIntersect.Insert(0, Pa);
                                }
                            }
                            // The same at-least-two-remaining rule is checked again after the
                            // nearby anchors are added.
                            if (anchorIntersect.Count > arrangement.Rails[rail_i].AnchorPositions.Count - 2)
                            {
                                arrangement.Rails.Remove(arrangement.Rails[rail_i]);
                            }
                            else
                            {
                                // If the cut set includes the first anchor, the rail is trimmed at
                                // its start. Both ends then move by the offset of the new first
                                // anchor, and StartDistanceFromPosition takes that offset's
                                // length.
                                if (anchorIntersect.Contains(arrangement.Rails[rail_i].AnchorPositions[0]))
                                {
                                    var vStart = arrangement.Rails[rail_i].AnchorPositions[0];
                                    foreach (var a in anchorIntersect)
                                    {
                                        arrangement.Rails[rail_i].AnchorPositions.Remove(a);
                                    }
                                    var vChange = arrangement.Rails[rail_i].AnchorPositions[0] - vStart;
                                    arrangement.Rails[rail_i].StartDistanceFromPosition = vChange.Length;
                                    arrangement.Rails[rail_i].StartPoint += vChange;
                                    arrangement.Rails[rail_i].EndPoint += vChange;
                                }
                                else
                                {
                                    // Otherwise the cut is at the far end, so only EndPoint moves,
                                    // by the shift of the last anchor.
                                    var vEnd = arrangement.Rails[rail_i].AnchorPositions[arrangement.Rails[rail_i].AnchorPositions.Count - 1];
                                    foreach (var a in anchorIntersect)
                                    {
                                        arrangement.Rails[rail_i].AnchorPositions.Remove(a);
                                    }
                                    var vChange = arrangement.Rails[rail_i].AnchorPositions[arrangement.Rails[rail_i].AnchorPositions.Count - 1] - vEnd;
                                    arrangement.Rails[rail_i].EndPoint += vChange;
                                }

                                (arrangement.Rails[rail_i] as Rail).Update();
                            }
                        }
                    }


                }
            }
        }

        /// <summary>
        /// Corridors are rebuilt from scratch. If no perimeter service is available the method
        /// returns before Clear, so existing corridors stay.
        /// </summary>
        public void SetMovementCorridors(IGeometryModel model, IArrangement arrangement)
        {
            // Movement Corridor
            var _Perimeter = m_serviceProvider.GetService<IPerimeterService>();
            if (_Perimeter == null) return;
            var critical_perimeter = _Perimeter.Get_u0(model);
            arrangement.MovementCorridors.Clear();
            // Arc sections become rotating corridors and line sections translating ones. Any other
            // section type adds no corridor, so the corridor count can be smaller than the section
            // count.
            foreach (var section in critical_perimeter.Sections)
            {
                if (section is IArcSection)
                {
                    arrangement.MovementCorridors.Add(new RotateCorridor(section as IArcSection));
                }
                else if (section is ILineSection)
                {
                    arrangement.MovementCorridors.Add(new TranslateCorridor(section as ILineSection));
                }
            }
        }

        /// <summary>
        /// Applies only to cruciform layouts of an IEC2MatrixArrangementModel; anything else
        /// returns without touching the list. A fresh strategy for the column location adds the
        /// secondary rails into the caller's list. The as cast passes null when that list is not a
        /// List&lt;IPositionAndDirection&gt;.
        /// </summary>
        public void AddCruciformSecondaryRails(
            IArrangementModel model,
            IList<IPositionAndDirection> positionAndDirection, 
            int secondaryRailCount, 
            bool isAlternateSecondaryRails)
        {
            if (model.ArrangementType != EArrangementType.Cruciform || !(model is IEC2MatrixArrangementModel))
                return;

            switch (model.GeometryModel.EdgeTypeForArrangement)
            {
                case EColumnLocation.Internal:
                    var singularRectMatrixInternalStrategy =
                        new PositionDirectionStrategy_RectangularInternal_Matrix_Cruciform(model);
                    singularRectMatrixInternalStrategy.AddSecondaryRails(positionAndDirection as List<IPositionAndDirection>, secondaryRailCount, isAlternateSecondaryRails);
                    break;
                case EColumnLocation.Edge:
                    var singularRectMatrixEdgeStrategy =
                        new PositionDirectionStrategy_RectangularEdge_Matrix_Cruciform(model);
                    singularRectMatrixEdgeStrategy.AddSecondaryRails(positionAndDirection as List<IPositionAndDirection>, secondaryRailCount, isAlternateSecondaryRails);
                    break;
                case EColumnLocation.Corner:
                    var singularRectMatrixCornerStrategy =
                        new PositionDirectionStrategy_RectangularCorner_Matrix_Cruciform(model);
                    singularRectMatrixCornerStrategy.AddSecondaryRails(positionAndDirection as List<IPositionAndDirection>, secondaryRailCount, isAlternateSecondaryRails);
                    break;
                case EColumnLocation.ReentrantCorner:
                    var singularRectMatrixReentrantCornerStrategy =
                        new PositionDirectionStrategy_RectangularReentrantCorner_Matrix_Cruciform(model);
                    singularRectMatrixReentrantCornerStrategy.AddSecondaryRails(positionAndDirection as List<IPositionAndDirection>, secondaryRailCount, isAlternateSecondaryRails);
                    break;
                // Wall end, wall corner and any other location add nothing.
                default:
                    break;
            }
        }
    }
}
