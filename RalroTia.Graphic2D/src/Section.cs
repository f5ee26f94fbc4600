/*
 * Builds a 2D section drawing of a slab, a column and an anchor arrangement from an
 * ISectionGeometry, and controls whether its dimension lines are shown. Refresh clears every child
 * and rebuilds the picture, shapes first and dimension lines after, then applies the current
 * visibility flag. The flag is kept in a field, so it survives each rebuild. Each Create method
 * returns without adding anything when its piece of geometry, or the list it needs, is null.
 */
using FentaVan.ViewGraphic;
using RalroTia.Contracts;
using System.Linq;

namespace RalroTia.Graphic2D
{
    internal class Section : vp_PartPicture
    {
        #region Attributes

        /// <summary>
        /// Starts true, so dimension lines show until the property is set to false; Refresh applies
        /// it again to the newly built lines.
        /// </summary>
        private bool m_DimLineVisibility = true;

        /// <summary>
        /// Width for help lines and dimension lines.
        /// </summary>
        private readonly cLineWith m_defaultLineWith = new cLineWith() { Screen = 1F, Printer = 0.1F};

        /// <summary>
        /// Wider width for cut contours, so the slab and column sections stand out from the help
        /// and dimension lines.
        /// </summary>
        private readonly cLineWith m_cutLineWith = new cLineWith() { Screen = 2F, Printer = 0.5F};

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// The picture starts empty; Refresh must be called to fill it.
        /// </summary>
        public Section(vp_Viewport viewport) : base(viewport)
        {
            
        }

        #endregion Constructors

        #region Properties

        public bool DimLineVisibility 
        {
            get { return m_DimLineVisibility; }
            // Setting the property applies it at once to the dimension lines that already exist,
            // without a rebuild.
            set 
            {
                m_DimLineVisibility = value;
                SetDimLineVisibility();
            }
        }

        #endregion Properties
        
        #region Methodes

        public void Refresh(ISectionGeometry section)
        {
            // Clearing first means repeated calls replace the drawing instead of stacking copies;
            // a null section leaves the picture empty.
            Clear();

            CreateSlab(section?.Slab);
            CreateColumn(section?.Column);
            CreateArrangement(section?.Arrangement);

            CreateSlabDimensionLines(section?.Slab);
            CreateColumnDimensionLines(section?.Column);
            CreateArrangementDimensionLines(section?.Arrangement);

            // Runs after the dimension lines exist, since it acts only on lines already in the
            // collection.
            SetDimLineVisibility();
        }

        private void CreateSlab(ISlabSectionGeometry slab)
        {
            if (slab == null || slab.Contour == null) return;
            
            // Contour holds several paths, and each one is drawn as its own polyline with the cut
            // width.
            foreach (var contourPath in slab.Contour)
            {
                vp_PolyLine polylinie = new vp_PolyLine();
                Add(polylinie);
                polylinie.LineColor = RalroTiaColor.SlabLineColor;
                polylinie.LineWidth = m_cutLineWith;

                foreach (var vector in contourPath.Points) 
                    polylinie.NewPoint(vector.X, vector.Y);
            }

            // HelpLines is read without a null check once a contour exists. Each help line gets a
            // new 5-on, 5-off dash array.
            foreach (var helpLine in slab.HelpLines)
            {
                vp_PolyLine polylinie = new vp_PolyLine();
                Add(polylinie);
                polylinie.LineColor = RalroTiaColor.SlabLineColor;
                polylinie.LineDashPattern = new float[] { 5, 5 };
                polylinie.LineWidth = m_defaultLineWith;

                foreach (var vector in helpLine.Points) 
                    polylinie.NewPoint(vector.X, vector.Y);
            }
        }

        private void CreateSlabDimensionLines(ISlabSectionGeometry slab)
        {
            if (slab == null || slab.DimensionLines == null) return;
            vp_Viewport viewportBase = Viewport;
            foreach (var dimensinalListItem in slab.DimensionLines)
            {
                var dimLine = new Dimensional_Line(ref viewportBase);
                Add(dimLine);
                dimLine.Distance = dimensinalListItem.Distance;
                dimLine.SetValue(dimensinalListItem.Start.X, dimensinalListItem.Start.Y,
                    dimensinalListItem.End.X, dimensinalListItem.End.Y, string.Empty);
                dimLine.LineColor = RalroTiaColor.DimLineColor;
                dimLine.LineWidth = m_defaultLineWith;
                // The IsEditable flag controls editing, hover and click together, and the item's
                // ID is stored on the line as text.
                dimLine.allowEdit = dimensinalListItem.IsEditable;
                dimLine.allowMouseOver = dimensinalListItem.IsEditable;
                dimLine.allowMouseClick = dimensinalListItem.IsEditable;
                dimLine.ID = dimensinalListItem.ID.ToString();
            }
        }

        private void CreateColumn(IColumnSectionGeometry column)
        {
            if (column == null || column.Contour == null) return;

            foreach (var contourPath in column.Contour)
            {
                vp_PolyLine polylinie = new vp_PolyLine();
                Add(polylinie);
                polylinie.LineColor = RalroTiaColor.SlabLineColor;
                // Column contours and help lines reuse the slab colours, and a fill colour is set
                // on them as well.
                polylinie.FillColor = RalroTiaColor.SlabFillColor;
                polylinie.LineWidth = m_cutLineWith;

                foreach (var vector in contourPath.Points) 
                    polylinie.NewPoint(vector.X, vector.Y);
            }

            foreach (var helpLine in column.HelpLines)
            {
                vp_PolyLine polylinie = new vp_PolyLine();
                Add(polylinie);
                polylinie.LineColor = RalroTiaColor.SlabLineColor;
                polylinie.FillColor = RalroTiaColor.SlabFillColor;
                polylinie.LineDashPattern = new float[] { 5, 5 };
                polylinie.LineWidth = m_defaultLineWith;

                foreach (var vector in helpLine.Points) 
                    polylinie.NewPoint(vector.X, vector.Y);
            }
        }

        private void CreateColumnDimensionLines(IColumnSectionGeometry column)
        {
            if (column == null || column.DimensionLines == null) return;
            vp_Viewport viewportBase = Viewport;
            foreach (var dimensinalListItem in column.DimensionLines)
            {
                // Column and arrangement dimension lines get no ID or edit flags, unlike the slab
                // ones.
                var dimLine = new Dimensional_Line(ref viewportBase);
                Add(dimLine);
                dimLine.Distance = dimensinalListItem.Distance;
                dimLine.SetValue(dimensinalListItem.Start.X, dimensinalListItem.Start.Y,
                    dimensinalListItem.End.X, dimensinalListItem.End.Y, string.Empty);
                dimLine.LineColor = RalroTiaColor.DimLineColor;
                dimLine.LineWidth = m_defaultLineWith;
            }
        }

        private void CreateArrangement(IArrangementSectionGeometry arrangement)
        {
            if (arrangement == null) return;

            // The sheet contour is optional; the anchors are drawn whether or not it exists.
            if (arrangement.SheetContour != null)
            {
                vp_Polygon polygon = new vp_Polygon();
                Add(polygon);
                polygon.LineColor = RalroTiaColor.AnchorLineColor;
                polygon.FillColor = RalroTiaColor.AnchorFillColor;

                foreach (var vector in arrangement.SheetContour.Points) 
                    polygon.NewPoint(vector.X, vector.Y);
            }

            // Anchors is iterated without a null check. Each anchor gives one filled polygon plus
            // a polyline for each of its lines, all in the anchor colours.
            foreach (var dorn in arrangement.Anchors)
            {
                vp_Polygon polygon = new vp_Polygon();
                Add(polygon);
                polygon.LineColor = RalroTiaColor.AnchorLineColor;
                polygon.FillColor = RalroTiaColor.AnchorFillColor;

                foreach (var vector in dorn.Contour.Points) 
                    polygon.NewPoint(vector.X, vector.Y);

                foreach (var helpLine in dorn.Lines)
                {
                    vp_PolyLine polylinie = new vp_PolyLine();
                    Add(polylinie);
                    // No width is set on these lines, unlike the other help lines in this class.
                    polylinie.LineColor = RalroTiaColor.AnchorLineColor;

                    foreach (var vector in helpLine.Points) 
                        polylinie.NewPoint(vector.X, vector.Y);
                }
            }
        }

        private void CreateArrangementDimensionLines(IArrangementSectionGeometry arrangement)
        {
            if (arrangement == null || arrangement.DimensionLines == null) return;
            vp_Viewport viewportBase = Viewport;
            foreach (var dimensinalListItem in arrangement.DimensionLines)
            {
                var dimLine = new Dimensional_Line(ref viewportBase);
                Add(dimLine);
                dimLine.Distance = dimensinalListItem.Distance;
                dimLine.SetValue(dimensinalListItem.Start.X, dimensinalListItem.Start.Y,
                    dimensinalListItem.End.X, dimensinalListItem.End.Y, string.Empty);
                dimLine.LineColor = RalroTiaColor.DimLineColor;
                dimLine.LineWidth = m_defaultLineWith;
            }
        }

        private void SetDimLineVisibility()
        {
            // ToList copies the matching lines before ForEach walks them.
            Collection.OfType<Dimensional_Line>().ToList().ForEach(n =>
            {
                // Lines of length 0.001 or less are left as they are, so a zero-length line keeps
                // its current visibility whatever the flag says. A line from (0,0) to (0,0.0005)
                // is skipped, while one from (0,0) to (0,1) takes the flag.
                if (Geo.Distance(n.StartPoint, n.EndPoint) > 0.001)
                {
                    n.Visible = m_DimLineVisibility;
                }
            }
            );


        }

        #endregion Methodes


    }
}
