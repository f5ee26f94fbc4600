using System;

namespace SellaVia.Data
{
    /// <summary>
    /// Change notification of <see cref="DataElement.Text"/> of a structure element.
    /// </summary>
    [Serializable]
    public class TextEventSource
    {
        /// <summary>
        /// Raised after the text of the owning element changed; the sender is the element.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler TextChanged;

        /// <summary>
        /// Raises <see cref="TextChanged"/>.
        /// </summary>
        internal void RaiseTextChanged(object sender)
        {
            EventHandler handler = this.TextChanged;
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }
}
