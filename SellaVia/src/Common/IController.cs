namespace SellaVia.Common
{
    /// <summary>
    /// Holder of the current model.
    /// </summary>
    public interface IController
    {
        /// <summary>
        /// The current model.
        /// </summary>
        IModel Model { get; set; }
    }
}
