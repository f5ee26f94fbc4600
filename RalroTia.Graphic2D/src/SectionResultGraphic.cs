/*
 * Builds a section drawing from one result geometry as a set of viewport parts, and renders it
 * into a given Graphics area. The constructor adds slab, column and arrangement shapes first and
 * their dimension lines after. Each part is added to this picture before its colour, width and
 * points are set. A null geometry, or a null contour or dimension list, adds nothing for that
 * element. Draw sizes the viewport to the target rectangle and resets it before painting.
 * Dimensional_Line adds a double-valued Distance over the base dimension line's float offset.
 */
using System;
using System.Drawing;
using RalroTia.Contracts;
using FentaVan.ViewGraphic;
using SellaVia.Math;

namespace RalroTia.Graphic2D
{
    internal class SectionResultGraphic : vp_PartPicture, IGraphicForGraphics
    {
        /// <summary>
        /// Help lines, anchors and dimension lines use this width. It is half the cut width: 0.2
        /// against 0.4 on screen, and 0.1 against 0.2 for printing.
        /// </summary>
        private cLineWith m_defaultLineWith = new cLineWith { Screen = 0.2f, Printer = 0.1f };
        /// <summary>
        /// Used only for the slab and column contours, the outlines cut by the section.
        /// </summary>
        private cLineWith m_cutLineWith = new cLineWith { Screen = 0.4f, Printer = 0.2f };

        public SectionResultGraphic(vp_Viewport viewport, ISectionResultGraphicGeometry geometry) : base(viewport) 
        {
            // The null-conditional passes null to each builder when the geometry itself is null.
            // Each builder returns early on null, so the result is an empty picture.
            CreateSlab(geometry?.Slab);
            CreateColumn(geometry?.Column);
            CreateArrangement(geometry?.Arrangement);

            // Dimension lines are built after all shapes, so they come later in the part list than
            // any outline.
            CreateSlabDimensionLines(geometry?.Slab);
            CreateColumnDimensionLines(geometry?.Column);
            CreateArrangementDimensionLines(geometry?.Arrangement);

            Reset();
        }

        private void CreateSlab(RalroTia.Contracts.ISlabSectionGeometry slab)
        {
            if ((slab == null) || (slab.Contour == null))
            {
                return;
            }

            foreach (Contracts.IPolyline line in slab.Contour)
            {
                var poly = new vp_PolyLine();
                // Each contour polyline becomes one vp_PolyLine part, copied point by point after
                // the part is added and styled.
                Add(poly);

                poly.LineColor = RalroTiaColor.SlabLineColor;
                poly.LineWidth = m_cutLineWith;
                foreach (SellaVia.Math.Vector2D point in line.Points)
                {
                    poly.NewPoint(point.X, point.Y);
                }
            }

            foreach (Contracts.IPolyline line in slab.HelpLines)
            {
                var poly = new vp_PolyLine();
                Add(poly);

                poly.LineColor = RalroTiaColor.SlabLineColor;
                // The alternating 5 and 5 dash pattern sets help lines apart from the solid
                // contour lines.
                poly.LineDashPattern = new float[] { 5, 5 };
                poly.LineWidth = m_defaultLineWith;
                foreach (SellaVia.Math.Vector2D point in line.Points)
                {
                    poly.NewPoint(point.X, point.Y);
                }
            }
        }
        private void CreateSlabDimensionLines(RalroTia.Contracts.ISlabSectionGeometry slab)
        {
            if ((slab == null) || (slab.DimensionLines == null))
            {
                return;
            }

            // The viewport is copied into a local because the Dimensional_Line constructor takes
            // it by ref, and a property cannot be passed by ref.
            vp_Viewport viewport = Viewport;
            foreach (Contracts.IDimensionLineGeometry line in slab.DimensionLines)
            {
                var dimline = new Dimensional_Line(ref viewport);
                Add(dimline);

                // Distance is set before SetValue, and the label text passed is empty.
                dimline.Distance = line.Distance;

                dimline.SetValue(line.Start.X, line.Start.Y, line.End.X, line.End.Y, string.Empty);
                dimline.LineColor = RalroTiaColor.DimLineColor;
                dimline.LineWidth = m_defaultLineWith;
            }
        }

        private void CreateColumn(RalroTia.Contracts.IColumnSectionGeometry column)
        {
            if ((column == null) || (column.Contour == null))
            {
                return;
            }

            foreach (Contracts.IPolyline line in column.Contour)
            {
                var poly = new vp_PolyLine();
                Add(poly);

                poly.LineColor = RalroTiaColor.SlabLineColor;
                // Unlike slab outlines, column outlines get a fill, which uses the slab fill
                // colour.
                poly.FillColor = RalroTiaColor.SlabFillColor;

                poly.LineWidth = m_cutLineWith;
                foreach (SellaVia.Math.Vector2D point in line.Points)
                {
                    poly.NewPoint(point.X, point.Y);
                }
            }

            foreach (Contracts.IPolyline line in column.HelpLines)
            {
                var poly = new vp_PolyLine();
                Add(poly);

                poly.LineColor = RalroTiaColor.SlabLineColor;
                poly.FillColor = RalroTiaColor.SlabFillColor;

                poly.LineDashPattern = new float[] { 5, 5 };
                poly.LineWidth = m_defaultLineWith;
                foreach (SellaVia.Math.Vector2D point in line.Points)
                {
                    poly.NewPoint(point.X, point.Y);
                }
            }
        }
        private void CreateColumnDimensionLines(RalroTia.Contracts.IColumnSectionGeometry column)
        {
            if ((column == null) || (column.DimensionLines == null))
            {
                return;
            }

            vp_Viewport viewport = Viewport;
            foreach (Contracts.IDimensionLineGeometry line in column.DimensionLines)
            {
                var dimline = new Dimensional_Line(ref viewport);
                Add(dimline);

                dimline.Distance = line.Distance;

                dimline.SetValue(line.Start.X, line.Start.Y, line.End.X, line.End.Y, string.Empty);
                dimline.LineColor = RalroTiaColor.DimLineColor;
                dimline.LineWidth = m_defaultLineWith;
            }
        }

        private void CreateArrangement(RalroTia.Contracts.IArrangementSectionGeometry arrangement)
        {
            if (arrangement == null)
            {
                return;
            }

            // A missing sheet contour only skips its polygon; the anchors are still built.
            if (arrangement.SheetContour != null)
            {
                // The sheet and each anchor are built as vp_Polygon parts with the anchor line and
                // fill colours.
                var poly = new vp_Polygon();
                Add(poly);

                poly.LineColor = RalroTiaColor.AnchorLineColor;
                poly.FillColor = RalroTiaColor.AnchorFillColor;

                poly.LineWidth = m_defaultLineWith;
                foreach (SellaVia.Math.Vector2D point in arrangement.SheetContour.Points)
                {
                    poly.NewPoint(point.X, point.Y);
                }
            }

            foreach (var anchor in arrangement.Anchors)
            {
                var poly = new vp_Polygon();
                Add(poly);

                poly.LineColor = RalroTiaColor.AnchorLineColor;
                poly.FillColor = RalroTiaColor.AnchorFillColor;

                poly.LineWidth = m_defaultLineWith;
                foreach (SellaVia.Math.Vector2D point in anchor.Contour.Points)
                {
                    poly.NewPoint(point.X, point.Y);
                }

                // Each anchor's extra lines are added as separate polylines right after its
                // polygon, so an anchor's parts stay together in the part list.
                foreach (Contracts.IPolyline line in anchor.Lines)
                {
                    var poly1 = new vp_PolyLine();
                    Add(poly1);

                    poly1.LineColor = RalroTiaColor.AnchorLineColor;
                    poly1.LineWidth = m_defaultLineWith;
                    foreach (SellaVia.Math.Vector2D point in line.Points)
                    {
                        poly1.NewPoint(point.X, point.Y);
                    }
                }
            }
        }
        private void CreateArrangementDimensionLines(RalroTia.Contracts.IArrangementSectionGeometry arrangement)
        {
            if ((arrangement == null) || (arrangement.DimensionLines == null))
            {
                return;
            }

            vp_Viewport viewport = Viewport;
            foreach (Contracts.IDimensionLineGeometry line in arrangement.DimensionLines)
            {
                var dimline = new Dimensional_Line(ref viewport);
                Add(dimline);

                dimline.Distance = line.Distance;

                dimline.SetValue(line.Start.X, line.Start.Y, line.End.X, line.End.Y, string.Empty);
                dimline.LineColor = RalroTiaColor.DimLineColor;
                dimline.LineWidth = m_defaultLineWith;
            }
        }

        public void Draw(Graphics g, Rectangle rect)
        {
            // The viewport is sized to the target rectangle, for example (10, 20, 300, 200). The
            // viewport and then this picture are reset before Draw(ref g) paints the parts.
            this.Viewport.Size(rect.X, rect.Y, rect.Width, rect.Height, false);
            this.Viewport.Reset();
            this.Reset();

            Draw(ref g);
        }
        /// <summary>
        /// Explicit interface implementation that forwards to the base Bounds, so the interface
        /// reports the same rectangle as the picture.
        /// </summary>
        RectangleF IGraphicForGraphics.Bounds => Bounds;
    }
    internal class Dimensional_Line : vp_Dimensional_Line
    {
        public Dimensional_Line(ref vp_Viewport viewport) : base(ref viewport)
        {
        }
        /// <summary>
        /// Exposes the base ML_Abst as a double. The setter narrows to float, so 0.1, for example,
        /// is stored as the nearest float, about 0.100000001, and reads back as that value.
        /// </summary>
        public double Distance
        {
            get => ML_Abst;
            set
            {
                ML_Abst = (float)value;
            }
        }
    }
}
