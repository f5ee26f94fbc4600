/*
 * Abstract base for strategies that write perimeter values into a column model.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    internal abstract class GeometryModelStrategy_Base
    {
        public abstract void SetPerimeterValues(IPosition position, ColumnBaseModel model);
    }
}
