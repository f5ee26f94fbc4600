using System;
using System.Xml.Serialization;

namespace SellaVia.Data
{
    /// <summary>
    /// Base of a calculable position of the project tree.
    /// </summary>
    [Serializable]
    public abstract class StructurePosition : StructureElement
    {
        /// <summary>
        /// Creates the position.
        /// </summary>
        protected StructurePosition()
        {
            this.Status = PositionStatus.Uncalculated;
        }

        /// <summary>
        /// Calculation state of the position (not persisted).
        /// </summary>
        [XmlIgnore]
        public PositionStatus Status { get; set; }

        internal override string XmlElementName
        {
            get { return StructureXml.PositionElementName; }
        }
    }
}
