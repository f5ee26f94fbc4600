using FentaVan.ViewGraphic;
using SellaVia.Common;
using RalroTia.Contracts;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IGraphic2DService" />
    /// </summary>
    public interface IGraphic2DService : IService
    {
        /// <summary>
        /// The CreateInputGraphic
        /// </summary>
        /// <param name="position">The position<see cref="IPosition" /></param>
        /// <returns>The <see cref="IGraphicForGraphics" /></returns>
        IGraphicForGraphics CreateInputGraphic(IPosition position);

        /// <summary>
        /// The CreatePlanResultGraphic
        /// </summary>
        /// <param name="position">The position<see cref="IPosition" /></param>
        /// <returns>The <see cref="IGraphicForGraphics" /></returns>
        IGraphicForGraphics CreatePlanResultGraphic(IPosition position);

        /// <summary>
        /// The CreateSectionResultGraphic
        /// </summary>
        /// <param name="position">The position<see cref="IPosition" /></param>
        /// <returns>The <see cref="IGraphicForGraphics" /></returns>
        IGraphicForGraphics CreateSectionResultGraphic(IPosition position);
        /// <summary>
        /// Builds the result graphic for the position as a DXF part picture inside the given
        /// viewport, unlike the Create methods above, which return IGraphicForGraphics.
        /// </summary>
        vp_PartPicture CreateResultGraphicForDXF(IPosition position, vp_Viewport viewport);
        /// <summary>
        /// Builds the 2D graphic for the position as a DXF part picture inside the given viewport.
        /// </summary>
        vp_PartPicture Create2DGraphicForDXF(IPosition position, vp_Viewport viewport);
    }
}
