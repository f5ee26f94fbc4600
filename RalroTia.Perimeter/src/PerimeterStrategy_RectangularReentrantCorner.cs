/*
 * Builds the critical shear perimeter of a rectangular column at a reentrant corner, from line and
 * arc sections set out by ls from the column faces. CreatePerimeter picks one of four corners from
 * the directions of EdgeX and EdgeY. Only the top-left case builds geometry; the other three build
 * it and then mirror it across an axis or turn it half round. The top-left build lays out the four
 * sides, rounds three corners with arcs and adds none at the top-left. It then hands the result to
 * CutOutTheCorner, which replaces the caller's perimeter and throws if the result got longer.
 */
namespace RalroTia.Perimeter
{
    using System.Windows.Media;
    using SellaVia.Math;
    using RalroTia.Contracts;
    using ILineSection = Contracts.ILineSection;
    using LineSection = Contracts.LineSection;

    /// <summary>
    /// Rectangular reentrant corner column shear perimeter generation strategy.
    /// </summary>
    internal class PerimeterStrategy_RectangularReentrantCorner : PerimeterStrategy_Base
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PerimeterStrategy_RectangularReentrantCorner" /> class.
        /// </summary>
        public PerimeterStrategy_RectangularReentrantCorner()
            : base()
        { 
        }
        #endregion

        #region StrategyBase implementation
        /// <summary>
        /// Create a <see cref="IPerimeter"/> from the shear perimeter geometry model <see cref="IGeometryModel"/>.
        /// </summary>
        /// <param name="model">The base model.</param> 
        /// <param name="ls">The distance between the critical shear perimeter and 
        /// the support axis of columns (ls).</param>
        /// <returns>
        /// A calculated shear perimeter; otherwise, <see langword="null"/>.
        /// </returns>
        public override IPerimeter CreatePerimeter(IGeometryModel model, double ls)
        {
            var obj = model as IGeometryModel;
            // Only models marked as a reentrant corner are handled; anything else gets null.
            if (obj == null || obj.EdgeType != EColumnLocation.ReentrantCorner)
            {
                return null;
            }

            // EdgeX positive with EdgeY negative is the top-left case. Every branch requires both
            // edges, so a model missing either one falls through to null. The builders read
            // EdgeX.r and EdgeY.r without their own null checks.
            if (obj.EdgeX != null && obj.EdgeY != null &&
                obj.EdgeX.Direction == EMathDirection.Positive && obj.EdgeY.Direction == EMathDirection.Negative)
            {
                //Top left
                var perimeterTopLeft = this.CreatePerimeter_CornerTopLeft(model, ls);
                return perimeterTopLeft;
            }

            // Both directions positive: the top-left layout is mirrored across the Y axis.
            if (obj.EdgeX != null && obj.EdgeY != null &&
                obj.EdgeX.Direction == EMathDirection.Positive && obj.EdgeY.Direction == EMathDirection.Positive)
            {
                //Top Right
                var perimeterTopRight = this.CreatePerimeter_CornerTopRight(model, ls);
                return perimeterTopRight;
            }

            // Both directions negative: the top-left layout is mirrored across the X axis.
            if (obj.EdgeY != null && obj.EdgeX != null &&
                obj.EdgeX.Direction == EMathDirection.Negative && obj.EdgeY.Direction == EMathDirection.Negative)
            {
                //Bottom Left
                var perimeterBottomLeft = this.CreatePerimeter_CornerBottomLeft(model, ls);
                return perimeterBottomLeft;
            }

            // EdgeX negative with EdgeY positive: the top-left layout is turned half round.
            if (obj.EdgeY != null && obj.EdgeX != null &&
                obj.EdgeX.Direction == EMathDirection.Negative && obj.EdgeY.Direction == EMathDirection.Positive)
            {
                var perimeterBottomRight = this.CreatePerimeter_CornerBottomRight(model, ls);
                return perimeterBottomRight;
            }

            // Any other combination of directions reaches here and yields null.
            return null;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Create a <see cref="IPerimeter"/> from the shear perimeter geometry model <see cref="IGeometryModel"/>.
        /// </summary>
        /// <param name="model">The base model.</param>
        /// <param name="ls">The distance between the critical shear perimeter and 
        /// the support axis of columns (ls).</param>
        /// <returns>
        /// A calculated shear perimeter; otherwise, <see langword="null"/>.
        /// </returns>
        protected virtual IPerimeter CreatePerimeter_CornerTopLeft(IGeometryModel model, double ls)
        {
            // Needs an IColumnRectangleModel for x, y, x1 and y1; other models get null.
            var obj = model as IColumnRectangleModel;
            if (obj == null)
            {
                return null;
            }

            IPerimeter perimeter = new Perimeter();

            var wHalf = obj.x / 2;
            var hHalf = obj.y / 2;

            var isxp0y0 = System.Math.Abs(obj.x - obj.x1) < 0.0001;

            var isyp0y0 = System.Math.Abs(obj.y - obj.y1) < 0.0001;

            // These cap how far the top and left lines run when the matching edge distance r is
            // negative. The width is the smallest of x plus EdgeY.r, twice y and 1.5 times dm; the
            // height is the smaller of y plus EdgeX.r and 1.5 times dm. Example: x 400, y 300,
            // EdgeY.r -100, dm 150 gives min(300, 600, 225) = 225.
            var emptyWidthReCalc =
                System.Math.Min(System.Math.Min(obj.x + obj.EdgeY.r, (2 * obj.y)), 1.5 * model.dm);

            var emptyHeightReCalc = System.Math.Min(obj.y + obj.EdgeX.r, 1.5 * model.dm);

            // For the Ec2 column type the 1.5 dm cap is dropped, so the same example gives 300.
            if (model.LargeAndElongatedColumns == ERalroTiaColumnType.Ec2)
            {
                emptyWidthReCalc = System.Math.Min(obj.x + obj.EdgeY.r, 2 * obj.y);
                emptyHeightReCalc = obj.y + obj.EdgeX.r;
            }

            LineSection line;

            // When x matches x1, the top and bottom sides are single lines at y equal to plus or
            // minus (hHalf + ls). With EdgeY.r zero or more, the top line reaches out to x =
            // -wHalf - ls, the x of the left line, so the two meet at the corner with no arc. With
            // a negative EdgeY.r it runs only emptyWidthReCalc back from its right end.
            if (isxp0y0)
            {
                //base line.
                var distance = hHalf + ls;
                if (obj.EdgeY.r >= 0)
                {
                    line = new LineSection(
                        new Vector2D(-wHalf - ls, distance),
                        new Vector2D(wHalf, distance));
                }
                else
                {
                    line = new LineSection(
                        new Vector2D(wHalf - emptyWidthReCalc, distance),
                        new Vector2D(wHalf, distance));
                }

                perimeter.Sections.Add(line);

                distance = -distance;
                // The bottom line always spans -wHalf to wHalf; the bottom corner arcs link its
                // ends to the side lines.
                line = new LineSection(
                    new Vector2D(-wHalf, distance), 
                    new Vector2D(wHalf, distance));
                perimeter.Sections.Add(line);
            }
            else
            {
                // Otherwise each side keeps only an x1/2-long piece at each end and leaves the
                // middle open. The top-left piece, starting at -wHalf - ls, is left out entirely
                // when EdgeY.r is negative.
                var dl = obj.x1 / 2;
                var h2 = hHalf + ls;

                if (obj.EdgeY.r >= 0)
                {
                    line = new LineSection(
                        new Vector2D(-wHalf - ls, h2),
                        new Vector2D(-wHalf + dl, h2));
                    perimeter.Sections.Add(line);
                }

                line = new LineSection(
                    new Vector2D(wHalf - dl, h2), 
                    new Vector2D(wHalf, h2));
                perimeter.Sections.Add(line);

                // The bottom pieces do not depend on EdgeY.r.
                h2 = -h2;
                line = new LineSection(
                    new Vector2D(-wHalf, h2), 
                    new Vector2D(-wHalf + dl, h2));
                perimeter.Sections.Add(line);

                line = new LineSection(
                    new Vector2D(wHalf - dl, h2), 
                    new Vector2D(wHalf, h2));
                perimeter.Sections.Add(line);
            }

            // The left and right sides follow the same rules with EdgeX.r, emptyHeightReCalc and
            // y1. The left line at x = -(wHalf + ls) reaches up to hHalf + ls when EdgeX.r is zero
            // or more, meeting the top line. Otherwise it stops emptyHeightReCalc above -hHalf.
            if (isyp0y0)
            {
                var xw = -(wHalf + ls);

                if (obj.EdgeX.r >= 0)
                {
                    line = new LineSection(
                        new Vector2D(xw, -hHalf),
                        new Vector2D(xw, hHalf + ls));
                }
                else
                {
                    line = new LineSection(
                        new Vector2D(xw, -hHalf),
                        new Vector2D(xw, -hHalf + emptyHeightReCalc));
                }

                perimeter.Sections.Add(line);

                xw = -xw;
                line = new LineSection(
                    new Vector2D(xw, -hHalf), 
                    new Vector2D(xw, hHalf));
                perimeter.Sections.Add(line);
            }
            else
            {
                // Example: y1 200 gives dh 100, so each side piece is 100 long. The top-left one
                // runs a further ls so it reaches the top line's height.
                var dh = obj.y1 / 2;
                var xw = -(wHalf + ls);

                if (obj.EdgeX.r >= 0)
                {
                    line = new LineSection(
                        new Vector2D(xw, hHalf - dh),
                        new Vector2D(xw, hHalf + ls));
                    perimeter.Sections.Add(line);
                }

                line = new LineSection(
                    new Vector2D(xw, -hHalf), 
                    new Vector2D(xw, -hHalf + dh));
                perimeter.Sections.Add(line);

                // The right pieces mirror the left ones at x = wHalf + ls but stop at plus or
                // minus hHalf, where the arcs take over.
                xw = -xw;

                line = new LineSection(
                    new Vector2D(xw, -hHalf), 
                    new Vector2D(xw, -hHalf + dh));
                perimeter.Sections.Add(line);

                line = new LineSection(
                    new Vector2D(xw, hHalf - dh), 
                    new Vector2D(xw, hHalf));
                perimeter.Sections.Add(line);
            }

            // Arcs of radius ls round the bottom-left, bottom-right and top-right corners. With ls
            // at or below 0.0001 they would have no length, so none are added.
            if (ls > 0.0001)
            {
                //Four round at the corners
                var arc = new ArcSection(-wHalf, -hHalf, ls, 180, 270);
                perimeter.Sections.Add(arc);

                arc = new ArcSection(wHalf, -hHalf, ls, -90, 0);
                perimeter.Sections.Add(arc);

                arc = new ArcSection(wHalf, hHalf, ls, 0, 90);
                perimeter.Sections.Add(arc);
            }

            // The cut point is offset from the column's top-left corner by -EdgeY.r in x and
            // EdgeX.r in y, each reduced by cutFit. The reach is 2 ls plus both absolute offsets.
            // Example: wHalf 200, hHalf 150, EdgeY.r 50, EdgeX.r 30, ls 100 gives a point of about
            // (-250, 180) and a reach of about 280.
            var cutFit = 0.00001;
            this.CutOutTheCorner(
                ref perimeter, 
                new Vector2D(-wHalf - (obj.EdgeY.r - cutFit), hHalf + (obj.EdgeX.r - cutFit)), 
                (2 * ls) + System.Math.Abs(obj.EdgeX.r - cutFit) + System.Math.Abs(obj.EdgeY.r - cutFit));

            return perimeter;
        }

        /// <summary>
        /// Creates the perimeter_ corner top right.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="ls">The ls.</param>
        private IPerimeter CreatePerimeter_CornerTopRight(IGeometryModel model, double ls)
        {
            // Both edge angles are negated for the top-left build and negated back right after, so
            // the model returns with its original angles.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeterTopLeft = this.CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // The matrix maps (x, y) to (-x, y), a mirror across the Y axis that turns the
            // top-left layout into the top-right one.
            var transformMatrix = new Matrix(-1, 0, 0, 1, 0, 0);
            foreach (var section in perimeterTopLeft.Sections)
            {
                if (section is ILineSection)
                {
                    var sectionLine = section as ILineSection;
                    Extensions.TransformVector2D(transformMatrix, (Vector2D)sectionLine.DirectionVector);
                    Extensions.TransformVector2D(transformMatrix, sectionLine.StartVector);
                    Extensions.TransformVector2D(transformMatrix, sectionLine.EndVector);
                    continue;
                }

                if (section is IArcSection)
                {
                    var sectionArc = section as IArcSection;
                    Extensions.TransformVector2D(transformMatrix, sectionArc.CenterVector);
                    Extensions.TransformVector2D(transformMatrix, sectionArc.StartVector);
                    Extensions.TransformVector2D(transformMatrix, sectionArc.EndVector);
                    // A mirror reverses the turning sense of each arc, so start and end are
                    // swapped to keep the arc running the same way round as before.
                    var varX = sectionArc.StartVector.X;
                    var varY = sectionArc.StartVector.Y;
                    sectionArc.StartVector.X = sectionArc.EndVector.X;
                    sectionArc.StartVector.Y = sectionArc.EndVector.Y;
                    sectionArc.EndVector.X = varX;
                    sectionArc.EndVector.Y = varY;
                }
            }

            return perimeterTopLeft;
        }

        /// <summary>
        /// Creates the perimeter_ corner bottom left.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="ls">The ls.</param>
        private IPerimeter CreatePerimeter_CornerBottomLeft(IGeometryModel model, double ls)
        {
            // Same angle negation and restore as in the top-right case.
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;
            var perimeterTopLeft = this.CreatePerimeter_CornerTopLeft(model, ls);
            model.EdgeX.Angle *= -1;
            model.EdgeY.Angle *= -1;

            // The matrix maps (x, y) to (x, -y), a mirror across the X axis, so arcs again get
            // their start and end swapped.
            var transformMatrix = new Matrix(1, 0, 0, -1, 0, 0);
            foreach (var section in perimeterTopLeft.Sections)
            {
                if (section is ILineSection)
                {
                    var sectionLine = section as ILineSection;
                    Extensions.TransformVector2D(transformMatrix, (Vector2D)sectionLine.DirectionVector);
                    Extensions.TransformVector2D(transformMatrix, sectionLine.StartVector);
                    Extensions.TransformVector2D(transformMatrix, sectionLine.EndVector);
                    continue;
                }

                if (section is IArcSection)
                {
                    var sectionArc = section as IArcSection;
                    Extensions.TransformVector2D(transformMatrix, sectionArc.CenterVector);
                    Extensions.TransformVector2D(transformMatrix, sectionArc.StartVector);
                    Extensions.TransformVector2D(transformMatrix, sectionArc.EndVector);
                    var varX = sectionArc.StartVector.X;
                    var varY = sectionArc.StartVector.Y;
                    sectionArc.StartVector.X = sectionArc.EndVector.X;
                    sectionArc.StartVector.Y = sectionArc.EndVector.Y;
                    sectionArc.EndVector.X = varX;
                    sectionArc.EndVector.Y = varY;
                }
            }

            return perimeterTopLeft;
        }

        /// <summary>
        /// Creates the perimeter_ corner bottom right.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="ls">The ls.</param>
        private IPerimeter CreatePerimeter_CornerBottomRight(IGeometryModel model, double ls)
        {
            // No angle negation or end swap here: the matrix maps (x, y) to (-x, -y), a half turn
            // that keeps every arc's turning sense.
            var perimeterTopLeft = this.CreatePerimeter_CornerTopLeft(model, ls);
            var transformMatrix = new Matrix(-1, 0, 0, -1, 0, 0);
            foreach (var section in perimeterTopLeft.Sections)
            {
                if (section is ILineSection)
                {
                    var sectionLine = section as ILineSection;
                    Extensions.TransformVector2D(transformMatrix, (Vector2D)sectionLine.DirectionVector);
                    Extensions.TransformVector2D(transformMatrix, sectionLine.StartVector);
                    Extensions.TransformVector2D(transformMatrix, sectionLine.EndVector);
                    continue;
                }

                if (section is IArcSection)
                {
                    var sectionArc = section as IArcSection;
                    Extensions.TransformVector2D(transformMatrix, sectionArc.CenterVector);
                    Extensions.TransformVector2D(transformMatrix, sectionArc.StartVector);
                    Extensions.TransformVector2D(transformMatrix, sectionArc.EndVector);
                }
            }

            return perimeterTopLeft;
        }

        /// <summary>
        /// Cut Out the corner.
        /// </summary>
        /// <param name="perimeter">The Perimeter.</param>
        /// <param name="cornerVector">The cornerVector.</param>
        /// <param name="vectorLength">The cornerVector length.</param>
        protected void CutOutTheCorner(ref IPerimeter perimeter, Vector2D cornerVector, double vectorLength)
        {
            // A null perimeter is left as it is.
            if (perimeter == null)
            {
                return;
            }

            // The length before trimming is kept for the check at the end.
            var perimeterLengthBase = perimeter.length;
            var newPerimeter = new Perimeter();
            // Each trim call gets the corner point twice, once with -X and once with +Y as
            // direction, each with vectorLength.
            var direction = new Vector2D(-1, 0);
            var direction2 = new Vector2D(0, 1);
            
            foreach (var section in perimeter.Sections)
            {
                if (section is IArcSection)
                {
                    var arc = section as IArcSection;
                    var vectors = new Vector2D[6];
                    // When the trim returns true, the arc is replaced by up to three arcs on the
                    // same centre and radius, one for each output pair with both ends set. Null
                    // pairs add nothing, so an arc can disappear entirely. When it returns false,
                    // the original section object is reused.
                    if (VectorGeo.ArcTrimMidOrDelete(
                        arc.CenterVector, arc.StartVector, arc.EndVector,
                        cornerVector, direction, vectorLength,
                        cornerVector, direction2, vectorLength, 
                        ref vectors))
                    {
                        if (vectors[0] != null && vectors[1] != null)
                        {
                            newPerimeter.Sections.Add(new ArcSection(arc.CenterVector, vectors[0], vectors[1], arc.Radius));
                        }

                        if (vectors[2] != null && vectors[3] != null)
                        {
                            newPerimeter.Sections.Add(new ArcSection(arc.CenterVector, vectors[2], vectors[3], arc.Radius));
                        }

                        if (vectors[4] != null && vectors[5] != null)
                        {
                            newPerimeter.Sections.Add(new ArcSection(arc.CenterVector, vectors[4], vectors[5], arc.Radius));
                        }
                    }
                    else
                    {
                        newPerimeter.Sections.Add(section);
                    }
                }
                else
                {
                    var lineSection = section as ILineSection;
                    var vectors = new Vector2D[4];
                    // Lines follow the same pattern, with up to two pieces from a four-slot array.
                    if (VectorGeo.LineTrimMidOrDelete(
                        lineSection.StartVector, lineSection.EndVector,
                        cornerVector, direction, vectorLength,
                        cornerVector, direction2, vectorLength, 
                        ref vectors))
                    {
                        if (vectors[0] != null && vectors[1] != null)
                        {
                            newPerimeter.Sections.Add(new LineSection(vectors[0], vectors[1]));
                        }                        

                        if (vectors[2] != null && vectors[3] != null)
                        {
                            newPerimeter.Sections.Add(new LineSection(vectors[2], vectors[3]));
                        }
                    }
                    else
                    {
                        newPerimeter.Sections.Add(section);
                    }
                }
            }

            // The caller's variable now refers to a new Perimeter. The object passed in keeps its
            // own list, though untouched sections are shared by both.
            perimeter = newPerimeter;

            // Trimming may only shorten the perimeter. A longer result throws a general Exception
            // after the caller's reference has already been replaced.
            if (perimeter.length > perimeterLengthBase)
            {
                throw new System.Exception("An error has occurred in the determination of the round cut!");
            }
        }
        #endregion
    }
}
