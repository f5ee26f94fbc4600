/*
 * Builds the u1* control perimeter for a circular column on a single slab edge, as arc sections
 * around the origin. CreatePerimeter accepts only a circle model with edge type Edge and exactly
 * one of EdgeX or EdgeY set, and picks one of four orientations from that edge's direction. Only
 * the top case computes geometry. The bottom, left and right cases reuse it and then turn every
 * section about the origin by 180°, 90° or 270°. The left and right cases also briefly move EdgeY
 * into EdgeX on the shared model and restore it.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Perimeter Strategy for a Circular Column on a single Edge.
    /// Definition see : "Leitfaden Durchstanzbewehrung" page 48, figure 33 -> u1*
    /// </summary>
    class PerimeterStrategy_CircularEdge_u1Star : PerimeterStrategy_Base
    {
        public PerimeterStrategy_CircularEdge_u1Star() : base()
        {
        }

        /// <summary>
        /// Returns null when the model is not an IColumnCircleModel, when its edge type is not
        /// Edge, when both or neither of EdgeX and EdgeY are set, or when the set edge's direction
        /// is neither Positive nor Negative. EdgeX Positive maps to top, EdgeX Negative to bottom,
        /// EdgeY Negative to left and EdgeY Positive to right.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // The Strategy resolves Column Circle
            if (!(model is IColumnCircleModel column_InternalCorner)) return null;
            // Checks for correct Edge Model
            if (column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeType != EColumnLocation.Edge) return null;

            // The Strategy test the relative position of the perimeter to the column to Decide the point of symmetric
            if (column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeX != null
                && column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeY == null
                && column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Positive)
            { return CreatePerimeter_EdgeTop(column_InternalCorner, ls); }

            if (column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeX != null
                && column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeY == null
                && column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeX.Direction == EMathDirection.Negative)
            { return CreatePerimeter_EdgeBottom(column_InternalCorner, ls); }

            if (column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeY != null
                && column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeX == null
                && column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Negative)
            { return CreatePerimeter_EdgeLeft(column_InternalCorner, ls); }

            if (column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeY != null
                && column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeX == null
                && column_InternalCorner.InnerPerimeterAdditionalProperties.EdgeY.Direction == EMathDirection.Positive)
            { return CreatePerimeter_EdgeRight(column_InternalCorner, ls); }

            return null;
        }

        /// <summary>
        /// All arcs share the origin as centre and use radius model.Radius + ls. Their total sweep
        /// da is the length π/4·(d + 4·dm) + dr, converted to degrees on a circle whose
        /// circumference is π·(d + 4·dm).
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeTop(IColumnCircleModel model, double ls)
        {
            Perimeter perimeter = new Perimeter();

            double r = model.Radius; // innenradius. bzw. radius des columns vergrößert..
                                     // in dN 6.4.5.3.1 Stellt l_u1 eine Erweiterung des Umfanges Ac/U, dar, weil keine Innenkante vorhanden ist.
            double dr = System.Math.Min(System.Math.PI / 4.0 * (model.d + 4 * model.dm), 3.0 * model.dm); // ein Aussenbogen nur innerhalb 1,5 d/dm vom Radius (bereits versetzt) ausgehend.

            // Example with d = 0.2 and dm = 0.2: d + 4·dm = 1.0, and π/4 ≈ 0.785 exceeds 3·dm =
            // 0.6, so dr = 0.6 and da = (0.785 + 0.6)·360/π ≈ 158.75°.
            double da = (System.Math.PI / 4.0 * (model.d + 4 * model.dm) + dr) * 360d / (System.Math.PI * (model.d + 4 * model.dm));

            // Above 180°, the sweep becomes a half circle from 180° to 0°, with a piece of sa =
            // (da − 180)/2 degrees before it and another after it.
            if (da > 180d)
            {
                double sa = (da - 180d) / 2.0;
                var smallArcSection = new ArcSection(0d, 0d, r + ls, 180 - sa, 180d);
                perimeter.Sections.Add(smallArcSection);

                // Halbkreis
                var halfArcSection = new ArcSection(0d, 0d, r + ls, 180d, 0d);
                perimeter.Sections.Add(halfArcSection);

                // small
                smallArcSection = new ArcSection(0d, 0d, r + ls, 0d, sa);
                perimeter.Sections.Add(smallArcSection);
            }
            else
            {
                // Otherwise the sweep is centred on 270° and split there into two halves of sa =
                // da/2. With da ≈ 158.75 this gives 190.62°–270° and 270°–349.38°.
                double sa = da / 2.0;
                var smallArcSection = new ArcSection(0d, 0d, r + ls, 270d - sa, 270d);
                perimeter.Sections.Add(smallArcSection);

                smallArcSection = new ArcSection(0d, 0d, r + ls, 270d, 270d + sa);
                perimeter.Sections.Add(smallArcSection);
            }

            return perimeter;
        }

        /// <summary>
        /// The matrix (-1, 0, 0, -1) maps (x, y) to (-x, -y), a 180° turn about the origin, so the
        /// top arcs' midpoint moves from 270° to 90°.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeBottom(IColumnCircleModel model, double ls)
        {
            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            Matrix transformMatrix = new Matrix(-1d, 0d, 0d, -1d, 0d, 0d);
            foreach (var section in perimeter.Sections)
            {
                // Both branches pass every vector that defines a section. TransformVector2D's
                // return values are not kept, so a section changes only as far as that call alters
                // the vectors it receives.
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    transformMatrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    transformMatrix.TransformVector2D(lineSection.StartVector);
                    transformMatrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    transformMatrix.TransformVector2D(arcSection.CenterVector);
                    transformMatrix.TransformVector2D(arcSection.StartVector);
                    transformMatrix.TransformVector2D(arcSection.EndVector);
                }
            }
            return perimeter;
        }

        /// <summary>
        /// EdgeY stands in as EdgeX during the top call, and afterwards EdgeX is reset to null.
        /// Null is the value CreatePerimeter required EdgeX to have before dispatching here, so the
        /// model ends as it came in when the call returns normally.
        /// </summary>
        private IPerimeter CreatePerimeter_EdgeLeft(IColumnCircleModel model, double ls)
        {
            var temp_y = model.InnerPerimeterAdditionalProperties.EdgeY;
            model.InnerPerimeterAdditionalProperties.EdgeX = temp_y;
            model.InnerPerimeterAdditionalProperties.EdgeY = null;

            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            model.InnerPerimeterAdditionalProperties.EdgeX = null;
            model.InnerPerimeterAdditionalProperties.EdgeY = temp_y;

            Matrix transformMatrix = Matrix.Identity;
            // Rotate(90) on the identity gives M11 = 0, M12 = 1, M21 = -1, M22 = 0, which maps (x,
            // y) to (-y, x). The top midpoint (0, -1) therefore lands at (1, 0).
            transformMatrix.Rotate(90);

            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    transformMatrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    transformMatrix.TransformVector2D(lineSection.StartVector);
                    transformMatrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    transformMatrix.TransformVector2D(arcSection.CenterVector);
                    transformMatrix.TransformVector2D(arcSection.StartVector);
                    transformMatrix.TransformVector2D(arcSection.EndVector);
                }
            }

            return perimeter;
        }

        private IPerimeter CreatePerimeter_EdgeRight(IColumnCircleModel model, double ls)
        {
            var temp_y = model.InnerPerimeterAdditionalProperties.EdgeY;
            model.InnerPerimeterAdditionalProperties.EdgeX = temp_y;
            model.InnerPerimeterAdditionalProperties.EdgeY = null;

            IPerimeter perimeter = CreatePerimeter_EdgeTop(model, ls);

            model.InnerPerimeterAdditionalProperties.EdgeX = null;
            model.InnerPerimeterAdditionalProperties.EdgeY = temp_y;

            Matrix transformMatrix = Matrix.Identity;
            transformMatrix.Rotate(90);
            // One factor is -I, so the order of multiplication does not matter. The product is a
            // 270° turn mapping (x, y) to (y, -x), which sends the top midpoint (0, -1) to (-1,
            // 0), opposite the left case.
            transformMatrix = new Matrix(-1d, 0d, 0d, -1d, 0d, 0d) * transformMatrix;

            foreach (var section in perimeter.Sections)
            {
                if (section is ILineSection)
                {
                    ILineSection lineSection = section as ILineSection;
                    transformMatrix.TransformVector2D((Vector2D)lineSection.DirectionVector);
                    transformMatrix.TransformVector2D(lineSection.StartVector);
                    transformMatrix.TransformVector2D(lineSection.EndVector);
                }
                else if (section is IArcSection)
                {
                    IArcSection arcSection = section as IArcSection;
                    transformMatrix.TransformVector2D(arcSection.CenterVector);
                    transformMatrix.TransformVector2D(arcSection.StartVector);
                    transformMatrix.TransformVector2D(arcSection.EndVector);
                }
            }

            return perimeter;
        }
    }
}
