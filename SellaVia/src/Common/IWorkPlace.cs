using System;

namespace SellaVia.Common
{
    /// <summary>
    /// Holder of the name of the current work place, with a change notification.
    /// </summary>
    public interface IWorkPlace
    {
        /// <summary>
        /// Name of the current work place; implementations raise <see cref="WorkPlaceChanged"/> when it changes.
        /// </summary>
        string WorkPlace { get; set; }

        /// <summary>
        /// Raised after <see cref="WorkPlace"/> has changed.
        /// </summary>
        event WorkPlaceChangedEventHandler WorkPlaceChanged;

        /// <summary>
        /// Handler of <see cref="WorkPlaceChanged"/>. Nested in the interface as in the original
        /// library, so callers name it IWorkPlace.WorkPlaceChangedEventHandler.
        /// </summary>
        delegate void WorkPlaceChangedEventHandler(object sender, EventArgs e);
    }
}
