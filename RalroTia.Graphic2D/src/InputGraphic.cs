/*
 * Builds a static 2D plan drawing of a slab, a column, slab openings and perimeter lines from an
 * IInputGraphicGeometry. It adds one drawable child to the part picture for each contour, help
 * line, tangent and dimension line. All children are created once in the constructor. Each Create
 * method takes a piece of the geometry that may be null and returns without adding anything when
 * that piece, or the list it needs, is null. Draw later fits the viewport to a target rectangle
 * and paints the whole child collection onto a GDI+ Graphics.
 */
using FentaVan.ViewGraphic;
using SellaVia.Math;
using RalroTia.Contracts;
using System.Drawing;
using System.Linq;

namespace RalroTia.Graphic2D
{
    /// <summary>
    /// Implements IGraphicForGraphics, so a caller can paint the plan into any Graphics and read
    /// its extent through Bounds.
    /// </summary>
    internal class InputGraphic : vp_PartPicture, IGraphicForGraphics
    {
        /// <summary>
        /// Thin width for column, opening, help and dimension lines; Screen and Printer hold
        /// separate widths for display and for print.
        /// </summary>
        private readonly cLineWith m_defaultLineWith = new cLineWith() { Screen = 0.2f, Printer = 0.1f };

        /// <summary>
        /// Double the default width, and used only for the slab edge polyline, so the slab outline
        /// stands out from the column and the openings.
        /// </summary>
        private readonly cLineWith m_egdeLineWith = new cLineWith() { Screen = 0.4f, Printer = 0.2f };

        /// <summary>
        /// Dash pattern of two units on and two off; the same array instance is handed to each
        /// dashed line.
        /// </summary>
        private readonly float[] m_lineDashPattern = new float[] { 2, 2};

        public InputGraphic(vp_Viewport viewport, IInputGraphicGeometry geometry) : base(viewport)
        {
            // A null geometry passes null to every Create method, and each of them then returns,
            // leaving an empty picture. Slab is read three times: for its edges, its openings and
            // its dimension lines.
            CreateSlab(geometry?.Slab);
            CreateColumn(geometry?.Column);
            CreateOpenings(geometry?.Slab);
            CreatePerimeter(geometry?.Perimeter);

            // Dimension lines are created only after all shapes, in slab, column, opening order,
            // so they sit at the end of the child collection.
            CreateSlabDimensionLines(geometry?.Slab);
            CreateColumnDimensionLines(geometry?.Column);
            CreateOpeningsDimensionLines(geometry?.Slab);
        }

        private void CreateSlab(ISlabPlanGeometry slab)
        {
            // The slab needs a Contour to get past this check, but only its Edges are turned into
            // a line here; with Edges null nothing is added.
            if (slab == null || slab.Contour == null) return;
 
            if (slab.Edges != null)
            {
                vp_PolyLine polylinie = new vp_PolyLine();
                Add(polylinie);
                polylinie.LineColor = RalroTiaColor.EdgeLineColor;
                polylinie.LineWidth = m_egdeLineWith;
                // Each edge point becomes one vertex of a single polyline, in the order given.
                foreach (var vector in slab.Edges.Points) 
                    polylinie.NewPoint(vector.X, vector.Y);
            }
        }
     
        private void CreateSlabDimensionLines(ISlabPlanGeometry slab)
        {
            if (slab == null || slab.DimensionLines == null) return;
            // Dimensional_Line takes the viewport by ref, so it is copied to a local first; one
            // local serves every line in the loop.
            vp_Viewport viewportBase = Viewport;
            foreach (var dimensinalListItem in slab.DimensionLines)
            {
                var dimLine = new Dimensional_Line(ref viewportBase);
                Add(dimLine);
                // Distance is set before SetValue, which takes the start and end points of the
                // measured span.
                dimLine.Distance = dimensinalListItem.Distance;
                dimLine.SetValue(dimensinalListItem.Start.X, dimensinalListItem.Start.Y,
                    dimensinalListItem.End.X, dimensinalListItem.End.Y, string.Empty);
                dimLine.LineColor = RalroTiaColor.DimLineColor;
            }
        }

        private void CreateColumn(IColumnPlanGeometry column)
        {
            if (column == null || column.Contour == null) return;

            // The column contour becomes one closed, filled polygon drawn with the thin width.
            vp_Polygon polygon = new vp_Polygon();
            Add(polygon);
            polygon.LineColor = RalroTiaColor.ColumnLineColor;
            polygon.FillColor = RalroTiaColor.ColumnFillColor;
            polygon.LineWidth = m_defaultLineWith;
            foreach (var vector in column.Contour.Points) 
                polygon.NewPoint(vector.X, vector.Y);

            // HelpLines is iterated without a null check, so a column with a contour must also
            // supply a help-line list. Each help line becomes its own dashed polyline.
            foreach (var helpLine in column.HelpLines)
            {
                vp_PolyLine polylinie = new vp_PolyLine();
                Add(polylinie);
                polylinie.LineColor = RalroTiaColor.EdgeLineColor;
                polylinie.LineWidth = m_defaultLineWith;
                polylinie.LineDashPattern = m_lineDashPattern;

                polygon.LineWidth = m_defaultLineWith;

                foreach (var vector in helpLine.Points) 
                    polylinie.NewPoint(vector.X, vector.Y);
            }
        }      
 
        private void CreateColumnDimensionLines(IColumnPlanGeometry column)
        {
            if (column == null || column.DimensionLines == null) return;
            vp_Viewport viewportBase = Viewport;
            foreach (var dimensinalListItem in column.DimensionLines)
            {
                var dimLine = new Dimensional_Line(ref viewportBase);
                Add(dimLine);
                dimLine.Distance = dimensinalListItem.Distance;
                dimLine.SetValue(dimensinalListItem.Start.X, dimensinalListItem.Start.Y,
                    dimensinalListItem.End.X, dimensinalListItem.End.Y, string.Empty);
                dimLine.LineColor = RalroTiaColor.DimLineColor;
                // Unlike the slab dimension lines, these are given the thin default width
                // explicitly.
                dimLine.LineWidth = m_defaultLineWith;
            }
        }

        private void CreateOpenings(ISlabPlanGeometry slab)
        {
            // Returns early on an empty list as well as on a null one. Each opening yields two
            // filled polygons and, when both tangents exist, two straight lines.
            if (slab == null || slab.Openings == null || slab.Openings.Count == 0) return;

            foreach (var opening in slab.Openings)
            {
                // Opening Contour / äu?ere Kontur
                vp_Polygon polygon = new vp_Polygon();
                Add(polygon);
                polygon.LineColor = RalroTiaColor.OpeningLineColor;
                polygon.FillColor = RalroTiaColor.OpeningFillColor;
                polygon.LineWidth = m_defaultLineWith;
                // opening.Contour and opening.InnerShadow are dereferenced without checks, so
                // every opening must carry both.
                foreach (var vector in opening.Contour.Points) 
                    polygon.NewPoint(vector.X, vector.Y);

                // FRK / innere Kontur
                polygon = new vp_Polygon();
                Add(polygon);
                polygon.LineColor = RalroTiaColor.OpeningLineColor;
                // The inner polygon takes the line colour as its fill, so it draws as a solid
                // shape in that colour.
                polygon.FillColor = RalroTiaColor.OpeningLineColor;
                polygon.LineWidth = m_defaultLineWith;
                foreach (var vector in opening.InnerShadow.Points) 
                    polygon.NewPoint(vector.X, vector.Y);


                // Tangente 1
                if(opening.Tangente1!=null && opening.Tangente2!= null)
                {

                    // Drawn only when both tangents are present. Each tangent uses Points[0] and
                    // Points[1] as one straight segment, so each needs at least two points.
                    vp_Line lineT1 = new vp_Line();
                    lineT1.LineColor = RalroTiaColor.TangenteLineColor;
                    Add(lineT1);
                    lineT1.SetValue(opening.Tangente1.Points[0].X, opening.Tangente1.Points[0].Y, opening.Tangente1.Points[1].X, opening.Tangente1.Points[1].Y);
                    lineT1.LineWidth = m_defaultLineWith;

                    // Tangente 2
                    lineT1 = new vp_Line();
                    lineT1.LineColor = RalroTiaColor.TangenteLineColor;
                    Add(lineT1);
                    lineT1.SetValue(opening.Tangente2.Points[0].X, opening.Tangente2.Points[0].Y, opening.Tangente2.Points[1].X, opening.Tangente2.Points[1].Y);
                    lineT1.LineWidth = m_defaultLineWith;
                }               
            }
        }

        private void CreateOpeningsDimensionLines(ISlabPlanGeometry slab)
        {
            // Uses LINQ Count() rather than the Count property, with the same effect of skipping
            // an empty list.
            if (slab == null || slab.Openings == null || slab.Openings.Count() == 0) return;
            vp_Viewport viewportBase = Viewport;
            foreach (var opening in slab.Openings)
            {
                // Each opening's DimensionLines is iterated without a null check, so every opening
                // must supply a list, even an empty one.
                foreach (var dimensinalListItem in opening.DimensionLines)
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
        }

        private void CreatePerimeter(IPerimeterPlanGeometry perimeter)
        {
            // Adds nothing when the perimeter set is null or its Perimeters list is null or empty.
            if (perimeter == null || (perimeter.Perimeters?.Count ?? 0) == 0) return;

            // Only perimeters whose ID is u1 are drawn. Each of their lines becomes its own
            // polyline in the u1 colour.
            foreach (var p in perimeter.Perimeters.Where(n => n.ID == EIdentifier.u1))
            {
                Color color = RalroTiaColor.Perimeteru1LineColor;
                // A null pattern means a solid line; a dash pattern is applied only when a case
                // sets one.
                float[] pattern = null;
                switch (p.ID)
                {
                    case EIdentifier.uOut:
                        color = RalroTiaColor.PerimeteruOutLineColor;
                        pattern = m_lineDashPattern;
                        break;
                }

                foreach (var line in p.Lines)
                {
                    vp_PolyLine polylinie = new vp_PolyLine();
                    Add(polylinie);
                    polylinie.LineColor = color;
                    polylinie.LineWidth = m_defaultLineWith;
                    if (pattern != null)
                    {
                        polylinie.LineDashPattern = pattern;
                    }
                    polylinie.LineWidth = m_defaultLineWith;

                    foreach (var vector in line.Points) 
                        polylinie.NewPoint(vector.X, vector.Y);
                }
            }
        }

        /// <summary>
        /// Hides the base Draw. The viewport first takes the rectangle's position and size, then
        /// the viewport and this picture are reset, and the base ref Draw paints all children onto
        /// g.
        /// </summary>
        public new void Draw(Graphics g, Rectangle rect)
        {
            Viewport.Size(rect.X, rect.Y, rect.Width, rect.Height);
            Viewport.Reset();
            Reset();
            Draw(ref g);
        }

        /// <summary>
        /// Explicit interface member that returns the part picture's own Bounds.
        /// </summary>
        RectangleF IGraphicForGraphics.Bounds => base.Bounds;

    }
}
