using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Geometry of the result plan in printouts: column, slab, perimeters and arrangement.
    /// </summary>
    internal class PlanResultGraphicFactory
    {
        public IPlanResultGraphicGeometry CreatePlanGeometry(IGeometryModel model, IServiceProvider serviceProvider)
        {
            var geometry = new PlanGeometry(model, serviceProvider);
            geometry.Create();
            return geometry;
        }
    }
}
