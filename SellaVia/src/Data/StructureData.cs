using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace SellaVia.Data
{
    /// <summary>
    /// The project document: project header, tree of components and positions, selection,
    /// clipboard element, change flag and file load/save/import.
    /// </summary>
    /// <remarks>
    /// Files are plain XML (layout see <see cref="GetXML"/>). The element-specific content of each
    /// element is the fragment of its <see cref="IDataXMLValues.GetXMLValues"/>; a derived class
    /// adds its own elements through <see cref="AppendXMLString"/> and reads them back through
    /// <see cref="ReadAppendXMLString"/>.
    /// </remarks>
    public class StructureData : INotifyPropertyChanged
    {
        private readonly Assembly m_assembly;
        private readonly string m_name;
        private readonly StructureProject m_project = new StructureProject();
        private readonly StructureComponent m_rootComponent = new StructureComponent();
        private StructureComponent m_currentComponent;
        private DataElement m_selectedElement;
        private StructureElement m_copyElement;
        private bool m_changed;
        private bool m_allowingSendEvents = true;
        private bool m_selectionNotificationPending;
        private bool m_isCreatingNewPosition;
        private int m_newPositionNumber;

        /// <summary>
        /// Creates an empty document.
        /// </summary>
        /// <param name="assembly">Assembly of the application's element types (searched first when a
        /// file is read; its version is written to saved files). May be null.</param>
        /// <param name="name">Application name written to saved files; when not empty, files written
        /// with another application name are rejected by <see cref="Load"/> and <see cref="Import"/>.</param>
        public StructureData(Assembly assembly, string name)
        {
            this.m_assembly = assembly;
            this.m_name = name ?? string.Empty;
            StructureXml.RegisterAssembly(assembly);
            this.m_rootComponent.RootOwner = this;
            this.m_currentComponent = this.m_rootComponent;
        }

        #region delegates and events

        /// <summary>
        /// Handler of <see cref="Updating"/>.
        /// </summary>
        public delegate void UpdatingEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Handler of <see cref="PositionHandlingChanged"/>.
        /// </summary>
        public delegate void PositionHandlingChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Handler of <see cref="AddNewElement"/>.
        /// </summary>
        public delegate void AddNewElementEventHandler(object sender, AddNewStructureElementEventArgs e);

        /// <summary>
        /// Handler of <see cref="ElementReplaced"/>.
        /// </summary>
        public delegate void ElementReplacedEventHandler(object sender, ElementReplacedEventArgs e);

        /// <summary>
        /// Raised when a property of the document changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after the whole tree was replaced (load, clear): views rebuild their tree.
        /// </summary>
        public event UpdatingEventHandler Updating;

        /// <summary>
        /// Raised when the handling of positions changed: clipboard element or
        /// <see cref="IsCreatingNewPosition"/>.
        /// </summary>
        public event PositionHandlingChangedEventHandler PositionHandlingChanged;

        /// <summary>
        /// Raised after an element was added through <see cref="AddElement"/>,
        /// <see cref="OnAddNewElement"/> or <see cref="AddCopyAtCurrentComponent"/>.
        /// </summary>
        public event AddNewElementEventHandler AddNewElement;

        /// <summary>
        /// Raised after <see cref="ReplaceElement"/> put a new element in place of an old one.
        /// </summary>
        public event ElementReplacedEventHandler ElementReplaced;

        /// <summary>
        /// Raised after <see cref="SelectedElement"/> changed (held back while
        /// <see cref="AllowingSendEvents"/> is false).
        /// </summary>
        public event EventHandler SelectedElementChanged;

        /// <summary>
        /// Raised before <see cref="SelectedElement"/> changes (held back while
        /// <see cref="AllowingSendEvents"/> is false).
        /// </summary>
        public event EventHandler SelectedElementChanging;

        #endregion

        #region properties

        /// <summary>
        /// Hook returning extra XML elements that are saved inside the document element after
        /// everything else.
        /// </summary>
        public Func<string> AppendXMLString { get; set; }

        /// <summary>
        /// Hook called by <see cref="Load"/> with the loaded document, to read the elements written
        /// through <see cref="AppendXMLString"/>.
        /// </summary>
        public Action<XmlDocument> ReadAppendXMLString { get; set; }

        /// <summary>
        /// The project header; the same instance for the whole life of the document.
        /// </summary>
        public StructureProject Project
        {
            get { return this.m_project; }
        }

        /// <summary>
        /// Root of the tree; the same instance for the whole life of the document.
        /// </summary>
        public StructureComponent RootComponent
        {
            get { return this.m_rootComponent; }
        }

        /// <summary>
        /// Component that new elements are added to: the selected component, the parent of the
        /// selected position, otherwise the root.
        /// </summary>
        public StructureComponent CurrentComponent
        {
            get { return this.m_currentComponent; }
        }

        /// <summary>
        /// The selected element (project header, component, position or null). Setting it also
        /// sets <see cref="CurrentComponent"/> and raises SelectedElementChanging/SelectedElementChanged.
        /// </summary>
        public DataElement SelectedElement
        {
            get { return this.m_selectedElement; }
            set { this.SetSelectedElement(value); }
        }

        /// <summary>
        /// Clipboard element made by <see cref="CreateClone"/>; pasted as clones of it.
        /// </summary>
        public StructureElement CopyElement
        {
            get { return this.m_copyElement; }
        }

        /// <summary>
        /// Whether the document was modified since it was loaded, saved or cleared.
        /// </summary>
        public bool Changed
        {
            get
            {
                return this.m_changed;
            }

            set
            {
                if (this.m_changed != value)
                {
                    this.m_changed = value;
                    this.OnPropertyChanged(nameof(this.Changed));
                }
            }
        }

        /// <summary>
        /// False holds back SelectedElementChanging/SelectedElementChanged; when set back to true,
        /// a selection change made in the meantime is announced once.
        /// </summary>
        public bool AllowingSendEvents
        {
            get
            {
                return this.m_allowingSendEvents;
            }

            set
            {
                if (this.m_allowingSendEvents == value)
                {
                    return;
                }

                this.m_allowingSendEvents = value;
                if (value && this.m_selectionNotificationPending)
                {
                    this.m_selectionNotificationPending = false;
                    this.RaiseSelectedElementChanging();
                    this.RaiseSelectedElementChanged();
                }
            }
        }

        /// <summary>
        /// True while a new position is being created (callers suppress the calculation meanwhile).
        /// </summary>
        public bool IsCreatingNewPosition
        {
            get
            {
                return this.m_isCreatingNewPosition;
            }

            set
            {
                if (this.m_isCreatingNewPosition != value)
                {
                    this.m_isCreatingNewPosition = value;
                    this.OnPropertyChanged(nameof(this.IsCreatingNewPosition));
                    this.RaisePositionHandlingChanged();
                }
            }
        }

        /// <summary>
        /// Counter appended to the names of new positions; reset by <see cref="Load"/> and
        /// <see cref="Clear"/>.
        /// </summary>
        public int NewPositionNumber
        {
            get { return this.m_newPositionNumber; }
            set { this.m_newPositionNumber = value; }
        }

        #endregion

        #region file handling

        /// <summary>
        /// Returns the whole project as XML (without XML declaration), the same content that
        /// <see cref="Save"/> writes. The selection is not part of it.
        /// </summary>
        public string GetXML()
        {
            return StructureXml.ToXmlString(this.CreateDocument(), true);
        }

        /// <summary>
        /// Writes the whole project to <paramref name="fileName"/> as UTF-8 XML. The XML is built
        /// completely before the file is touched.
        /// </summary>
        public void Save(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException("The file name must not be empty.", nameof(fileName));
            }

            byte[] content = StructureXml.ToUtf8Bytes(this.CreateDocument());
            File.WriteAllBytes(fileName, content);
        }

        /// <summary>
        /// Replaces the project by the content of <paramref name="fileName"/>, then calls
        /// <see cref="ReadAppendXMLString"/>, selects the first position, resets
        /// <see cref="Changed"/> and raises <see cref="Updating"/>.
        /// </summary>
        /// <exception cref="InvalidDataException">The file is not a project file; the document is unchanged.</exception>
        /// <exception cref="IOException">The file cannot be read; the document is unchanged.</exception>
        public void Load(string fileName)
        {
            XmlDocument document;
            StructureProject project;
            StructureComponent root = this.ReadProjectFile(fileName, out document, out project);

            this.m_project.CopyFrom(project);
            this.m_rootComponent.Text = root.Text;
            List<StructureElement> children = new List<StructureElement>(root.List);
            this.m_rootComponent.Clear();
            foreach (StructureElement child in children)
            {
                this.m_rootComponent.Add(child);
            }

            this.m_currentComponent = this.m_rootComponent;
            this.m_newPositionNumber = 0;

            Action<XmlDocument> readAppend = this.ReadAppendXMLString;
            if (readAppend != null)
            {
                readAppend(document);
            }

            this.SetSelectedElement(FindFirstPosition(this.m_rootComponent));
            this.Changed = false;
            this.RaiseUpdating();
        }

        /// <summary>
        /// Reads the tree of another project file and returns its root component (detached, with
        /// all components and positions); this document is not changed.
        /// </summary>
        /// <exception cref="InvalidDataException">The file is not a project file.</exception>
        public StructureComponent Import(string fileName)
        {
            XmlDocument document;
            StructureProject project;
            return this.ReadProjectFile(fileName, out document, out project);
        }

        /// <summary>
        /// Starts a new project: empties header and tree, then adds one position cloned from
        /// <see cref="StructureComponent.SpecificationForNewPosition"/> (when set) and selects it.
        /// Resets <see cref="Changed"/> and raises <see cref="Updating"/>.
        /// </summary>
        public void Clear()
        {
            this.m_project.Clear();
            this.m_rootComponent.Text = string.Empty;
            this.m_rootComponent.Clear();
            this.m_currentComponent = this.m_rootComponent;
            this.m_newPositionNumber = 0;

            StructurePosition position = null;
            StructurePosition template = StructureComponent.SpecificationForNewPosition;
            if (template != null)
            {
                position = template.Clone() as StructurePosition;
                if (position != null)
                {
                    this.m_rootComponent.Add(position);
                }
            }

            this.SetSelectedElement(position);
            this.Changed = false;
            this.RaiseUpdating();
        }

        #endregion

        #region tree handling

        /// <summary>
        /// Notifies the views again: makes <see cref="CurrentComponent"/> and the selection
        /// consistent with the tree and raises PropertyChanged for all properties.
        /// </summary>
        public void Refresh()
        {
            if (!this.IsInTree(this.m_currentComponent))
            {
                this.m_currentComponent = this.m_rootComponent;
            }

            StructureElement selected = this.m_selectedElement as StructureElement;
            if (selected != null && !this.IsInTree(selected))
            {
                this.SetSelectedElement(null);
            }

            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Announces the selected element again (SelectedElementChanging/SelectedElementChanged),
        /// so the views show it again, e.g. after a double click on it.
        /// </summary>
        public void Restore()
        {
            if (this.m_allowingSendEvents)
            {
                this.RaiseSelectedElementChanging();
                this.RaiseSelectedElementChanged();
            }
            else
            {
                this.m_selectionNotificationPending = true;
            }
        }

        /// <summary>
        /// Puts a deep copy of the selected component or position into <see cref="CopyElement"/>
        /// (the clipboard). Nothing happens when no component or position is selected.
        /// </summary>
        public void CreateClone()
        {
            StructureElement selected = this.m_selectedElement as StructureElement;
            if (selected == null)
            {
                return;
            }

            this.m_copyElement = selected.Clone();
            this.OnPropertyChanged(nameof(this.CopyElement));
            this.RaisePositionHandlingChanged();
        }

        /// <summary>
        /// Makes the root component the current component.
        /// </summary>
        public void SetCurrentComponentToRoot()
        {
            this.m_currentComponent = this.m_rootComponent;
        }

        /// <summary>
        /// Adds <paramref name="element"/> to <see cref="CurrentComponent"/>, raises
        /// <see cref="AddNewElement"/> and, with <paramref name="doSelect"/>, selects it.
        /// </summary>
        /// <returns>The added element.</returns>
        public StructureElement AddElement(StructureElement element, bool doSelect)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            StructureComponent target = this.IsInTree(this.m_currentComponent) ? this.m_currentComponent : this.m_rootComponent;
            target.Add(element);
            this.OnAddNewElement(element, doSelect);
            return element;
        }

        /// <summary>
        /// Announces an element that was added to the tree: with <paramref name="doSelect"/> it is
        /// selected first, then <see cref="AddNewElement"/> is raised.
        /// </summary>
        protected void OnAddNewElement(StructureElement element, bool doSelect)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            this.MarkChanged();
            if (doSelect)
            {
                this.SetSelectedElement(element);
            }

            AddNewElementEventHandler handler = this.AddNewElement;
            if (handler != null)
            {
                handler(this, new AddNewStructureElementEventArgs(element, doSelect));
            }
        }

        /// <summary>
        /// Appends a clone of <see cref="CopyElement"/> to <see cref="CurrentComponent"/> and raises
        /// <see cref="AddNewElement"/> (without selecting it).
        /// </summary>
        /// <returns>The pasted element, or null when the clipboard is empty.</returns>
        public StructureElement AddCopyAtCurrentComponent()
        {
            if (this.m_copyElement == null)
            {
                return null;
            }

            return this.AddElement(this.m_copyElement.Clone(), false);
        }

        /// <summary>
        /// Inserts a clone of <see cref="CopyElement"/> in front of the selected element (no
        /// <see cref="AddNewElement"/>: the caller shows it). Without a selected element in the tree
        /// the clone is appended to <see cref="CurrentComponent"/>.
        /// </summary>
        /// <returns>The pasted element, or null when the clipboard is empty.</returns>
        public StructureElement InsertCopyAtCurrentElement()
        {
            if (this.m_copyElement == null)
            {
                return null;
            }

            StructureElement copy = this.m_copyElement.Clone();
            StructureElement selected = this.m_selectedElement as StructureElement;
            if (selected != null && selected.Parent != null && this.IsInTree(selected))
            {
                StructureComponent parent = selected.Parent;
                parent.Insert(parent.List.IndexOf(selected), copy);
            }
            else
            {
                StructureComponent target = this.IsInTree(this.m_currentComponent) ? this.m_currentComponent : this.m_rootComponent;
                target.Add(copy);
            }

            this.MarkChanged();
            return copy;
        }

        /// <summary>
        /// Removes the selected component or position from the tree.
        /// </summary>
        public void DeleteCurrentElement()
        {
            this.DeleteElement(this.m_selectedElement as StructureElement);
        }

        /// <summary>
        /// Removes <paramref name="element"/> from its parent. When the selection or the current
        /// component lies in the removed part, the selection is cleared and the parent becomes the
        /// current component. The root component cannot be removed.
        /// </summary>
        public void DeleteElement(StructureElement element)
        {
            if (element == null || element.Parent == null)
            {
                return;
            }

            StructureComponent parent = element.Parent;
            bool inTree = this.IsInTree(element);
            parent.List.Remove(element);
            element.Parent = null;

            if (!inTree)
            {
                return;
            }

            if (this.m_currentComponent != null && !this.IsInTree(this.m_currentComponent))
            {
                this.m_currentComponent = parent;
            }

            StructureElement selected = this.m_selectedElement as StructureElement;
            if (selected != null && selected.IsSelfOrDescendantOf(element))
            {
                this.SetSelectedElement(null);
                this.m_currentComponent = this.IsInTree(parent) ? parent : this.m_rootComponent;
            }

            this.MarkChanged();
        }

        /// <summary>
        /// Puts <paramref name="newElement"/> in place of <paramref name="oldElement"/> and raises
        /// <see cref="ElementReplaced"/>. With <paramref name="doSelect"/> the new element becomes
        /// the selected element; otherwise a selection of the old element moves to the new one
        /// without notification.
        /// </summary>
        /// <exception cref="ArgumentNullException">An element is null.</exception>
        /// <exception cref="ArgumentException">The old element has no parent.</exception>
        public void ReplaceElement(StructureElement oldElement, StructureElement newElement, bool doSelect)
        {
            if (oldElement == null)
            {
                throw new ArgumentNullException(nameof(oldElement));
            }

            if (newElement == null)
            {
                throw new ArgumentNullException(nameof(newElement));
            }

            if (ReferenceEquals(oldElement, newElement))
            {
                return;
            }

            StructureComponent parent = oldElement.Parent;
            if (parent == null)
            {
                throw new ArgumentException("The element to replace is not part of a component.", nameof(oldElement));
            }

            if (newElement.Parent != null)
            {
                newElement.Parent.List.Remove(newElement);
            }

            int index = parent.List.IndexOf(oldElement);
            parent.List[index] = newElement;
            newElement.Parent = parent;
            oldElement.Parent = null;

            if (ReferenceEquals(this.m_currentComponent, oldElement))
            {
                this.m_currentComponent = newElement as StructureComponent ?? parent;
            }

            this.MarkChanged();

            ElementReplacedEventHandler handler = this.ElementReplaced;
            if (handler != null)
            {
                handler(this, new ElementReplacedEventArgs(oldElement, newElement));
            }

            if (doSelect)
            {
                this.SetSelectedElement(newElement);
            }
            else if (ReferenceEquals(this.m_selectedElement, oldElement))
            {
                this.m_selectedElement = newElement;
                this.OnPropertyChanged(nameof(this.SelectedElement));
            }
        }

        /// <summary>
        /// Returns the element of <see cref="CurrentComponent"/> whose text is
        /// <paramref name="text"/>, or null.
        /// </summary>
        public StructureElement CurrentComponentContains(string text)
        {
            StructureComponent component = this.m_currentComponent ?? this.m_rootComponent;
            foreach (StructureElement element in component.List)
            {
                if (string.Equals(element.Text, text, StringComparison.Ordinal))
                {
                    return element;
                }
            }

            return null;
        }

        #endregion

        #region protected and internal

        /// <summary>
        /// Raises <see cref="PropertyChanged"/>.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sets <see cref="Changed"/> after a modification of the tree.
        /// </summary>
        internal void MarkChanged()
        {
            this.Changed = true;
        }

        #endregion

        #region private

        private void SetSelectedElement(DataElement element)
        {
            if (ReferenceEquals(this.m_selectedElement, element))
            {
                return;
            }

            if (this.m_allowingSendEvents)
            {
                this.RaiseSelectedElementChanging();
            }

            this.m_selectedElement = element;

            StructureComponent component = element as StructureComponent;
            StructurePosition position = element as StructurePosition;
            if (component != null && this.IsInTree(component))
            {
                this.m_currentComponent = component;
            }
            else if (position != null && position.Parent != null && this.IsInTree(position))
            {
                this.m_currentComponent = position.Parent;
            }
            else
            {
                this.m_currentComponent = this.m_rootComponent;
            }

            this.OnPropertyChanged(nameof(this.SelectedElement));

            if (this.m_allowingSendEvents)
            {
                this.RaiseSelectedElementChanged();
            }
            else
            {
                this.m_selectionNotificationPending = true;
            }
        }

        private bool IsInTree(StructureElement element)
        {
            return element != null && element.IsSelfOrDescendantOf(this.m_rootComponent);
        }

        private StructureComponent ReadProjectFile(string fileName, out XmlDocument document, out StructureProject project)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException("The file name must not be empty.", nameof(fileName));
            }

            document = StructureXml.LoadFile(fileName);
            XmlElement documentElement = document.DocumentElement;
            if (documentElement == null || documentElement.Name != StructureXml.DocumentElementName)
            {
                throw NotAProjectFile(fileName, "unknown document element");
            }

            int formatVersion;
            string formatText = documentElement.GetAttribute(StructureXml.FormatVersionAttributeName);
            if (!int.TryParse(formatText, NumberStyles.Integer, CultureInfo.InvariantCulture, out formatVersion) || formatVersion < 1)
            {
                throw NotAProjectFile(fileName, "missing format version");
            }

            if (formatVersion > StructureXml.FormatVersion)
            {
                throw new InvalidDataException(string.Format("The project file '{0}' was written by a newer program version (format {1}).", fileName, formatVersion));
            }

            string application = documentElement.GetAttribute(StructureXml.ApplicationAttributeName);
            if (this.m_name.Length > 0 && application.Length > 0 && !string.Equals(application, this.m_name, StringComparison.OrdinalIgnoreCase))
            {
                throw NotAProjectFile(fileName, "project of the application '" + application + "'");
            }

            XmlElement rootElement = StructureXml.GetChildElement(documentElement, StructureXml.ComponentElementName);
            if (rootElement == null)
            {
                throw NotAProjectFile(fileName, "no tree");
            }

            project = new StructureProject();
            XmlElement projectElement = StructureXml.GetChildElement(documentElement, StructureXml.ProjectElementName);
            if (projectElement != null)
            {
                project.ReadXml(projectElement);
            }

            // The file's root is read into a plain component; Load moves its children into the root
            // of this document.
            StructureComponent root = new StructureComponent();
            root.ReadXml(rootElement);
            return root;
        }

        private static InvalidDataException NotAProjectFile(string fileName, string reason)
        {
            return new InvalidDataException(string.Format("The file '{0}' is not a project file ({1}).", fileName, reason));
        }

        private XmlDocument CreateDocument()
        {
            XmlDocument document = StructureXml.CreateDocument();
            XmlElement documentElement = document.CreateElement(StructureXml.DocumentElementName);
            documentElement.SetAttribute(StructureXml.FormatVersionAttributeName, StructureXml.FormatVersion.ToString(CultureInfo.InvariantCulture));
            if (this.m_name.Length > 0)
            {
                documentElement.SetAttribute(StructureXml.ApplicationAttributeName, this.m_name);
            }

            if (this.m_assembly != null)
            {
                Version version = this.m_assembly.GetName().Version;
                if (version != null)
                {
                    documentElement.SetAttribute(StructureXml.VersionAttributeName, version.ToString());
                }
            }

            document.AppendChild(documentElement);
            documentElement.AppendChild(this.m_project.WriteXml(document));
            documentElement.AppendChild(this.m_rootComponent.WriteXml(document));

            Func<string> append = this.AppendXMLString;
            if (append != null)
            {
                string appended = append();
                if (!string.IsNullOrWhiteSpace(appended))
                {
                    StructureXml.AppendFragment(documentElement, appended);
                }
            }

            return document;
        }

        private static StructurePosition FindFirstPosition(StructureComponent component)
        {
            foreach (StructureElement element in component.List)
            {
                StructurePosition position = element as StructurePosition;
                if (position != null)
                {
                    return position;
                }

                StructureComponent child = element as StructureComponent;
                if (child != null)
                {
                    position = FindFirstPosition(child);
                    if (position != null)
                    {
                        return position;
                    }
                }
            }

            return null;
        }

        private void RaiseSelectedElementChanging()
        {
            EventHandler handler = this.SelectedElementChanging;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RaiseSelectedElementChanged()
        {
            EventHandler handler = this.SelectedElementChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RaiseUpdating()
        {
            UpdatingEventHandler handler = this.Updating;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RaisePositionHandlingChanged()
        {
            PositionHandlingChangedEventHandler handler = this.PositionHandlingChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
