/*
 * The shared base for load increase strategies: Run does the work, using the geometry model,
 * position and perimeter service that callers set first, and leaves its output in Results.
 */
using RalroTia.Contracts;
using RalroTia.Services;
using System.Windows;
using SellaVia.Measurement;

using SellaVia.Common;

namespace RalroTia.LoadIncrease
{
    abstract class LoadIncreaseFactorStrategy_Base
    {
        public abstract void Run();

        public IGeometryModel GeometryModel { get; set; }
        public IPosition Position { get; set; }
        public IPerimeterService PerimeterService { get; set; }
        public ILoadIncreaseResults Results { get; set; }
    }
}
