/*
 * Builds the result drawings of a position. The plan and section methods each make a new viewport
 * with millimetre measures, text portrayal, 2-by-2 margins and 7-point Arial, and wrap the
 * geometry service's plan or section result geometry. The two DXF methods instead draw into the
 * caller's viewport and combine several graphics into one vp_PartPicture. They place the section
 * by an offset taken from the plan's bounds.
 */
using System;
using System.Drawing;
using FentaVan.Extensions;
using FentaVan.ViewGraphic;
using SellaVia.Math;
using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.Graphic2D
{
    internal class ResultGraphicFactory
    {
        private IServiceProvider m_serviceProvider;

        public ResultGraphicFactory(IServiceProvider container)
        {
            m_serviceProvider = container.ThrowIfNull("container");
        }

        public IGraphicForGraphics CreatePlanGraphic(IPosition position)
        {
            var geometry = m_serviceProvider.GetService<IGeometryService>().CreatePlanResultGraphicGeometry(position);

            var viewport = new vp_Viewport();
            viewport.PrinterMeasure = vp_Viewport.eLongMeasure.mm;
            viewport.SecondaryLMeasure = vp_Viewport.eLongMeasure.mm;
            viewport.TextPortrayal = vp_Viewport.eTextPortrayal.Text;
            viewport.SetMargin(2, 2);
            viewport.Font = new Font("Arial", 7);

            return new PlanResultGraphic(viewport, geometry);
        }

        public IGraphicForGraphics CreateSectionGraphic(IPosition position)
        {
            var geometry = m_serviceProvider.GetService<IGeometryService>().CreateSectionResultGraphicGeometry(position);

            var viewport = new vp_Viewport();
            viewport.PrinterMeasure = vp_Viewport.eLongMeasure.mm;
            viewport.SecondaryLMeasure = vp_Viewport.eLongMeasure.mm;
            viewport.TextPortrayal = vp_Viewport.eTextPortrayal.Text;
            viewport.SetMargin(2, 2);
            viewport.Font = new Font("Arial", 7);

            return new SectionResultGraphic(viewport, geometry);
        }

        public vp_PartPicture CreateResultGraphicForDXF(IPosition position, vp_Viewport viewport)
        {
            var geometryService = m_serviceProvider.GetService<IGeometryService>();
            var planGeometry = geometryService.CreatePlanResultGraphicGeometry(position);
            var graphic2D = new PlanResultGraphic(viewport, planGeometry);
            // The plan is reset before its Bounds are read for the section offset.
            graphic2D.Reset();

            // The section moves to the plan's left edge and 500 drawing units off its top; with
            // Left = -1200 and Top = 800 it moves by (-1200, 300).
            var offset = new Vector2D(graphic2D.Bounds.Left, graphic2D.Bounds.Top - 500);

            var sectionGeometry = geometryService.CreateSectionResultGraphicGeometry(position);
            var sectionGraphic = new SectionResultGraphic(viewport, sectionGeometry);
            sectionGraphic.Move(offset.X, offset.Y);

            var graphic = new vp_PartPicture(viewport);
            graphic.Add(graphic2D);
            graphic.Add(sectionGraphic);
            graphic.Reset();
            return graphic;
        }

        public vp_PartPicture Create2DGraphicForDXF(IPosition position, vp_Viewport viewport)
        {
            var geometryService = m_serviceProvider.GetService<IGeometryService>();
            // The calculation service may be missing, in which case the header gets null results.
            var calService = m_serviceProvider.GetService<ICalculationService>();
            var header = new DXFHeader(viewport);
            header.Refresh(calService?.Results, position.Name);
            header.Reset();

            var planGeometry = geometryService.CreatePlanGeometry(position);
            // Rails are marked only when the plan geometry has an arrangement.
            if (planGeometry?.Arrangement != null)
                planGeometry.Arrangement.MarkRails = true;
            var plan = new Plan(viewport);
            plan.Refresh(planGeometry);
            // Each visibility flag is read from the "Options2D" settings and defaults to true when
            // not stored.
            plan.DimLineVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "DimLineVisibility", true);
            plan.PerimeterVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "PerimeterVisibility", true);
            plan.CoordinateSystemVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "CoordinateSystemVisibility", true);
            plan.Visible = SellaVia.Setting.GetValue<bool>("Options2D", "PlanVisibility", true);
            plan.Reset();

            // The section offset also adds the coordinate system's x offset to the plan's left
            // edge.
            var offset = new Vector2D(plan.Bounds.Left + plan.CoordinateSystemOffSet.X, plan.Bounds.Top - 500);
            // Worked case: plan width 3000, coordinate offset x 200, plan height 2000 and header
            // height 300 move the header by (-1400, 1300).
            header.Move(-(plan.Bounds.Width - plan.CoordinateSystemOffSet.X) / 2,
                plan.Bounds.Height / 2 + header.Bounds.Height);

            var sectionGeometry = geometryService.CreateSectionGeometry(position);
            var section = new Section(viewport);
            section.Refresh(sectionGeometry);
            // The section reads only the dim line and section visibility settings.
            section.DimLineVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "DimLineVisibility", true);
            section.Visible = SellaVia.Setting.GetValue<bool>("Options2D", "SectionVisibility", true);
            section.Move(offset.X, offset.Y);

            var graphic = new vp_PartPicture(viewport);
            // Parts are added as header, plan, section, and the whole is reset once at the end.
            graphic.Add(header);
            graphic.Add(plan);
            graphic.Add(section);
            graphic.Reset();
            return graphic;
        }
    }
}
