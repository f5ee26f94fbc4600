using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using SellaVia.Data;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    /// <summary>
    /// Node of the explorer tree and of the import wizard's tree: a header node (Project,
    /// Positions) or the node of one data element, with check, selection, expansion, rename and
    /// drag-and-drop state.
    /// </summary>
    /// <remarks>
    /// Serializable, because the explorer clones its checked nodes with a BinaryFormatter
    /// (ProjectExplorerViewModel.CloneCheckedItemsList). The state manager, the parent and the
    /// event subscribers are left out, so a clone holds the node, its elements and its subtree.
    /// </remarks>
    [Serializable]
    internal class TreeViewItemViewModel : INotifyPropertyChanged
    {
        [NonSerialized]
        private readonly ImportWizard.IItemStateManager m_itemStateManager;

        [NonSerialized]
        private TreeViewItemViewModel m_parent;

        private readonly ObservableCollection<TreeViewItemViewModel> m_items = new ObservableCollection<TreeViewItemViewModel>();
        private readonly string m_text;
        private DataElement m_element;
        private bool? m_isChecked;
        private bool m_isSelected;
        private bool m_isExpanded;
        private bool m_isInEditMode;
        private EDragDropInsertType m_dragDropInsertType = EDragDropInsertType.None;

        /// <param name="itemStateManager">Told after the check state changed, to update the related nodes.</param>
        /// <param name="parent">Parent node; null for a top node.</param>
        /// <param name="element">The data element of the node; null for a header node.</param>
        /// <param name="text">Caption of the node (see <see cref="Text"/>).</param>
        /// <param name="imageIndex">Index into the tree images (ImageSourceProvider.TreeViewImageSources).</param>
        /// <param name="selectedImageIndex">Index of the image while the node is selected.</param>
        /// <param name="isChecked">Initial check state; the manager is not told.</param>
        public TreeViewItemViewModel(ImportWizard.IItemStateManager itemStateManager, TreeViewItemViewModel parent, DataElement element, string text, int imageIndex, int selectedImageIndex, bool isChecked = false)
        {
            this.m_itemStateManager = itemStateManager;
            this.m_parent = parent;
            this.m_element = element;
            this.FollowText(null, element);
            this.m_text = text ?? string.Empty;
            this.ImageIndex = imageIndex;
            this.SelectedImageIndex = selectedImageIndex;
            this.m_isChecked = isChecked;
            this.IsCheckable = true;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The data element of the node; null for a header node.
        /// </summary>
        public DataElement Element
        {
            get
            {
                return this.m_element;
            }

            set
            {
                if (!ReferenceEquals(this.m_element, value))
                {
                    this.FollowText(this.m_element, value);
                    this.m_element = value;
                    this.OnPropertyChanged(nameof(this.Element));
                    this.OnPropertyChanged(nameof(this.Text));
                }
            }
        }

        /// <summary>
        /// Parent node; null for a top node.
        /// </summary>
        public TreeViewItemViewModel Parent
        {
            get { return this.m_parent; }
            set { this.m_parent = value; }
        }

        /// <summary>
        /// The child nodes in display order.
        /// </summary>
        public ObservableCollection<TreeViewItemViewModel> Items
        {
            get { return this.m_items; }
        }

        /// <summary>
        /// The current text of a component's or position's element (raised as changed on the
        /// element's TextChanged); the caption given at creation for the other nodes (Positions,
        /// and Project, whose element is the project header).
        /// </summary>
        public string Text
        {
            get { return this.m_element is StructureElement ? this.m_element.Text : this.m_text; }
        }

        public int ImageIndex { get; private set; }

        public int SelectedImageIndex { get; private set; }

        /// <summary>
        /// Checked, unchecked or null (some children checked). A change is passed to the state
        /// manager, which updates parents, children and its list of checked nodes. A node that is
        /// not checkable keeps its state.
        /// </summary>
        public bool? IsChecked
        {
            get
            {
                return this.m_isChecked;
            }

            set
            {
                if (this.m_isChecked != value && this.IsCheckable)
                {
                    this.m_isChecked = value;
                    this.OnPropertyChanged(nameof(this.IsChecked));
                    if (this.m_itemStateManager != null)
                    {
                        this.m_itemStateManager.RefreshItemStates(this);
                    }
                }
            }
        }

        public bool IsCheckable { get; set; }

        public bool IsSelected
        {
            get
            {
                return this.m_isSelected;
            }

            set
            {
                if (this.m_isSelected != value)
                {
                    this.m_isSelected = value;
                    this.OnPropertyChanged(nameof(this.IsSelected));
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this.m_isExpanded;
            }

            set
            {
                if (this.m_isExpanded != value)
                {
                    this.m_isExpanded = value;
                    this.OnPropertyChanged(nameof(this.IsExpanded));
                }
            }
        }

        /// <summary>
        /// Whether the node may be renamed.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// True while the node's text is being edited.
        /// </summary>
        public bool IsInEditMode
        {
            get
            {
                return this.m_isInEditMode;
            }

            set
            {
                if (this.m_isInEditMode != value)
                {
                    this.m_isInEditMode = value;
                    this.OnPropertyChanged(nameof(this.IsInEditMode));
                }
            }
        }

        /// <summary>
        /// Where a dragged node would land relative to this one; None while no drag hovers over it.
        /// </summary>
        public EDragDropInsertType DragDropInsertType
        {
            get
            {
                return this.m_dragDropInsertType;
            }

            set
            {
                if (this.m_dragDropInsertType != value)
                {
                    this.m_dragDropInsertType = value;
                    this.OnPropertyChanged(nameof(this.DragDropInsertType));
                }
            }
        }

        /// <summary>
        /// The text, which the tree shows.
        /// </summary>
        public override string ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// Moves the TextChanged subscription from the old element to the new one.
        /// </summary>
        private void FollowText(DataElement oldElement, DataElement newElement)
        {
            if (oldElement is StructureElement oldStructureElement)
            {
                oldStructureElement.TextEvent.TextChanged -= this.Element_TextChanged;
            }

            if (newElement is StructureElement newStructureElement)
            {
                newStructureElement.TextEvent.TextChanged += this.Element_TextChanged;
            }
        }

        private void Element_TextChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged(nameof(this.Text));
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
