using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace SellaVia.Data
{
    /// <summary>
    /// Folder of the project tree holding positions and sub-components.
    /// </summary>
    [Serializable]
    public class StructureComponent : StructureElement
    {
        private static string s_defaultText = "New component";
        private readonly List<StructureElement> m_list = new List<StructureElement>();

        [NonSerialized]
        private StructureData m_rootOwner;

        /// <summary>
        /// Creates an empty component.
        /// </summary>
        public StructureComponent()
        {
        }

        /// <summary>
        /// Text of components created by <see cref="AddComponent()"/> (sic: "DefaulText").
        /// </summary>
        public static string DefaulText
        {
            get { return s_defaultText; }
            set { s_defaultText = value ?? string.Empty; }
        }

        /// <summary>
        /// Template of new positions: <see cref="AddPosition()"/> adds a clone of it.
        /// </summary>
        public static StructurePosition SpecificationForNewPosition { get; set; }

        /// <summary>
        /// The children in display order. Adding through <see cref="Add"/> or <see cref="Insert"/>
        /// keeps <see cref="StructureElement.Parent"/> consistent.
        /// </summary>
        [XmlIgnore]
        public List<StructureElement> List
        {
            get { return this.m_list; }
        }

        /// <summary>
        /// Document whose root component this is (null for every other component).
        /// </summary>
        internal StructureData RootOwner
        {
            get { return this.m_rootOwner; }
            set { this.m_rootOwner = value; }
        }

        internal override string XmlElementName
        {
            get { return StructureXml.ComponentElementName; }
        }

        /// <summary>
        /// Appends <paramref name="element"/> and makes this component its parent; the element is
        /// first removed from its previous parent.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The element is this component or one of its ancestors.</exception>
        public void Add(StructureElement element)
        {
            this.Insert(int.MaxValue, element);
        }

        /// <summary>
        /// Inserts <paramref name="element"/> at <paramref name="index"/> (limited to the list
        /// range) and makes this component its parent; the element is first removed from its
        /// previous parent.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> is null.</exception>
        /// <exception cref="InvalidOperationException">The element is this component or one of its ancestors.</exception>
        public void Insert(int index, StructureElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            if (this.IsSelfOrDescendantOf(element))
            {
                throw new InvalidOperationException("A component cannot contain itself.");
            }

            StructureComponent oldParent = element.Parent;
            if (oldParent != null)
            {
                oldParent.m_list.Remove(element);
            }

            index = System.Math.Max(0, System.Math.Min(index, this.m_list.Count));
            this.m_list.Insert(index, element);
            element.Parent = this;

            StructureData data = this.OwnerData;
            if (data != null)
            {
                data.MarkChanged();
            }
        }

        /// <summary>
        /// Creates a new empty sub-component with <see cref="DefaulText"/>, appends and returns it.
        /// </summary>
        public StructureComponent AddComponent()
        {
            StructureComponent component = new StructureComponent();
            component.Text = DefaulText;
            this.Add(component);
            return component;
        }

        /// <summary>
        /// Appends <paramref name="component"/> and returns it.
        /// </summary>
        /// <param name="component">The component to add.</param>
        /// <param name="doSelect">True makes it the selected element of the document this component belongs to.</param>
        public StructureComponent AddComponent(StructureComponent component, bool doSelect)
        {
            this.Add(component);
            this.SelectInDocument(component, doSelect);
            return component;
        }

        /// <summary>
        /// Appends a clone of <see cref="SpecificationForNewPosition"/> and returns it.
        /// </summary>
        /// <exception cref="InvalidOperationException">No template of new positions is set.</exception>
        public StructurePosition AddPosition()
        {
            StructurePosition template = SpecificationForNewPosition;
            if (template == null)
            {
                throw new InvalidOperationException("No specification for new positions is set.");
            }

            StructurePosition position = template.Clone() as StructurePosition;
            if (position == null)
            {
                throw new InvalidOperationException("The clone of the specification for new positions is not a position.");
            }

            this.Add(position);
            return position;
        }

        /// <summary>
        /// Appends <paramref name="position"/> and returns it.
        /// </summary>
        /// <param name="position">The position to add.</param>
        /// <param name="doSelect">True makes it the selected element of the document this component belongs to.</param>
        public StructurePosition AddPosition(StructurePosition position, bool doSelect)
        {
            this.Add(position);
            this.SelectInDocument(position, doSelect);
            return position;
        }

        /// <summary>
        /// Deep copy: a new component of the same type with the same text and values and a clone of
        /// every child.
        /// </summary>
        public override StructureElement Clone()
        {
            StructureComponent clone = StructureXml.CreateInstance<StructureComponent>(this.GetType()) ?? new StructureComponent();
            clone.Text = this.Text;

            string values = this.GetXMLValues();
            if (!string.IsNullOrWhiteSpace(values))
            {
                clone.SetXMLValues(StructureXml.CreateValuesElement(values));
            }

            foreach (StructureElement child in this.m_list)
            {
                clone.Add(child.Clone());
            }

            return clone;
        }

        internal override XmlElement WriteXml(XmlDocument document)
        {
            XmlElement element = base.WriteXml(document);
            foreach (StructureElement child in this.m_list)
            {
                element.AppendChild(child.WriteXml(document));
            }

            return element;
        }

        internal override void ReadXml(XmlElement element)
        {
            base.ReadXml(element);

            // The children are built completely before the current ones are replaced.
            List<StructureElement> children = StructureXml.ReadChildren(element);
            this.Clear();
            foreach (StructureElement child in children)
            {
                this.Add(child);
            }
        }

        /// <summary>
        /// Removes all children.
        /// </summary>
        internal void Clear()
        {
            foreach (StructureElement child in this.m_list)
            {
                if (ReferenceEquals(child.Parent, this))
                {
                    child.Parent = null;
                }
            }

            this.m_list.Clear();
        }

        private void SelectInDocument(StructureElement element, bool doSelect)
        {
            if (!doSelect)
            {
                return;
            }

            StructureData data = this.OwnerData;
            if (data != null)
            {
                data.SelectedElement = element;
            }
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Parents are not serialized (that would drag the whole tree along), so they are
            // restored from the child lists.
            foreach (StructureElement child in this.m_list)
            {
                if (child != null)
                {
                    child.Parent = this;
                }
            }
        }
    }
}
