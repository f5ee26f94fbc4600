/*
 * Picks and runs the matrix provider that fits a column's cross-section shape and its position in
 * the slab, and returns the arrangement matrices that provider produces. GetMatrix reads the shape
 * and the arrangement location from the geometry model and passes the same strategy model and
 * arrangement type to one builder method. Each builder copies the column bounds, a stud diameter,
 * the static height d and, where needed, lengths derived from the sr0 and sr factors into a
 * provider-specific parameter object. It then fills edge distances and sides from the
 * inner-perimeter edges and hands the object to a newly created provider. The class keeps no state
 * between calls, so calls can come in any order, and a shape/location pair without a branch yields
 * an empty sequence instead of an exception.
 */
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2.MatrixProviders
{
    /// <summary>
    /// Stateless dispatcher with no fields, so one instance can serve any number of calls. Each
    /// call builds its own parameter object and provider, and nothing carries over from one call to
    /// the next.
    /// </summary>
    public sealed class ArrangementMatrixProviderSwitch
    {

        #region Constructor


        /// <summary>
        /// There are no fields to initialise, so the constructor body is empty.
        /// </summary>
        public ArrangementMatrixProviderSwitch()
        { }


        #endregion Constructor



        #region Methods

        /// <summary>
        /// Diese Methode liefert die Anordnungsmatrizen zurück, 
        /// passend zur Stützenform und zur Lage der Stütze. 
        /// Für nicht unterstützte Kombinationen wird eine leere Auflistung geliefert.
        /// </summary>
        internal IEnumerable<int[,]> GetMatrix(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {

            // The shape is read once here, and the location is read inside each shape branch, so
            // both must already be set on GeometryModel. A null GeometryModel throws a
            // NullReferenceException at this line, before any branch is chosen.
            EColumnShape shape = parameter.GeometryModel.ColumnType;

            // Rectangular handles six locations, Oval handles three (Internal, Edge, Corner), and
            // Circular handles four (the oval three plus ReentrantCorner). Any other shape value
            // matches no case and goes straight to the empty result.
            switch (shape)
            {

                case EColumnShape.Rectangular:
                    // All six rectangular locations have a builder. A location value outside these
                    // six leaves the inner switch without returning.
                    switch (parameter.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal: return GetMatrixForInternalRectangular(parameter, arrangementType);
                        case EColumnLocation.Edge: return GetMatrixForRectangularEdge(parameter, arrangementType);
                        case EColumnLocation.WallEnd: return GetMatrixForWallend(parameter, arrangementType);
                        case EColumnLocation.Corner: return GetMatrixForRectangularCorner(parameter, arrangementType);
                        case EColumnLocation.WallCorner: return GetMatrixForWallCorner(parameter, arrangementType);
                        case EColumnLocation.ReentrantCorner: return GetMatrixForRectangularReentrantCorner(parameter, arrangementType);
                    }
                    // Reached only when the rectangular location matched no case. The break leads
                    // to the shared empty result at the end of the method.
                    break;

                // Oval has no WallEnd, WallCorner or ReentrantCorner branch. For example, Oval
                // with WallEnd leaves the inner switch, breaks and returns an empty sequence.
                case EColumnShape.Oval:                    
                    switch (parameter.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal: return this.GetMatrixForInternalOval(parameter, arrangementType);
                        case EColumnLocation.Edge: return this.GetMatrixForOvalEdge(parameter, arrangementType);
                        case EColumnLocation.Corner: return this.GetMatrixForOvalCorner(parameter, arrangementType);
                    }
                    break;
                // Circular supports ReentrantCorner, which Oval lacks, but like Oval it has no
                // WallEnd or WallCorner branch. Those two locations fall through to the empty
                // result.
                case EColumnShape.Circular:
                    switch (parameter.GeometryModel.EdgeTypeForArrangement)
                    {
                        case EColumnLocation.Internal: return this.GetMatrixForInternalCircular(parameter, arrangementType);
                        case EColumnLocation.Edge: return this.GetMatrixForCircularEdge(parameter, arrangementType);
                        case EColumnLocation.Corner: return this.GetMatrixForCircularCorner(parameter, arrangementType);
                        case EColumnLocation.ReentrantCorner: return GetMatrixForCircularReentrantCorner(parameter, arrangementType);
                    }
                    break;
            }

            // Shared fallback for every unhandled shape/location pair. It returns an empty
            // sequence, never null, so callers can enumerate the result without a null check.
            return Enumerable.Empty<int[,]>();


        }


        #region Type: Internal Rectangular

        /// <summary>
        /// Rechteck - Innen
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForInternalRectangular(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {
            // A diameter whose magnitude is at most 0.001 counts as unset and is replaced by 10 in
            // the initialiser below. Any other value is cast to int, which truncates toward zero,
            // so 12.7 becomes 12 and 16.0 stays 16. Every builder in this class repeats this same
            // rule.
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // An interior column needs no edge data, so only bounds, stud diameter and static
            // height are passed. Width goes to the horizontal length and Height to the vertical
            // one. No rail length is set here, unlike the edge and corner builders.
            var parameters = new InternalRectangularMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
            };

            // A new provider is created per call. Its result is returned as it comes, with no
            // filtering or copying here.
            var provider = new InternalRectangularMatrixProvider();

            return provider.GetMatrix(parameters);

        }


        #endregion Type: Internal Rectangular


        #region Type: Rectangular Wall-End

        /// <summary>
        /// Rechteck - Randstütze
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForRectangularEdge(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {
            // This local is used only for the edge lookups below. The initialiser still reads
            // parameter.GeometryModel directly, which is the same object.
            var geometry = parameter.GeometryModel;

            //=== Set the edge distance value for parameters
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The rail length for two anchors is d·(2·sr0_Factor + sr_Factor), that is, two end
            // spacings plus one inner spacing. For example, d = 200 with sr0_Factor = 0.35 and
            // sr_Factor = 0.75 gives 200·(0.70 + 0.75) = 290. The edge distance and side are left
            // out here and set by the checks below.
            var parameters = new RectangularEdgeMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // The localisation is named for the side where the edge lies; the direction says on
                // which side of its axis that is: Positive maps to Top for an X edge and to Right
                // for a Y edge, Negative to Bottom and Left.
                parameters.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                // Only an X edge with Positive direction reaches this branch, and it records the
                // side as Top together with the distance r taken from that same edge.
                parameters.EdgeLocalisation = EEdgeLocalisation.Top;
            }

            // The four checks are separate ifs, but each requires exactly one of EdgeX and EdgeY
            // to be non-null and a specific direction, so at most one of them assigns. If both
            // edges are set, neither is set, or the direction is neither Positive nor Negative,
            // EdgeDistance and EdgeLocalisation are not assigned here. They then keep whatever
            // value the parameter object already holds.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                // The distance again comes from EdgeX.r. Only the side differs from the Positive
                // case.
                parameters.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                // A Negative X direction places the edge at the Bottom.
                parameters.EdgeLocalisation = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // EdgeX is null in this branch, so the distance must come from EdgeY.r. A Negative
                // Y direction is recorded as Left.
                parameters.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                // Left and Right describe the Y-axis edge, while Top and Bottom in the X checks
                // above describe the X-axis edge.
                parameters.EdgeLocalisation = EEdgeLocalisation.Left;
            }

            // This check excludes the Negative Y case above through its direction test, so at most
            // one Y branch can run.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                // A Positive Y direction maps to Right, again with the distance taken from
                // EdgeY.r.
                parameters.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                parameters.EdgeLocalisation = EEdgeLocalisation.Right;
            }


            // The edge provider sees only one distance and one side. It never reads EdgeX or EdgeY
            // itself, so the mapping above is the only place where an edge becomes a side.
            var provider = new RectangularEdgeMatrixProvider();

            // The provider's sequence is returned unchanged to GetMatrix and from there to its
            // caller.
            return provider.GetMatrix(parameters);

        }

        /// <summary>
        /// Rechteck - Wandende
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForWallend(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {

            // A wall end uses the same edge detection as the rectangular edge builder, including
            // the rule that exactly one of EdgeX and EdgeY must be set. It differs in the distance
            // it passes and in the provider it calls.
            IGeometryModel geometry = parameter.GeometryModel;

            //=== Set the edge distance value for parameters
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // This builder reuses the rectangular edge parameter type and computes the rail length
            // in the same way, for example 290 for d = 200 with factors 0.35 and 0.75.
            var parameters = new RectangularEdgeMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
            };

            // X-Edge
            if ((geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY == null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive))
            {
                // The distance is fixed at 0.0 whatever EdgeX.r holds. At a wall end only the side
                // reaches the provider, and the r value of the edge is ignored.
                parameters.EdgeDistance = 0.0;
                parameters.EdgeLocalisation = EEdgeLocalisation.Top;
            }


            // Same exactly-one-edge condition as in the edge builder. If both EdgeX and EdgeY are
            // set, no side is assigned by any of the four checks.
            if ((geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY == null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative))
            {
                // A Negative X direction places the edge at the Bottom, with zero distance.
                parameters.EdgeDistance = 0.00;
                parameters.EdgeLocalisation = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if ((geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX == null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative))
            {
                // With EdgeX null and a Negative Y direction, the side is Left and the distance
                // stays zero.
                parameters.EdgeDistance = 0.00;
                parameters.EdgeLocalisation = EEdgeLocalisation.Left;
            }

            // This check and the one above are separated by their direction tests, so at most one
            // of the two Y branches assigns.
            if ((geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX == null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive))
            {
                // A Positive Y direction gives Right with zero distance, matching the other three
                // wall-end branches.
                parameters.EdgeDistance = 0.00;
                parameters.EdgeLocalisation = EEdgeLocalisation.Right;
            }

            // Same parameter type as the edge builder but a different provider. The choice of
            // provider is what separates a wall end from an edge column.
            var provider = new WallendMatrixProvider();

            // The sequence from the wall-end provider is passed back without change.
            return provider.GetMatrix(parameters);

        }


        #endregion Type: Rectangular Wall-End

        #region Type: Rectangular Corner

        /// <summary>
        /// Rechteck - Ecke
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForRectangularCorner(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {
            // A corner has an edge on both axes, so X and Y are handled separately and each fills
            // its own distance/side pair.
            IGeometryModel geometry = parameter.GeometryModel;

            //=== Set the edge distance value for parameters
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The corner parameter type holds separate X and Y distances and sides, unlike the
            // single pair used by the edge type. The rail length is computed the same way as in
            // the edge builders.
            var parameters = new RectangularCornerMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // The X distance comes from EdgeX.r and the side is Top for a Positive direction.
                parameters.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                parameters.EdgeLocalisationX = EEdgeLocalisation.Top;
            }

            // Unlike the edge builders, these checks do not require the other edge to be null, so
            // with both edges present one X pair and one Y pair are set. An absent edge leaves its
            // pair unassigned. For example, EdgeX Positive with EdgeY null sets only EdgeDistanceX
            // and EdgeLocalisationX to Top.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                // The X distance still comes from EdgeX.r, and a Negative direction gives Bottom.
                parameters.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                parameters.EdgeLocalisationX = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // The Y checks write different properties than the X checks, so the order between
                // the two axes does not affect the result.
                parameters.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                parameters.EdgeLocalisationY = EEdgeLocalisation.Left;
            }

            // Within the Y axis, the direction test keeps the Left and Right branches mutually
            // exclusive.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                // A Positive Y direction gives Right, with the distance taken from EdgeY.r.
                parameters.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                parameters.EdgeLocalisationY = EEdgeLocalisation.Right;
            }

            // The corner provider receives both pairs and the shared sizes in a single parameter
            // object.
            var provider = new RectangularCornerMatrixProvider();

            // The provider's result is returned as it comes.
            return provider.GetMatrix(parameters);
        }



        /// <summary>
        /// Rechteck - Wandecke
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForWallCorner(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {
            // A wall corner uses the same per-axis detection as the rectangular corner builder,
            // but it passes zero distances.
            IGeometryModel geometry = parameter.GeometryModel;

            //=== Set the edge distance value for parameters
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // This builder reuses the corner parameter type and sends it to the wall-corner
            // provider below.
            var matrixParameters = new RectangularCornerMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // The X distance is set to zero and EdgeX.r is ignored, as in the wall-end
                // builder. Only the side Top is carried for a Positive direction.
                matrixParameters.EdgeDistanceX = 0.00;
                matrixParameters.EdgeLocalisationX = EEdgeLocalisation.Top;
            }

            // A Negative X direction gives Bottom, again with zero distance.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                matrixParameters.EdgeDistanceX = 0.00;
                matrixParameters.EdgeLocalisationX = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // A Negative Y direction gives Left with a zero Y distance.
                matrixParameters.EdgeDistanceY = 0.00;
                matrixParameters.EdgeLocalisationY = EEdgeLocalisation.Left;
            }

            // The two Y checks differ only in direction, so at most one of them runs. If EdgeY is
            // null, the Y pair is not assigned at all.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                matrixParameters.EdgeDistanceY = 0.00;
                matrixParameters.EdgeLocalisationY = EEdgeLocalisation.Right;
            }

            // Same parameter type as the corner builder but a different provider. That provider is
            // the only thing separating a wall corner from a plain corner, apart from the zero
            // distances.
            var provider = new WallcornerMatrixProvider();

            // The wall-corner result is returned without change.
            return provider.GetMatrix(matrixParameters);
        }


        /// <summary>
        /// Rechteck - Einspringende Ecke
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForRectangularReentrantCorner(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {
            // The re-entrant corner body matches the rectangular corner builder, including
            // distances taken from r on each axis. Only the provider at the end differs.
            IGeometryModel geometry = parameter.GeometryModel;

            //=== Set the edge distance value for parameters
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The re-entrant case reuses the rectangular corner parameter type. It has no
            // parameter type of its own.
            var parameters = new RectangularCornerMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // The X distance comes from EdgeX.r with Top for a Positive direction, the same as
                // for a plain corner.
                parameters.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                parameters.EdgeLocalisationX = EEdgeLocalisation.Top;
            }

            // A Negative X direction gives Bottom. Each axis still has at most one assignment.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                parameters.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                parameters.EdgeLocalisationX = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // A Negative Y direction gives Left, with the distance taken from EdgeY.r.
                parameters.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                parameters.EdgeLocalisationY = EEdgeLocalisation.Left;
            }

            // A Positive Y direction leads to Right. If EdgeY is null, both Y checks fail and the
            // Y pair stays unassigned.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                parameters.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                parameters.EdgeLocalisationY = EEdgeLocalisation.Right;
            }

            // The routing to the re-entrant corner provider is the only difference from the plain
            // corner case.
            var provider = new RectangularReentrantCornerMatrixProvider();

            // The re-entrant provider's sequence is returned unchanged.
            return provider.GetMatrix(parameters);
        }

        #endregion Type: Rectangular Corner


        #region Type: Oval 

        /// <summary>
        /// Oval - Innen
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForInternalOval(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {

            // Same diameter rule as the rectangular builders: a magnitude of 0.001 or less gives
            // 10, and anything else is truncated to int.
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The provider takes no constructor arguments, so creating it before the parameter
            // object has no effect on the result.
            var provider = new InternalOvalMatrixProvider();

            // Oval and circular parameter objects take the spacings as lengths, sr0 = sr0_Factor·d
            // and sr = sr_Factor·d. For example, d = 200 with factors 0.35 and 0.75 gives 70 and
            // 150. The internal oval gets no rail length and no edge data.
            var param = new InternalOvalMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                sr0 = parameter.sr0_Factor * parameter.d,
                sr = parameter.sr_Factor * parameter.d,
            };

            // The interior oval result is returned as it comes.
            return provider.GetMatrix(param);

        }

        /// <summary>
        /// Oval Randstütze
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForOvalEdge(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {

            // The oval edge reuses the exactly-one-edge mapping of the rectangular edge builder,
            // with distances taken from r.
            IGeometryModel geometry = parameter.GeometryModel;

            //=== Set the edge distance value for parameters
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // Both the combined rail length and the separate spacings are passed, and they agree.
            // With the example figures, the rail length is 2·70 + 150 = 290, the same as 200·(0.70
            // + 0.75).
            var matrixParams = new OvalEdgeMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
                sr0 = parameter.sr0_Factor * parameter.d,
                sr = parameter.sr_Factor * parameter.d,
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // An X edge with Positive direction and no Y edge gives Top with the distance from
                // EdgeX.r.
                matrixParams.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                matrixParams.EdgeLocalisation = EEdgeLocalisation.Top;
            }

            // If both EdgeX and EdgeY are present, none of the four checks fires and the single
            // distance/side pair is left unassigned.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                // A Negative X direction gives Bottom, with the distance from EdgeX.r.
                matrixParams.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                matrixParams.EdgeLocalisation = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // With EdgeX null and a Negative Y direction, the side is Left and the distance
                // comes from EdgeY.r.
                matrixParams.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                matrixParams.EdgeLocalisation = EEdgeLocalisation.Left;
            }

            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                // A Positive Y direction gives Right, with the distance from EdgeY.r.
                matrixParams.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                matrixParams.EdgeLocalisation = EEdgeLocalisation.Right;
            }


            // The oval-specific edge provider receives the filled parameters.
            var provider = new OvalEdgeMatrixProvider();

            // The oval edge provider's sequence is returned unchanged.
            return provider.GetMatrix(matrixParams);
        }

        /// <summary>
        /// Oval Ecke
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForOvalCorner(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {

            // The oval corner uses the per-axis corner logic, so each of EdgeX and EdgeY may
            // independently set its own pair.
            IGeometryModel geometry = parameter.GeometryModel;

            //=== Set the edge distance value for parameters
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The oval corner parameter type carries the rail length, both spacings and the two
            // distance/side pairs.
            var matrixParams = new OvalCornerMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
                sr0 = parameter.sr0_Factor * parameter.d,
                sr = parameter.sr_Factor * parameter.d,
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // The X distance comes from EdgeX.r and a Positive direction gives Top.
                matrixParams.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                matrixParams.EdgeLocalisationX = EEdgeLocalisation.Top;
            }

            // A Negative X direction gives Bottom. The other edge is not tested here, unlike in
            // the edge builders.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                matrixParams.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                matrixParams.EdgeLocalisationX = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // A Negative Y direction gives Left, with the distance from EdgeY.r.
                matrixParams.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                matrixParams.EdgeLocalisationY = EEdgeLocalisation.Left;
            }
            // A Positive Y direction gives Right. A null EdgeY skips both Y checks.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                matrixParams.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                matrixParams.EdgeLocalisationY = EEdgeLocalisation.Right;
            }

            // The oval corner provider receives both axis pairs at once.
            var provider = new OvalCornerMatrixProvider();

            // Its result is returned as it comes.
            return provider.GetMatrix(matrixParams);

        }
        #endregion Type: Oval




        #region Type: Circular 

        /// <summary>
        /// Kreis - Innen
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForInternalCircular(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {

            // Same diameter fallback of 10 for a magnitude of 0.001 or less, and truncation to int
            // otherwise.
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The provider is created first. Its constructor takes nothing from the parameters, so
            // the order does not matter.
            var provider = new InternalCircularMatrixProvider();

            // This builder is identical in shape to the interior oval one, with spacings sr0 =
            // sr0_Factor·d and sr = sr_Factor·d and no rail length or edge data.
            var param = new InternalCircularMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                sr0 = parameter.sr0_Factor * parameter.d,
                sr = parameter.sr_Factor * parameter.d,
            };

            // The interior circular result is returned unchanged.
            return provider.GetMatrix(param);
        }

        /// <summary>
        /// Kreis - Randstütze
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForCircularEdge(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {
            // The circular edge follows the same exactly-one-edge mapping as the rectangular and
            // oval edge builders.
            IGeometryModel geometry = parameter.GeometryModel;

            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The edge parameter type for circular columns carries the rail length as well as the
            // separate sr0 and sr lengths.
            var param = new EdgeCircularMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
                sr0 = parameter.sr0_Factor * parameter.d,
                sr = parameter.sr_Factor * parameter.d,
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // An X edge with Positive direction and no Y edge gives Top with the distance from
                // EdgeX.r.
                param.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                param.EdgeLocalisation = EEdgeLocalisation.Top;
            }

            // A Negative X direction gives Bottom. With both edges present, none of the four
            // branches assigns.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                param.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                param.EdgeLocalisation = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // With EdgeX null and a Negative Y direction, the side is Left and the distance
                // comes from EdgeY.r.
                param.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                param.EdgeLocalisation = EEdgeLocalisation.Left;
            }

            // A Positive Y direction gives Right. The direction tests keep the two Y branches from
            // both firing.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null
                && geometry.InnerPerimeterAdditionalProperties.EdgeX == null
                && geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                param.EdgeDistance = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                param.EdgeLocalisation = EEdgeLocalisation.Right;
            }


            // The circular edge provider receives the single distance/side pair.
            var provider = new CircularEdgeMatrixProvider();

            // The circular edge provider's sequence is returned unchanged.
            return provider.GetMatrix(param);
        }

        /// <summary>
        /// Kreis - Ecke
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForCircularCorner(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {
            // The circular corner handles each axis independently, so both pairs are set when both
            // edges are present.
            IGeometryModel geometry = parameter.GeometryModel;
            // Same diameter rule as every other builder in this class.
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The parameter type carries the rail length, both spacings and separate X and Y
            // distance/side pairs.
            var param = new CircularCornerMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
                sr0 = parameter.sr0_Factor * parameter.d,
                sr = parameter.sr_Factor * parameter.d,
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // The X distance comes from EdgeX.r and a Positive direction gives Top.
                param.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                param.EdgeLocalisationX = EEdgeLocalisation.Top;
            }

            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                // A Negative X direction gives Bottom, still with the distance from EdgeX.r.
                param.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                param.EdgeLocalisationX = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // A Negative Y direction gives Left, with the distance from EdgeY.r.
                param.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                param.EdgeLocalisationY = EEdgeLocalisation.Left;
            }
            // A Positive Y direction gives Right. A null EdgeY leaves the Y pair unassigned.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                param.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                param.EdgeLocalisationY = EEdgeLocalisation.Right;
            }

            // The circular corner provider receives both axis pairs.
            var provider = new CircularCornerMatrixProvider();

            // Its result is returned as it comes.
            return provider.GetMatrix(param);


        }

        /// <summary>
        /// Kreis - Einspringende Ecke
        /// </summary>
        internal IEnumerable<int[,]> GetMatrixForCircularReentrantCorner(ArrangementStrategy_Model parameter, EArrangementType arrangementType)
        {
            // The circular re-entrant corner body matches the circular corner builder. Only the
            // provider differs.
            IGeometryModel geometry = parameter.GeometryModel;
            // Same diameter fallback and truncation as every other builder.
            bool diameterGreaterThanZero = Math.Abs(parameter.RalrotiaStudDiameter) > 0.001;

            // The re-entrant case reuses the circular corner parameter type, so it gets the same
            // rail length, spacings and per-axis pairs.
            var matrixParameters = new CircularCornerMatrixParameter()
            {
                ArrangementType = arrangementType,
                ColumnLengthHorizontal = parameter.GeometryModel.ColumnBounds.Width,
                ColumnLengthVertical = parameter.GeometryModel.ColumnBounds.Height,
                DiameterAnchor = diameterGreaterThanZero ? (int)parameter.RalrotiaStudDiameter : 10,
                StaticHeight = parameter.d,
                RailLengthWithTwoAnchors = parameter.d * ((parameter.sr0_Factor * 2.0) + parameter.sr_Factor),
                sr0 = parameter.sr0_Factor * parameter.d,
                sr = parameter.sr_Factor * parameter.d,
            };

            // X-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            {
                // The X distance comes from EdgeX.r and a Positive direction gives Top, as for a
                // plain circular corner.
                matrixParameters.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                matrixParameters.EdgeLocalisationX = EEdgeLocalisation.Top;
            }

            if (geometry.InnerPerimeterAdditionalProperties.EdgeX != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            {
                // A Negative X direction gives Bottom, with the distance from EdgeX.r.
                matrixParameters.EdgeDistanceX = geometry.InnerPerimeterAdditionalProperties.EdgeX.r;
                matrixParameters.EdgeLocalisationX = EEdgeLocalisation.Bottom;
            }

            // Y-Edge
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            {
                // A Negative Y direction gives Left, with the distance from EdgeY.r.
                matrixParameters.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                matrixParameters.EdgeLocalisationY = EEdgeLocalisation.Left;
            }
            // A Positive Y direction gives Right. The X and Y pairs are written independently, so
            // their order does not matter.
            if (geometry.InnerPerimeterAdditionalProperties.EdgeY != null &&
                    geometry.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            {
                matrixParameters.EdgeDistanceY = geometry.InnerPerimeterAdditionalProperties.EdgeY.r;
                matrixParameters.EdgeLocalisationY = EEdgeLocalisation.Right;
            }

            // Routing to the circular re-entrant provider is the only difference from the circular
            // corner case.
            var provider = new CircularReentrantCornerMatrixProvider();

            // The re-entrant provider's sequence is returned unchanged to GetMatrix.
            return provider.GetMatrix(matrixParameters);


        }

        #endregion Type: Circular


        #endregion Methods
    }
}
