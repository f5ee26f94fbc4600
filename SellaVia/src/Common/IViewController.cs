namespace SellaVia.Common
{
    /// <summary>
    /// Controller that passes the changes of its current model on to the attached views.
    /// </summary>
    public interface IViewController : IController
    {
        /// <summary>
        /// Subscribes a view to the model change notifications.
        /// </summary>
        void Attach(IView view);

        /// <summary>
        /// Unsubscribes a view.
        /// </summary>
        void Detach(IView view);

        /// <summary>
        /// Notifies the attached views again about the current model.
        /// </summary>
        bool Enabled { get; set; }

        void Refresh();
    }
}
