using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Geometry of the input drawing in printouts: column, slab and perimeters of the plan.
    /// </summary>
    internal class InputGraphicFactory
    {
        public IInputGraphicGeometry CreateGeometry(IGeometryModel model, IServiceProvider serviceProvider)
        {
            var geometry = new PlanGeometry(model, serviceProvider);
            geometry.Create();
            return geometry;
        }
    }
}
