using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Geometry of the result section in printouts: slab, column and arrangement.
    /// </summary>
    internal class SectionResultGraphicFactory
    {
        public ISectionResultGraphicGeometry CreateSectionGeometry(IGeometryModel model, IServiceProvider serviceProvider, ERailPlacing railPlacing)
        {
            var geometry = new SectionGeometry(model, serviceProvider, railPlacing);
            geometry.Create();
            return geometry;
        }
    }
}
