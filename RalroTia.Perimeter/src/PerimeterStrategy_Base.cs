namespace RalroTia.Perimeter
{
    using RalroTia.Contracts;

    /// <summary>
    /// Strategy for one column shape and location: builds the perimeter at distance ls from the
    /// column face, with the column centre at the origin. Returns null for a model it does not
    /// handle, so the caller can try another strategy.
    /// </summary>
    internal abstract class PerimeterStrategy_Base : PerimeterStrategy_Trim_Base
    {
        protected PerimeterStrategy_Base()
        {
        }

        public abstract IPerimeter CreatePerimeter(IGeometryModel model, double ls);

        /// <summary>
        /// The perimeter at the column face (u0): the same outline at distance 0.
        /// </summary>
        public IPerimeter CreatePerimeter(IGeometryModel model)
        {
            return CreatePerimeter(model, 0);
        }
    }
}
