using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// One subclass per shape and location pair writes the values u0 needs onto the model.
    /// GeometryModelStrategy_u0 calls it through SetPerimeterValues, as it does the wall strategies.
    /// </summary>
    internal abstract class GeometryModelStrategy_Base_u0 : GeometryModelStrategy_Base
    {
        public abstract void SetPerimeterValues_u0(IPosition position, ColumnBaseModel model);

        public override void SetPerimeterValues(IPosition position, ColumnBaseModel model)
        {
            SetPerimeterValues_u0(position, model);
        }
    }
}
