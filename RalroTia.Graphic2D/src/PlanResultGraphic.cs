/*
 * Builds a result plan picture from a geometry description: slab edges, the column with dashed
 * help lines, each opening with its shadow and tangents, the u1 and uOut perimeters, and the rails
 * with their anchors and dimension lines. The constructor adds these parts in that order and then
 * resets the picture. A null geometry or a missing part gives an empty or partial picture rather
 * than an exception from these null checks. Draw(Graphics, Rectangle) fits the viewport to a
 * target rectangle first, so the picture can be rendered into any Graphics.
 */
using System;
using System.Drawing;
using System.Linq;
using FentaVan.ViewGraphic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Graphic2D
{
    class PlanResultGraphic : vp_PartPicture, IGraphicForGraphics
    { 
        public PlanResultGraphic(vp_Viewport viewport, IPlanResultGraphicGeometry geometry) : base(viewport)
        {  
            // With a null geometry the null-conditional passes null, and each Create method called
            // here returns early on null.
            CreateSlab(geometry?.Slab);
            CreateColumn(geometry?.Column);
            CreateOpenings(geometry?.Slab);
            CreatePerimeter(geometry?.Perimeter);
            CreateArrangement(geometry?.Arrangement);
            Reset();
        }

        /// <summary>
        /// Separate line widths for screen and printer output; edges use twice the default width.
        /// </summary>
        cLineWith m_defaultLineWith = new cLineWith { Screen = 0.2f, Printer = 0.1f };
        cLineWith m_egdeLineWith = new cLineWith { Screen = 0.4f, Printer = 0.2f };

        /// <summary>
        /// The dash pattern is 2 on and 2 off, shared by the column help lines and the uOut
        /// perimeter.
        /// </summary>
        float[] m_lineDashPattern = new float[] { 2, 2 };

        private void CreateSlab(ISlabPlanGeometry slab)
        {
            // A contour is required here even though only the edges are drawn, and the edges form
            // an open polyline, not a filled polygon.
            if (slab == null || slab.Contour == null)
            {
                return;
            }

            if (slab.Edges != null)
            {
                var slabEdges = new vp_PolyLine();
                this.Add(slabEdges);
                slabEdges.LineColor = RalroTiaColor.EdgeLineColor;
                slabEdges.LineWidth = m_egdeLineWith;
                foreach (var vector in slab.Edges.Points)
                {
                    slabEdges.NewPoint(vector.X, vector.Y);
                }
            }

        }

        /// <summary>
        /// Each dimension line gets its offset distance and end points, with an empty text.
        /// </summary>
        private void CreateSlabDimensionLines(ISlabPlanGeometry slab)
        {
            if (slab == null || slab.DimensionLines == null)
            {
                return;
            }

            // Dimensional_Line takes the viewport by ref, and a C# property cannot be passed by
            // ref, so the viewport goes through a local.
            var model = Viewport;
            foreach (var drawingDimensionLine in slab.DimensionLines)
            {
                var dimensionalLine = new Dimensional_Line(ref model);
                this.Add(dimensionalLine);
                dimensionalLine.Distance = drawingDimensionLine.Distance;
                dimensionalLine.SetValue(drawingDimensionLine.Start.X, drawingDimensionLine.Start.Y, drawingDimensionLine.End.X, drawingDimensionLine.End.Y, string.Empty);
                dimensionalLine.LineColor = RalroTiaColor.DimLineColor;

            }
        }

        private void CreateColumn(IColumnPlanGeometry column)
        {
            if (column == null || column.Contour == null)
            {
                return;
            }

            // The column contour is a filled polygon in the column colours, drawn with the default
            // width.
            var cp = new vp_Polygon();
            this.Add(cp);
            cp.LineColor = RalroTiaColor.ColumnLineColor;
            cp.FillColor = RalroTiaColor.ColumnFillColor;
            cp.LineWidth = m_defaultLineWith;
            foreach (var vector in column.Contour.Points)
            {
                cp.NewPoint(vector.X, vector.Y);
            }
        

            // Each help line becomes its own dashed polyline in the edge colour.
            foreach (var polyline in column.HelpLines)
            {
                var helpLine = new vp_PolyLine();
                this.Add(helpLine);
                helpLine.LineColor = RalroTiaColor.EdgeLineColor;
                helpLine.LineWidth = m_defaultLineWith;
                helpLine.LineDashPattern = m_lineDashPattern;
                cp.LineWidth = m_defaultLineWith;
                foreach (var vector in polyline.Points)
                {
                    helpLine.NewPoint(vector.X, vector.Y);
                }
            }
        }

        private void CreateColumnDimensionLines(IColumnPlanGeometry column)
        {
            if (column == null || column.DimensionLines == null)
            {
                return;
            }

            var model = Viewport;
            foreach (var drawingDimensionLine in column.DimensionLines)
            {
                var dimensionalLine = new Dimensional_Line(ref model);
                this.Add(dimensionalLine);
                dimensionalLine.Distance = drawingDimensionLine.Distance;
                dimensionalLine.SetValue(drawingDimensionLine.Start.X, drawingDimensionLine.Start.Y, drawingDimensionLine.End.X, drawingDimensionLine.End.Y, string.Empty);
                dimensionalLine.LineColor = RalroTiaColor.DimLineColor;
                dimensionalLine.LineWidth = m_defaultLineWith;
            }
        }

        private void CreateOpenings(ISlabPlanGeometry slab)
        {
            if (slab == null || slab.Openings == null || slab.Openings.Count == 0)
            {
                return;
            }

            // For each opening this adds the contour, then the inner shadow filled in the line
            // colour, then the two tangent lines.
            foreach (var drawingOpening in slab.Openings)
            {
                var contourPolygon = new vp_Polygon();
                this.Add(contourPolygon);
                contourPolygon.LineColor = RalroTiaColor.OpeningLineColor;
                contourPolygon.FillColor = RalroTiaColor.OpeningFillColor;
                contourPolygon.LineWidth = m_defaultLineWith;
                foreach (var vector in drawingOpening.Contour.Points)
                {
                    contourPolygon.NewPoint(vector.X, vector.Y);
                }

                var innerPolygon = new vp_Polygon();
                this.Add(innerPolygon);
                innerPolygon.LineColor = RalroTiaColor.OpeningLineColor;
                innerPolygon.FillColor = RalroTiaColor.OpeningLineColor;
                innerPolygon.LineWidth = m_defaultLineWith;
                foreach (var vector in drawingOpening.InnerShadow.Points)
                {
                    innerPolygon.NewPoint(vector.X, vector.Y);
                }

                // Tangents come as a pair and are drawn only when both exist; each line uses the
                // first two points of its polyline.
                if (drawingOpening.Tangente1 != null && drawingOpening.Tangente2 != null)
                {
                    var t1 = new vp_Line();
                    t1.LineColor = RalroTiaColor.TangenteLineColor;
                    this.Add(t1);
                    t1.SetValue(drawingOpening.Tangente1.Points[0].X, drawingOpening.Tangente1.Points[0].Y, drawingOpening.Tangente1.Points[1].X, drawingOpening.Tangente1.Points[1].Y);
                    t1.LineWidth = m_defaultLineWith;

                    var t2 = new vp_Line();
                    t2.LineColor = RalroTiaColor.TangenteLineColor;
                    this.Add(t2);
                    t2.SetValue(drawingOpening.Tangente2.Points[0].X, drawingOpening.Tangente2.Points[0].Y, drawingOpening.Tangente2.Points[1].X, drawingOpening.Tangente2.Points[1].Y);
                    t2.LineWidth = m_defaultLineWith;
                }
            }

        }

        /// <summary>
        /// Uses the same dimension line setup as the other dimension methods, going through each
        /// opening's own list.
        /// </summary>
        private void CreateOpeningsDimensionLines(ISlabPlanGeometry slab)
        {
            if (slab == null || slab.Openings.Count() == 0)
            {
                return;
            }

            var model = Viewport;
            foreach (var drawingOpening in slab.Openings)
            {
                foreach (var drawingDimensionLine in drawingOpening.DimensionLines)
                {
                    var dimensionalLine = new Dimensional_Line(ref model);
                    this.Add(dimensionalLine);
                    dimensionalLine.Distance = drawingDimensionLine.Distance;
                    dimensionalLine.SetValue(drawingDimensionLine.Start.X, drawingDimensionLine.Start.Y, drawingDimensionLine.End.X, drawingDimensionLine.End.Y, string.Empty);
                    dimensionalLine.LineColor = RalroTiaColor.DimLineColor;
                    dimensionalLine.LineWidth = m_defaultLineWith;
                }
            }
        }

        private void CreatePerimeter(IPerimeterPlanGeometry perimeter)
        {
            if (perimeter == null || perimeter.Perimeters == null || perimeter.Perimeters.Count == 0)
            {
                return;
            }

            // Only the u1 and uOut perimeters are drawn, and all other identifiers are skipped. A
            // perimeter can hold several polylines, and each one is drawn separately.
            foreach (var geo in perimeter.Perimeters.Where(n=>n.ID == EIdentifier.u1 
            || n.ID == EIdentifier.uOut))
            {
                // u1 is drawn solid in its own colour; uOut gets its own colour and the shared
                // dash pattern.
                var lineColor = RalroTiaColor.Perimeteru1LineColor;
                float[] dashPatten = null;

                switch (geo.ID)
                {
                    case EIdentifier.u1:
                        lineColor = RalroTiaColor.Perimeteru1LineColor;
                        break;
                    case EIdentifier.uOut:
                        lineColor = RalroTiaColor.PerimeteruOutLineColor;
                        dashPatten = m_lineDashPattern;
                        break;
                }

                foreach (var polyline in geo.Lines)
                {
                    var line = new vp_PolyLine();
                    this.Add(line);
                    line.LineColor = lineColor;
                    line.LineWidth = m_defaultLineWith;
                    if (dashPatten != null)
                    {
                        line.LineDashPattern = dashPatten;
                    }
                    line.LineWidth = m_defaultLineWith;
                    foreach (var vector in polyline.Points)
                    {
                        line.NewPoint(vector.X, vector.Y);
                    }
                }
            }

        }

        private void CreateArrangement(IArrangementPlanGeometry arrangement)
        {
           if (arrangement == null)
           {
               return;
           }

           // Each rail becomes a polygon coloured by its type, followed by one circle for each
           // anchor.
           foreach (var rail in arrangement.Rails)
           {
               var railPolygon = new vp_Polygon();
               this.Add(railPolygon);

               // Rail types not listed here keep the polygon's default colours.
               switch (rail.IsTypeOf)
               {
                   case EPositionAndDirection.MainRail:
                       railPolygon.LineColor = RalroTiaColor.MainRailLineColor;
                       railPolygon.FillColor = RalroTiaColor.MainRailFillColor;
                       break;
                   case EPositionAndDirection.SecondaryRail:
                       railPolygon.LineColor = RalroTiaColor.SecondaryRailLineColor;
                       railPolygon.FillColor = RalroTiaColor.SecondaryRailFillColor;
                       break;
                   case EPositionAndDirection.ConstructiveRail:
                       railPolygon.LineColor = RalroTiaColor.ConstructiveRailLineColor;
                       railPolygon.FillColor = RalroTiaColor.ConstructiveRailFillColor;
                       break;
               }
               railPolygon.LineWidth = m_defaultLineWith;
               foreach (var vector in rail.Contour.Points)
               {
                   railPolygon.NewPoint(vector.X, vector.Y);
               }

               // Anchors are circles of radius AnchorDiameter / 2 centred on each anchor position;
               // for example, a diameter of 10 gives a radius of 5.
               var anchorDiameter = rail.AnchorDiameter;
               foreach (var vector2D in rail.AnchorPositions)
               {
                   var anchorPlan = new vp_Circle();
                   this.Add(anchorPlan);
                   anchorPlan.LineColor = RalroTiaColor.AnchorLineColor;
                   anchorPlan.FillColor = RalroTiaColor.AnchorFillColor;
                   anchorPlan.LineWidth = m_defaultLineWith;
                   anchorPlan.SetValue(vector2D.X, vector2D.Y, anchorDiameter / 2);
               }
           }

           // Dimension lines are added after all rails and anchors.
           CreateArrangementDimensionLines(arrangement);
        }

        private void CreateArrangementDimensionLines(IArrangementPlanGeometry arrangement)
        {
            // Dimension lines need a non-empty list, while the rails above only need a non-null
            // arrangement.
            if (arrangement == null || arrangement.DimensionLines == null || arrangement.DimensionLines.Count == 0)
            {
                return;
            }

            var model = Viewport;
            foreach (var drawingDimensionLine in arrangement.DimensionLines)
            {
                var dimensionalLine = new Dimensional_Line(ref model);
                this.Add(dimensionalLine);
                dimensionalLine.Distance = drawingDimensionLine.Distance;
                dimensionalLine.SetValue(drawingDimensionLine.Start.X, drawingDimensionLine.Start.Y, drawingDimensionLine.End.X, drawingDimensionLine.End.Y, string.Empty);
                dimensionalLine.LineColor = RalroTiaColor.DimLineColor;
                dimensionalLine.LineWidth = m_defaultLineWith;
            }
        }
        public void Draw(Graphics g, Rectangle rect)
        {
            // Fits the viewport to the target rectangle, then resets both the viewport and the
            // picture before drawing into g.
            this.Viewport.Size(rect.X, rect.Y, rect.Width, rect.Height, false);
            this.Viewport.Reset();
            this.Reset();
            Draw(ref g);
        }



        /// <summary>
        /// Exposes the picture's own Bounds as a RectangleF for IGraphicForGraphics.
        /// </summary>
        RectangleF IGraphicForGraphics.Bounds => this.Bounds;
    }
}
