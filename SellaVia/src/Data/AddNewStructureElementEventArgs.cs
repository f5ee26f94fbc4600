using System;

namespace SellaVia.Data
{
    /// <summary>
    /// Data of <see cref="StructureData.AddNewElement"/>.
    /// </summary>
    public class AddNewStructureElementEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the event data.
        /// </summary>
        public AddNewStructureElementEventArgs(StructureElement element, bool doSelect)
        {
            this.Element = element;
            this.DoSelect = doSelect;
        }

        /// <summary>
        /// The added element.
        /// </summary>
        public StructureElement Element { get; }

        /// <summary>
        /// Whether the new element shall be selected.
        /// </summary>
        public bool DoSelect { get; }
    }
}
