using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SellaVia.Data
{
    /// <summary>
    /// Node of the project tree (component or position) with parent, XML persistence and cloning.
    /// </summary>
    /// <remarks>
    /// The XML of an element (see <see cref="GetXML"/>) is
    /// <c>&lt;Position|Component Type="full type name, assembly" Text="..."&gt;&lt;Values&gt;...&lt;/Values&gt;...children...&lt;/...&gt;</c>;
    /// the content of <c>Values</c> is the fragment of <see cref="GetXMLValues"/>.
    /// </remarks>
    [Serializable]
    public abstract class StructureElement : DataElement, IDataXMLValues
    {
        [NonSerialized]
        private StructureComponent m_parent;
        private readonly TextEventSource m_textEvent = new TextEventSource();

        /// <summary>
        /// Creates the element.
        /// </summary>
        protected StructureElement()
        {
        }

        /// <summary>
        /// Owning component; null for the root component and for detached elements. Setting it
        /// does not change any child list (use <see cref="StructureComponent.Add"/> or
        /// <see cref="StructureComponent.Insert"/>).
        /// </summary>
        [XmlIgnore]
        public StructureComponent Parent
        {
            get { return this.m_parent; }
            set { this.m_parent = value; }
        }

        /// <summary>
        /// Raises TextChanged whenever <see cref="DataElement.Text"/> changes.
        /// </summary>
        [XmlIgnore]
        public TextEventSource TextEvent
        {
            get { return this.m_textEvent; }
        }

        /// <summary>
        /// Name of the XML element written for this kind of element.
        /// </summary>
        internal virtual string XmlElementName
        {
            get { return StructureXml.ElementElementName; }
        }

        /// <summary>
        /// Returns a deep copy of the element without event subscribers and without parent.
        /// </summary>
        public abstract StructureElement Clone();

        /// <summary>
        /// Returns the element-specific state as XML fragment; the base element has none.
        /// </summary>
        public virtual string GetXMLValues()
        {
            return string.Empty;
        }

        /// <summary>
        /// Restores the element-specific state from the node holding the fragment of
        /// <see cref="GetXMLValues"/>; the base element has none.
        /// </summary>
        public virtual void SetXMLValues(XmlNode xmlNode)
        {
        }

        /// <summary>
        /// Returns the complete XML of the element (text, values and, for components, all children)
        /// as one element without XML declaration, which <see cref="Load"/> reads back.
        /// </summary>
        public string GetXML()
        {
            XmlDocument document = StructureXml.CreateDocument();
            document.AppendChild(this.WriteXml(document));
            return StructureXml.ToXmlString(document, true);
        }

        /// <summary>
        /// Rebuilds the element (and its children) from a node written by <see cref="GetXML"/>.
        /// An XmlDocument is read from its document element.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is null.</exception>
        /// <exception cref="InvalidDataException">The node is not the XML of this kind of element.</exception>
        public void Load(XmlNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            XmlDocument document = node as XmlDocument;
            XmlElement element = document != null ? document.DocumentElement : node as XmlElement;
            if (element == null || element.Name != this.XmlElementName)
            {
                throw new InvalidDataException(string.Format("The XML node is not a '{0}' element.", this.XmlElementName));
            }

            this.ReadXml(element);
        }

        /// <summary>
        /// Creates the XML element of this element.
        /// </summary>
        internal virtual XmlElement WriteXml(XmlDocument document)
        {
            XmlElement element = document.CreateElement(this.XmlElementName);
            element.SetAttribute(StructureXml.TypeAttributeName, StructureXml.GetTypeName(this.GetType()));
            element.SetAttribute(StructureXml.TextAttributeName, this.Text);

            string values = this.GetXMLValues();
            if (!string.IsNullOrWhiteSpace(values))
            {
                XmlElement valuesElement = document.CreateElement(StructureXml.ValuesElementName);
                StructureXml.AppendFragment(valuesElement, values);
                element.AppendChild(valuesElement);
            }

            return element;
        }

        /// <summary>
        /// Reads text and values from the XML element of this element.
        /// </summary>
        internal virtual void ReadXml(XmlElement element)
        {
            this.Text = element.GetAttribute(StructureXml.TextAttributeName);

            XmlElement valuesElement = StructureXml.GetChildElement(element, StructureXml.ValuesElementName);
            if (valuesElement != null)
            {
                this.SetXMLValues(valuesElement);
            }
        }

        /// <summary>
        /// The project document the element belongs to (found through the root component), or null.
        /// </summary>
        internal StructureData OwnerData
        {
            get
            {
                StructureElement element = this;
                while (element.m_parent != null)
                {
                    element = element.m_parent;
                }

                StructureComponent root = element as StructureComponent;
                return root != null ? root.RootOwner : null;
            }
        }

        /// <summary>
        /// True when this element is <paramref name="element"/> or one of its descendants.
        /// </summary>
        internal bool IsSelfOrDescendantOf(StructureElement element)
        {
            for (StructureElement current = this; current != null; current = current.m_parent)
            {
                if (ReferenceEquals(current, element))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Raises TextChanged and marks the owning document as changed.
        /// </summary>
        protected override void OnTextChanged()
        {
            base.OnTextChanged();
            if (this.m_textEvent != null)
            {
                this.m_textEvent.RaiseTextChanged(this);
            }

            StructureData data = this.OwnerData;
            if (data != null)
            {
                data.MarkChanged();
            }
        }
    }
}
