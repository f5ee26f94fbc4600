using System;

namespace SellaVia.Data
{
    /// <summary>
    /// Data of <see cref="StructureData.ElementReplaced"/>.
    /// </summary>
    public class ElementReplacedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the event data.
        /// </summary>
        public ElementReplacedEventArgs(StructureElement oldElement, StructureElement newElement)
        {
            this.OldElement = oldElement;
            this.NewElement = newElement;
        }

        /// <summary>
        /// The element that was replaced.
        /// </summary>
        public StructureElement OldElement { get; }

        /// <summary>
        /// The element now in its place.
        /// </summary>
        public StructureElement NewElement { get; }
    }
}
