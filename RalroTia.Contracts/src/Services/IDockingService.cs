using SellaVia.Common;
using RalroTia.Contracts;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IDockingService"
    /// />.
    /// </summary>
    public interface IDockingService
    {
        /// <summary>
        /// Gets the Manager.
        /// </summary>
        IDockingManager Manager { get; }

        /// <summary>
        /// Gets the ElementLoadedCommand.
        /// </summary>
        ICommand ElementLoadedCommand { get; }

        /// <summary>
        /// Gets or sets the DockSource.
        /// </summary>
        object DockSource { get; set; }

        /// <summary>
        /// The SaveLayout.
        /// </summary>
        void SaveLayout();

        /// <summary>
        /// The LoadLayout.
        /// </summary>
        void LoadLayout();

        /// <summary>
        /// The ResetLayout.
        /// </summary>
        void ResetLayout();
    }
}
