/*
 * Builds the u1* control perimeter for a column in an internal wall corner as an open chain: a
 * line, an optional quarter arc of radius ls, and a second line at right angles. CreatePerimeter
 * requires a WallCorner model with both EdgeX and EdgeY set, and picks a quadrant from their
 * directions. Only CornerTopLeft computes coordinates. The other three cases mirror or rotate its
 * sections about the origin, and they swap arc end points wherever a mirror reverses the turning
 * sense. Two of them negate edge angles on the shared model around that call and then negate them
 * back.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System.Windows.Media;

namespace RalroTia.Perimeter
{
    /// <summary>
    /// Perimeter Strategy for a Internal Corner Column.
    /// Also: Source -> Leitfaden Durchstanzbewehrung, figure 33, u1*
    /// </summary>
    class PerimeterStrategy_InternalCorner_u1Star : PerimeterStrategy_Base
    {
        public PerimeterStrategy_InternalCorner_u1Star() : base()
        {
        }

        /// <summary>
        /// Returns null for any other model type or edge type, for a missing edge, or for a
        /// direction other than Positive or Negative. The accepted (EdgeX, EdgeY) pairs are (+, −)
        /// top left, (+, +) top right, (−, −) bottom left and (−, +) bottom right.
        /// </summary>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            // The Strategy resolves Internal Corner Column
            if (!(model is IColumnInternalCornerModel column_InternalCorner)) return null;
            // Checks for correct Edge Model
            if (column_InternalCorner.EdgeType != EColumnLocation.WallCorner) return null;

            // The Strategy test the relative position of the perimeter to the column to Decide the point of symmetric
            if (column_InternalCorner.EdgeX != null
                && column_InternalCorner.EdgeY != null
                && column_InternalCorner.EdgeX.Direction == EMathDirection.Positive
                && column_InternalCorner.EdgeY.Direction == EMathDirection.Negative)
            { return CreatePerimeter_CornerTopLeft(column_InternalCorner, ls); }

            if (column_InternalCorner.EdgeX != null
                && column_InternalCorner.EdgeY != null
                && column_InternalCorner.EdgeX.Direction == EMathDirection.Positive
                && column_InternalCorner.EdgeY.Direction == EMathDirection.Positive)
            { return CreatePerimeter_CornerTopRight(column_InternalCorner, ls); }

            if (column_InternalCorner.EdgeY != null
                && column_InternalCorner.EdgeX != null
                && column_InternalCorner.EdgeX.Direction == EMathDirection.Negative
                && column_InternalCorner.EdgeY.Direction == EMathDirection.Negative)
            { return CreatePerimeter_CornerBottomLeft(column_InternalCorner, ls); }

            if (column_InternalCorner.EdgeY != null
                && column_InternalCorner.EdgeX != null
                && column_InternalCorner.EdgeX.Direction == EMathDirection.Negative
                && column_InternalCorner.EdgeY.Direction == EMathDirection.Positive)
            { return CreatePerimeter_CornerBottomRight(column_InternalCorner, ls); }

            return null;
        }

        /// <summary>
        /// Each leg is half of min(2·LengthOfInfluence, 2·Wallthickness, 3·dm), measured back from
        /// the corner point (LengthOfInfluence/2, −LengthOfInfluence/2). Example: LengthOfInfluence
        /// 0.4, Wallthickness 0.25 and dm 0.2 give min(0.8, 0.5, 0.6) = 0.5, so each leg is 0.25
        /// and the corner point is (0.2, −0.2). Because this method is virtual and the three other
        /// cases call it, an override changes all four orientations.
        /// </summary>
        protected virtual IPerimeter CreatePerimeter_CornerTopLeft(IColumnInternalCornerModel model, double ls)
        {
            var perimeter = new Perimeter();

            double innenabmessung = model.Wallthickness;
            double l_y = model.LengthOfInfluence;
            double l_idAddSum = System.Math.Min(2 * l_y, System.Math.Min(2 * innenabmessung, 3 * model.dm));
            double l_idAddX = l_idAddSum / 2.0;
            double l_idAddY = l_idAddSum / 2.0;
            double l_idSurfaceX = model.LengthOfInfluence / 2.0;
            double l_idSurfaceY = model.LengthOfInfluence / 2.0;

            // In the example with ls = 0.1, the first line runs along y = −0.3 from x = 0.2 − 0.25
            // = −0.05 to x = 0.2.
            var lineSection = new LineSection(l_idSurfaceX - l_idAddX, -(l_idSurfaceY + ls), l_idSurfaceX, -(l_idSurfaceY + ls));
            perimeter.Sections.Add(lineSection);


            // Wenn Scheitelpunkt vorhanden, dann hier. 
            // ... ls = 0 ist nicht signifikant
            if (ls > 0.0001)
            {
                // Insert Arc
                var arcSection = new ArcSection(l_idSurfaceX, -l_idSurfaceY, ls, -90, 0);
                // The arc is centred on the corner point, so its −90° and 0° points, (0.2, −0.3)
                // and (0.3, −0.2), are the first line's end and the second line's start. When ls
                // is at most 0.0001, no arc is added and the two lines meet within that tolerance.
                perimeter.Sections.Add(arcSection);
            }


            // The second line runs along x = 0.3 from y = −0.2 to −0.2 + 0.25 = 0.05, which makes
            // the chain symmetric about the diagonal y = −x.
            double startX = l_idSurfaceX + ls;
            lineSection = new LineSection(startX, -l_idSurfaceY, startX, -l_idSurfaceY + l_idAddY);
            perimeter.Sections.Add(lineSection);

            return perimeter;
        }

        /// <summary>
        /// Negating the edge angles twice leaves them at their original values. The matrix (-1, 0,
        /// 0, 1) maps (x, y) to (-x, y), which mirrors the chain across the y axis.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerTopRight(IColumnInternalCornerModel model, double ls)
        {
            // Mirror Internal Corner Column
            // #. Switch Edge
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // #. Create Perimeter as usual
            IPerimeter perimeter = CreatePerimeter_CornerTopLeft(model, ls);

            // #. Undo Switch Edge
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // Mirror perimeter via Axis x
            Matrix transformMatrix = new Matrix(-1d, 0d, 0d, 1d, 0d, 0d);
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

                    // A mirror reverses an arc's turning sense, so the arc's start and end are
                    // swapped to restore it. In the example, the arc from (0.2, −0.3) to (0.3,
                    // −0.2) becomes (−0.3, −0.2) to (−0.2, −0.3).
                    double temp_x = arcSection.StartVector.X;
                    double temp_y = arcSection.StartVector.Y;

                    arcSection.StartVector.X = arcSection.EndVector.X;
                    arcSection.StartVector.Y = arcSection.EndVector.Y;

                    arcSection.EndVector.X = temp_x;
                    arcSection.EndVector.Y = temp_y;
                }
            }
            return perimeter;
        }

        /// <summary>
        /// Only EdgeX.Angle is negated around the call. The matrix (1, 0, 0, -1) maps (x, y) to (x,
        /// -y), which mirrors the chain across the x axis to above it.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomLeft(IColumnInternalCornerModel model, double ls)
        {
            // Mirror Internal Corner Column
            // #. Switch Edge
            model.EdgeX.Angle *= -1;

            // #. Create Perimeter as usual
            IPerimeter perimeter = CreatePerimeter_CornerTopLeft(model, ls);

            // #. Undo Switch Edge
            model.EdgeX.Angle *= -1;

            // Mirror perimeter via Axis x
            Matrix transformMatrix = new Matrix(1d, 0d, 0d, -1d, 0d, 0d);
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

                    // After the same swap, the example arc runs from (0.3, 0.2) to (0.2, 0.3).
                    double temp_x = arcSection.StartVector.X;
                    double temp_y = arcSection.StartVector.Y;

                    arcSection.StartVector.X = arcSection.EndVector.X;
                    arcSection.StartVector.Y = arcSection.EndVector.Y;

                    arcSection.EndVector.X = temp_x;
                    arcSection.EndVector.Y = temp_y;
                }
            }
            return perimeter;
        }

        /// <summary>
        /// The model is not touched here. The matrix (-1, 0, 0, -1) turns the chain 180° about the
        /// origin, so the example corner point moves to (−0.2, 0.2). A rotation keeps an arc's
        /// turning sense, so no start/end swap is needed.
        /// </summary>
        private IPerimeter CreatePerimeter_CornerBottomRight(IColumnInternalCornerModel model, double ls)
        {
            // #. Create Perimeter as usual
            IPerimeter perimeter = CreatePerimeter_CornerTopLeft(model, ls);

            // Rotate perimeter by 180°
            Matrix transformMatrix = new Matrix(-1d, 0d, 0d, -1d, 0d, 0d);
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
