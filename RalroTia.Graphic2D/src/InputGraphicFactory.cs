/*
 * Builds the input drawing for a position. The geometry service supplies the input geometry, and a
 * new viewport frames it as an InputGraphic; the viewport uses millimetre measures, text
 * portrayal, 2-by-2 margins and 7-point Arial.
 */
using System;
using System.Drawing;
using FentaVan.Extensions;
using FentaVan.ViewGraphic;
using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.Graphic2D
{
    internal class InputGraphicFactory
    {
        private IServiceProvider m_serviceProvider;

        public InputGraphicFactory(IServiceProvider container)
        {
            m_serviceProvider = container.ThrowIfNull("container");
        }

        public IGraphicForGraphics CreateGraphic(IPosition position)
        {
            var geometry = m_serviceProvider.GetService<IGeometryService>().CreateInputGraphicGeometry(position);

            // A new viewport is made on each call, so graphics share no viewport state.
            var viewport = new vp_Viewport();
            viewport.PrinterMeasure = vp_Viewport.eLongMeasure.mm;
            viewport.SecondaryLMeasure = vp_Viewport.eLongMeasure.mm;
            viewport.TextPortrayal = vp_Viewport.eTextPortrayal.Text;
            viewport.SetMargin(2, 2);
            viewport.Font = new Font("Arial", 7);

            return new InputGraphic(viewport, geometry);
        }
    }
}
