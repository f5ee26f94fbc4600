/*
 * Abstract base for strategies that turn an IPosition into an IGeometryModel, with a settable
 * ServiceProvider.
 */
using System;

namespace RalroTia.Geometry
{
    internal abstract class GeometryModelBaseStrategy
    {

        public abstract Contracts.IGeometryModel CreateGeometryModel(Contracts.IPosition position);

        public IServiceProvider ServiceProvider { get; set; }

    }
}
