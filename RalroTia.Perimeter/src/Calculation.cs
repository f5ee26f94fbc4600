/*
 * Builds column-head perimeters out of line and arc sections. It picks a strategy object from the
 * column shape and a location value, lets that strategy generate the sections, and then trims them
 * with each opening's two tangent rays. The builders differ in which location value they read:
 * CreatePerimeter reads EdgeType, CreatePerimeter_u0 reads
 * InnerPerimeterAdditionalProperties.EdgeType with its own set of strategies, and
 * CreatePerimeter_Cruciform reads EdgeTypeForArrangement for rectangular columns. AccountOpenings
 * is shared by all three and swaps in a new perimeter object through its ref argument. The
 * cruciform path first records how far each opening's tangents reach the untrimmed perimeter, and
 * only then trims it.
 */
using RalroTia.Contracts;
using System.Collections.Generic;


namespace RalroTia.Perimeter
{
    /// <summary>
    /// 计算过程。
    /// </summary>
    abstract class Calculation
    {
        /// <summary>
        /// 创建角周边长。
        /// </summary>
        /// <param name="model">柱头模型,角度未定义。</param>
        /// <param name="ls">周边长间距</param>
        /// <param name="takeOpeningsIntoAccount">是否考虑开洞。</param>
        /// <returns></returns>
        public virtual IPerimeter CreatePerimeter(IGeometryModel model, double ls, bool takeOpeningsIntoAccount)
        {
            // The strategy starts as null and is only set when the shape and location pair has a
            // case below. Any other pair leaves it null, and the method then returns null.
            PerimeterStrategy_Base strategy = null;
            var shape = model.ColumnType;
                        
            switch (shape)
            {
                case EColumnShape.Rectangular:
                    {
                        // Rectangular columns are the only shape that maps WallCorner and WallEnd
                        // to a strategy. Circular and oval columns at those locations fall through
                        // with no strategy.
                        var location = model.EdgeType;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                strategy = new PerimeterStrategy_RectangularInternal();
                                break;

                            case EColumnLocation.Edge:
                                strategy = new PerimeterStrategy_RectangularEdge();
                                break;

                            case EColumnLocation.Corner:
                                strategy = new PerimeterStrategy_RectangularCorner();
                                break;

                            case EColumnLocation.WallCorner:
                                strategy = new PerimeterStrategy_InternalCorner();
                                break;

                            case EColumnLocation.WallEnd:
                                strategy = new PerimeterStrategy_Wallend();
                                break;

                            case EColumnLocation.ReentrantCorner:
                                strategy = new PerimeterStrategy_RectangularReentrantCorner();
                                break;
                        }

                        break;
                    }

                case EColumnShape.Circular:
                    {
                        // Circular columns handle four locations: Internal, Edge, Corner and
                        // ReentrantCorner. WallCorner or WallEnd leaves the strategy null.
                        var location = model.EdgeType;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                strategy = new PerimeterStrategy_CircularInternal();
                                break;

                            case EColumnLocation.Edge:
                                strategy = new PerimeterStrategy_CircularEdge();
                                break;

                            case EColumnLocation.Corner:
                                strategy = new PerimeterStrategy_CircularCorner();
                                break;

                            case EColumnLocation.ReentrantCorner:
                                strategy = new PerimeterStrategy_CircularReentrantCorner();
                                break;
                        }

                        break;
                    }

                case EColumnShape.Oval:
                    {
                        var location = model.EdgeType;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                strategy = new PerimeterStrategy_OvalInternal();
                                break;

                            case EColumnLocation.Edge:
                                strategy = new PerimeterStrategy_OvalEdge();
                                break;

                            case EColumnLocation.Corner:
                                strategy = new PerimeterStrategy_OvalCorner();
                                break;

                            case EColumnLocation.ReentrantCorner:
                                strategy = new PerimeterStrategy_OvalReentrantCorner();
                                break;
                        }

                        break;
                    }
            }

            // The null-conditional call turns a missing strategy into a null perimeter instead of
            // an exception. The spacing ls is handed to the strategy so it can place the sections
            // at that distance.
            var perimeter = strategy?.CreatePerimeter(model, ls);

            // Trimming runs only on request and after the full perimeter exists, because
            // AccountOpenings cuts existing sections and does not build new ones. It returns at
            // once on a null perimeter.
            if (takeOpeningsIntoAccount)
            {
                AccountOpenings(model, ls, ref perimeter);
            }

            return perimeter;
        }

        /// <summary>
        /// 创建角周边长。
        /// </summary>
        /// <param name="model">柱头模型.</param>
        /// <param name="ls">周边长间距</param>
        /// <param name="positionAndDirection">角度趋势。</param>
        /// <returns></returns>
        public abstract IPerimeter CreatePerimeter_Angular(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection);

        /// <summary>
        /// 创建角周边长。
        /// </summary>
        /// <param name="model">柱头模型.</param>
        /// <param name="ls">周边长间距</param>
        /// <param name="positionAndDirection">角度趋势。</param>
        /// <param name="sr0">剪力强度(kN/m2)</param>
        /// <param name="ls_prov">比ls多出来的长度(m).</param>
        /// <returns></returns>
        public IPerimeter CreatePerimeter_Cruciform(IGeometryModel model, double ls, IList<IPositionAndDirection> positionAndDirection, double sr0, double ls_prov)
        {
            // Only this builder passes the angular layout (positionAndDirection), sr0 and ls_prov
            // through to its strategy. It also always trims for openings, with no flag to turn
            // that off.
            PerimeterStrategy_Cruciform_Base strategy = null;

            var shape = model.ColumnType;
            switch (shape)
            {
                case EColumnShape.Rectangular:
                    {
                        // Rectangular columns read EdgeTypeForArrangement here, not EdgeType.
                        // PerimeterService's minimum search writes that property, so the location
                        // may be Internal or Edge even when the column's EdgeType is Corner.
                        var location = model.EdgeTypeForArrangement;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                strategy = new PerimeterStrategy_Cruciform_RectangularInternal();
                                break;

                            case EColumnLocation.Edge:
                                strategy = new PerimeterStrategy_Cruciform_RectangularEdge();
                                break;

                            case EColumnLocation.Corner:
                                strategy = new PerimeterStrategy_Cruciform_RectangularCorner();
                                break;

                            case EColumnLocation.ReentrantCorner:
                                strategy = new PerimeterStrategy_Cruciform_RectangularReentrantCorner();
                                break;
                        }
                        break;
                    }

                case EColumnShape.Circular:
                    {
                        // The circular and oval branches read EdgeType and assign no strategy in
                        // any case.
                        var location = model.EdgeType;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                break;

                            case EColumnLocation.Edge:
                                break;

                            case EColumnLocation.Corner:
                                break;

                            case EColumnLocation.ReentrantCorner:
                                break;
                        }

                        break;
                    }

                case EColumnShape.Oval:
                    {
                        var location = model.EdgeType;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                break;

                            case EColumnLocation.Edge:
                                break;

                            case EColumnLocation.Corner:
                                break;

                            case EColumnLocation.ReentrantCorner:
                                break;
                        }

                        break;
                    }
            }

            // When no strategy was assigned, the perimeter is null. Both steps that follow return
            // early on null, so the method returns null.
            var perimeter = strategy?.CreatePerimeter(model, ls, positionAndDirection, sr0, ls_prov);

            // The tangent reach lengths are taken from the untrimmed perimeter. Running this after
            // AccountOpenings would measure against sections that the openings have already cut
            // away.
            LengthOutTangents(model, ls, perimeter);

            AccountOpenings(model, ls, ref perimeter);

            return perimeter;
        }

        /// <summary>
        /// 考虑洞口。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls"></param>
        /// <param name="perimeter"></param>
        protected void AccountOpenings(IGeometryModel model, double ls, ref IPerimeter perimeter)
        {
            // Null or opening-free input is left as is. Only after this check is the perimeter
            // guaranteed non-null for the length comparison at the end.
            if (perimeter == null || model.Openings.Count == 0)
            {
                return;
            }

            // The length before any trimming is kept so the result can be checked once every
            // opening has been applied.
            double old = perimeter.length;

            // The same default-constructed vector is the origin of both tangent rays for every
            // opening.
            var center = new SellaVia.Math.Vector2D();

            // ttest is the ray length used for both tangents. It is twice the sum of the
            // column-bounds diagonal and ls. For bounds of 0.4 by 0.3 and ls 0.2, the diagonal is
            // 0.5 and ttest is (0.5 + 0.2) × 2 = 1.4.
            var diag = System.Math.Sqrt(System.Math.Pow(model.ColumnBounds.Width, 2) + System.Math.Pow(model.ColumnBounds.Height, 2));
            var ttest = (diag + ls) * 2;

            // Each opening trims the perimeter left by the previous opening, because the perimeter
            // variable is replaced at the end of each pass. The final result is therefore all
            // openings applied in turn.
            foreach (var opening in model.Openings)
            {

                var perimeter2 = new Perimeter();


                foreach (var section in perimeter.Sections)
                {

                    // An opening that lacks either tangent copies every section unchanged, since
                    // the check runs once per section.
                    if (opening.Tangent1 == null || opening.Tangent2 == null)
                    {
                        perimeter2.Sections.Add(section);
                        continue;
                    }


                    // An arc section can split into at most three pieces, which is why the array
                    // holds three start/end pairs. Each kept piece reuses the original centre and
                    // radius.
                    if (section is IArcSection)
                    {
                        var sections = new SellaVia.Math.Vector2D[6];
                        var arcSection = section as IArcSection;
                        var hasResult = SellaVia.Math.VectorGeo.ArcTrimMidOrDelete(
                                    arcSection.CenterVector, arcSection.StartVector, arcSection.EndVector,
                                    center, opening.Tangent1.DirectionVector, ttest,
                                    center, opening.Tangent2.DirectionVector, ttest,
                                    ref sections);

                        // No result means the ray pair does not affect this arc, so the whole
                        // section is kept.
                        if (!hasResult)
                        {
                            perimeter2.Sections.Add(section);
                            continue;
                        }

                        // Each non-null start/end pair becomes one new arc. If the helper reports
                        // a result but every pair is null, the section is dropped entirely.
                        if (sections[0] != null && sections[1] != null)
                        {
                            perimeter2.Sections.Add(new ArcSection(arcSection.CenterVector, sections[0], sections[1], arcSection.Radius));
                        }

                        if (sections[2] != null && sections[3] != null)
                        {
                            perimeter2.Sections.Add(new ArcSection(arcSection.CenterVector, sections[2], sections[3], arcSection.Radius));
                        }

                        if (sections[4] != null && sections[5] != null)
                        {
                            perimeter2.Sections.Add(new ArcSection(arcSection.CenterVector, sections[4], sections[5], arcSection.Radius));
                        }
                    }
                    else
                    {
                        // Every non-arc section is treated as a line. A line can leave at most two
                        // pieces, one on each side of the cut.
                        var sections = new SellaVia.Math.Vector2D[4];
                        var lineSection = section as ILineSection;
                        var hasResult = SellaVia.Math.VectorGeo.LineTrimMidOrDelete(
                                    lineSection.StartVector, lineSection.EndVector,
                                    center, opening.Tangent1.DirectionVector, ttest,
                                    center, opening.Tangent2.DirectionVector, ttest,
                                    ref sections);

                        if (!hasResult)
                        {
                            perimeter2.Sections.Add(section);
                            continue;
                        }

                        if (sections[0] != null && sections[1] != null)
                        {
                            perimeter2.Sections.Add(new LineSection(sections[0], sections[1]));
                        }

                        if (sections[2] != null && sections[3] != null)
                        {
                            perimeter2.Sections.Add(new LineSection(sections[2], sections[3]));
                        }
                    }
                }

                // The rebuilt list replaces the perimeter through the ref parameter, so the caller
                // receives a new object rather than a modified one.
                perimeter = perimeter2;
            }

            // Trimming can only remove length. A perimeter that is longer than it was before
            // trimming is reported as an error instead of being returned.
            if (perimeter.length > old)
            {
                throw new System.Exception("An error has occurred in the determination of the round cut with openings!");
            }
        }

        /// <summary>
        /// 求数外切线的长度。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="ls"></param>
        /// <param name="perimeter"></param>
        protected void LengthOutTangents(IGeometryModel model, double ls, IPerimeter perimeter)
        {
            // Writes LengthOutTangent1 and LengthOutTangent2 on the openings and leaves the
            // perimeter's sections untouched. It does nothing on a null perimeter or when there
            // are no openings.
            if (perimeter == null || model.Openings.Count == 0)
            {
                return;
            }

            var center = new SellaVia.Math.Vector2D();

            // A fixed 100 is added to each measured intersection distance. The reach stored on the
            // opening is therefore always 100 beyond the point where the tangent meets the
            // perimeter.
            var ttest = 100;

            foreach (var opening in model.Openings)
            {
                // Openings without both tangents get no lengths written, so any earlier values on
                // them stay as they were.
                if (opening.Tangent1 == null || opening.Tangent2 == null)
                {                    
                    continue;
                }

                // Every section is tested. A later section that also intersects overwrites the
                // earlier value, so the last hit in section order wins.
                foreach (var section in perimeter.Sections)
                {
                    if (section is IArcSection)
                    {
                        var arcSection = section as IArcSection;
                        // For arcs, each tangent's direction vector is intersected with the
                        // circle, limited to the arc's start and end angles. A null result means
                        // the ray misses this arc.
                        SellaVia.Math.Vector2D v1 = SellaVia.Math.VectorGeo.IntersectionLineCircle(arcSection.CenterVector, arcSection.Radius, center, opening.Tangent1.DirectionVector, arcSection.StartAngle, arcSection.EndAngle, true);
                        SellaVia.Math.Vector2D v2 = SellaVia.Math.VectorGeo.IntersectionLineCircle(arcSection.CenterVector, arcSection.Radius, center, opening.Tangent2.DirectionVector, arcSection.StartAngle, arcSection.EndAngle, true);

                        if (v1 != null)
                        {
                            // For example, an intersection point whose Length is 2.5 stores 102.5.
                            opening.LengthOutTangent1 = v1.Length + ttest;
                        }
                        if (v2 != null)
                        {
                            opening.LengthOutTangent2 = v2.Length + ttest;
                        }
                    }
                    else
                    {
                        var lineSection = section as ILineSection;
                        // Line sections use each tangent's EndVector as the second point of the
                        // line from the origin, not its DirectionVector.
                        SellaVia.Math.Vector2D v1 = SellaVia.Math.VectorGeo.IntersectionLineLine(lineSection.StartVector, lineSection.EndVector, center, opening.Tangent1.EndVector);
                        SellaVia.Math.Vector2D v2 = SellaVia.Math.VectorGeo.IntersectionLineLine(lineSection.StartVector, lineSection.EndVector, center, opening.Tangent2.EndVector);

                        if (v1 != null)
                        {
                            opening.LengthOutTangent1 = v1.Length + ttest;
                        }
                        if (v2 != null)
                        {
                            opening.LengthOutTangent2 = v2.Length + ttest;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 创建角周边长。
        /// </summary>
        /// <param name="model">柱头模型,角度未定义。</param>
        /// <param name="takeOpeningsIntoAccount">是否考虑开洞。</param>
        /// <returns></returns>
        public IPerimeter CreatePerimeter_u0(IGeometryModel model, bool takeOpeningsIntoAccount)
        {
            // Builds the inner perimeter without a spacing. The location comes from
            // InnerPerimeterAdditionalProperties.EdgeType, which PerimeterService's minimum search
            // can set to Internal, Edge or Corner.
            PerimeterStrategy_Base strategy = null;
            var shape = model.ColumnType;

            switch (shape)
            {
                case EColumnShape.Rectangular:
                    {
                        var location = model.InnerPerimeterAdditionalProperties.EdgeType;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                // Internal columns reuse the same strategy as CreatePerimeter. The
                                // Edge, Corner, WallCorner and WallEnd cases use the _u0 variants.
                                strategy = new PerimeterStrategy_RectangularInternal();
                                break;

                            case EColumnLocation.Edge:
                                strategy = new PerimeterStrategy_RectangularEdge_u0();
                                break;

                            case EColumnLocation.Corner:
                                strategy = new PerimeterStrategy_RectangularCorner_u0();
                                break;

                            case EColumnLocation.WallCorner:
                                strategy = new PerimeterStrategy_InternalCorner_u0();
                                break;

                            case EColumnLocation.WallEnd:
                                strategy = new PerimeterStrategy_Wallend_u0();
                                break;

                            case EColumnLocation.ReentrantCorner:
                                strategy = new PerimeterStrategy_RectangularReentrantCorner_u0();
                                break;
                        }

                        break;
                    }

                case EColumnShape.Circular:
                    {
                        var location = model.InnerPerimeterAdditionalProperties.EdgeType;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                strategy = new PerimeterStrategy_CircularInternal();
                                break;

                            case EColumnLocation.Edge:
                                strategy = new PerimeterStrategy_CircularEdge_u0();
                                break;

                            case EColumnLocation.Corner:
                                strategy = new PerimeterStrategy_CircularCorner_u0();
                                break;

                            case EColumnLocation.ReentrantCorner:
                                strategy = new PerimeterStrategy_CircularReentrantCorner_u0();
                                break;
                        }

                        break;
                    }

                case EColumnShape.Oval:
                    {
                        var location = model.InnerPerimeterAdditionalProperties.EdgeType;
                        switch (location)
                        {
                            case EColumnLocation.Internal:
                                strategy = new PerimeterStrategy_OvalInternal();
                                break;

                            case EColumnLocation.Edge:
                                strategy = new PerimeterStrategy_OvalEdge_u0();
                                break;

                            case EColumnLocation.Corner:
                                strategy = new PerimeterStrategy_OvalCorner_u0();
                                break;

                            case EColumnLocation.ReentrantCorner:
                                // The oval reentrant-corner case reuses the CreatePerimeter
                                // strategy, unlike the circular reentrant-corner case.
                                strategy = new PerimeterStrategy_OvalReentrantCorner();
                                break;
                        }

                        break;
                    }
            }

            // These strategies receive only the model, since the inner perimeter takes no ls.
            var perimeter = strategy?.CreatePerimeter(model);

            if (takeOpeningsIntoAccount)
            {
                // With ls 0 the trimming ray length is twice the column diagonal. For bounds of
                // 0.4 by 0.3 that gives 0.5 × 2 = 1.0.
                AccountOpenings(model, 0, ref perimeter);
            }

            return perimeter;
        }

        /// <summary>
        /// 创建角周边长。
        /// </summary>
        /// <param name="model">柱头模型,角度未定义。</param>
        /// <param name="ls">周边间距.</param>
        /// <param name="takeOpeningsIntoAccount">是否考虑开洞。</param>
        /// <returns></returns>
        public virtual IPerimeter CreatePerimeter_u1Star(IGeometryModel model, double ls, bool takeOpeningsIntoAccount)
        {
            // The base version always returns null; a derived calculation that overrides this
            // method supplies the perimeter.
            return null;
        }
    }
}
