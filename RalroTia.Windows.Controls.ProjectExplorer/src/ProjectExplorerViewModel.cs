/*
 * Builds and maintains a tree of TreeViewItemViewModel nodes that mirrors the component and
 * position hierarchy of a StructureData instance. The tree has an optional project node and a
 * positions node under which every component and position node hangs. StructureData events keep
 * the tree in step: a full rebuild on Updating, and single-node adds and replacements otherwise.
 * Commands and public methods create, remove, copy, cut, paste and search nodes, and the
 * IItemStateManager part propagates check-box states through the tree. posNode, CheckedItems,
 * CloneCheckedItems and isCopyFromClipBoard are shared by these paths. Copy or Cut must run before
 * Insert, and find before NextFindItem or PreviousFindItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;

using SellaVia.Data;
using SellaVia.WPF.Controlls;
using Microsoft.Win32;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    internal class ProjectExplorerViewModel : INotifyPropertyChanged, IItemStateManager
    {
        #region Member Variables

        /// <summary>
        /// Root collection bound by the view. CreateNewCollection empties and refills this same
        /// instance instead of assigning a new one.
        /// </summary>
        private ObservableCollection<TreeViewItemViewModel> items = new ObservableCollection<TreeViewItemViewModel>();

        private StructureData data;
        private bool showStatusInIcon;
        /// <summary>
        /// Matches of the last search, in depth-first tree order. findIndex points into this list,
        /// and -1 means no match has been stepped to yet.
        /// </summary>
        private IList<TreeViewItemViewModel> findCollection = new List<TreeViewItemViewModel>();
        private int findIndex = -1;
        private bool projectNodeVisibility = true;

        /// <summary>
        /// Positions root node, whose Element is null. A new one is created on every rebuild, so
        /// any reference to the old one goes stale.
        /// </summary>
        private TreeViewItemViewModel posNode;
        private TreeViewItemViewModel proNode;

        /// <summary>
        /// Set while paste code adds elements, so data_AddNewElement does not select the nodes it
        /// creates.
        /// </summary>
        private bool isCopyFromClipBoard = false;
        private int matches;
        /// <summary>
        /// Re-entrancy guard for the propagation step in RefreshItemStates.
        /// </summary>
        private bool isUnLock = true;
        private bool isImportAllowed;
        private bool m_isAutoSelectAndRenameComponentsOnCreation = true;

        #endregion Member Variables

        #region Member Variables - Public

        /// <summary>
        /// Gets a value indicating whether [show checkboxes in treeview].
        /// </summary>
        public static bool CheckboxesAreAllowedForTheItems = true;

        /// <summary>
        /// Gets a value indicating whether [show status images].
        /// </summary>
        public static bool StatusImageAreAllowedForTheItems = true;

        /// <summary>
        /// Gets the checked items list.
        /// </summary>
        public IList<TreeViewItemViewModel> CheckedItems { get; private set; } = new List<TreeViewItemViewModel>();

        /// <summary>
        /// Gets the clone checked items.
        /// </summary>
        public IList<TreeViewItemViewModel> CloneCheckedItems { get; private set; } = new List<TreeViewItemViewModel>();

        /// <summary>
        /// Gets or sets dialog filter for OpenFileDialog
        /// </summary>
        public string FilterForFileDialog { get; set; } = string.Empty;

        #endregion Member Variables - Public

        #region Constructor

        public ProjectExplorerViewModel(StructureData data)
        {
            this.data = data;

            // Handlers are wired before the first build, so changes made directly on data are
            // reflected in the tree from the start.
            data.Updating += new StructureData.UpdatingEventHandler(data_Updating);
            data.PositionHandlingChanged += new StructureData.PositionHandlingChangedEventHandler(data_PositionHandlingChanged);
            data.AddNewElement += new StructureData.AddNewElementEventHandler(data_AddNewElement);
            data.ElementReplaced += new StructureData.ElementReplacedEventHandler(data_ElementReplaced);

            NewPositionCommand = new DelegateCommand(
                o => ToolBarCommands.NewPosition.Execute(o),
                o => ToolBarCommands.NewPosition.CanExecute(o));

            // Import is enabled under the same condition as creating a new position.
            ImportPositionsCommand = new DelegateCommand(
                    p =>
                    {
                        OpenFileDialog dialog = new OpenFileDialog();
                        if (!string.IsNullOrEmpty(FilterForFileDialog))
                        {
                            dialog.Filter = FilterForFileDialog;
                        }

                        // The chosen file is passed to data.Import and the result is shown in the
                        // wizard. The tree is rebuilt only when the wizard closes with a true
                        // result.
                        if (dialog.ShowDialog().Value)
                        {
                            // Sehr unschön, schlimm!!!
                            var window = new ImportWizard.ImportWizardWindow(data.Import(dialog.FileName), data);
                            // The icon of the entry assembly's module file is saved to a memory
                            // stream and decoded into a WPF BitmapFrame, so the wizard window
                            // shows the application icon.
                            var wIcon = System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetEntryAssembly().ManifestModule.FullyQualifiedName);
                            using (MemoryStream iconStream = new MemoryStream())
                            {
                                wIcon.Save(iconStream);
                                // Save leaves the stream position at the end. Decoding reads from
                                // the current position, so the stream is rewound first.
                                iconStream.Seek(0, SeekOrigin.Begin);
                                window.Icon = BitmapFrame.Create(iconStream);
                            }

                            window.ShowDialog();

                            if (window.DialogResult.HasValue)
                            {
                                if (window.DialogResult.Value)
                                {
                                    Update();
                                }
                            }
                        }
                    },
                p => ToolBarCommands.NewPosition.CanExecute(p));

            CreateNewCollection();
        }

        #endregion Constructor

        #region Events and Implementations of INotifyPropertyChanged, IItemStateManager

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events and Implementations of INotifyPropertyChanged, IItemStateManager

        #region Event Handler

        private void data_PositionHandlingChanged(object sender, EventArgs e)
        {
        }

        private void data_ElementReplaced(object sender, ElementReplacedEventArgs e)
        {
            // Only nodes under the positions node are searched. A found node keeps its place,
            // expansion and check state, and only its Element is swapped.
            var itemToModify = GetDataTreeNode(posNode, e.OldElement);
            if (itemToModify != null)
            {
                itemToModify.Element = e.NewElement;
            }
        }

        private void data_AddNewElement(object sender, AddNewStructureElementEventArgs e)
        {
            TreeViewItemViewModel newNode;
            // Elements whose parent is the root component go directly under the positions node.
            // Any other element needs its parent's node, and nothing is added when that node is
            // not in the tree.
            if (e.Element.Parent == data.RootComponent)
            {
                newNode = AddDataTreeNode(posNode, e.Element);
            }
            else
            {
                var parentNode = GetDataTreeNode(posNode, e.Element.Parent);
                if (parentNode != null)
                {
                    newNode = AddDataTreeNode(parentNode, e.Element);
                }
                else
                {
                    newNode = null;
                }
            }

            // No selection happens during pastes. AllowingSendEvents is off while IsSelected is
            // set and is turned back on by a BeginInvoke callback, so it stays off until the
            // current dispatcher operation has finished.
            if (newNode != null & !isCopyFromClipBoard)
            {
                data.AllowingSendEvents = false;
                newNode.IsSelected = e.DoSelect;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.data.AllowingSendEvents = true;
                }));
            }
        }

        #endregion Event Handler

        #region Event Handler Data

        private void data_Updating(object sender, EventArgs e)
        {
            // Any Updating notification rebuilds the whole tree, which also clears CheckedItems.
            CreateNewCollection();
        }

        #endregion Event Handler Data

        #region Properties

        public DelegateCommand NewPositionCommand { get; private set; }

        public DelegateCommand ImportPositionsCommand { get; private set; }

        public ObservableCollection<TreeViewItemViewModel> Items
        {
            get { return items; }
        }

        public string[] FindToolTipText
        {
            get
            {
                // Order matters to consumers: search hint first, then previous, then next.
                return new string[] 
                    { 
                        RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.InputSearchTextAndPressEnterToStartTheSearch,
                        RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.Previous, 
                        RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.Next
                    };
            }
        }

        public string Find_Description
        {
            get { return string.Format("{0}:", RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.Find); }
        }

        public int FindIndex
        {
            get { return findIndex; }
            private set
            {
                if (findIndex.Equals(value) == false)
                {
                    findIndex = value;
                    firePropertyChangedEvent("FindIndex");
                }
            }
        }

        public string Matches
        {
            get { return string.Format(RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.Matches, matches); }
        }

        public int CountMatches
        {
            get { return matches; }
            // Raises the change for Matches, because the formatted text derived from this count is
            // what the view shows.
            private set
            {
                if (matches.Equals(value) == false)
                {
                    matches = value;
                    firePropertyChangedEvent("Matches");
                }
            }
        }

        public bool ShowStatusInIcon
        {
            // Read only when nodes are built, so a change affects nodes created afterwards, for
            // example after Update.
            get { return showStatusInIcon; }
            set { showStatusInIcon = value; }
        }

        public IList<string> ImageSources
        {
            get { return ImageSourceProvider.GetInstance().ToolBarImageSources; }
        }

        public bool ProjectNodeVisibility
        {
            get { return projectNodeVisibility; }
            // Each assignment rebuilds the tree so the project node is added or dropped.
            set { projectNodeVisibility = value; Update(); }
        }

        public bool IsImportAllowed
        {
            get => isImportAllowed;
            set
            {
                if (isImportAllowed != value)
                {
                    isImportAllowed = value;
                    firePropertyChangedEvent("IsImportAllowed");
                }
            }
        }

        public TreeViewItemViewModel PositionsNode
        {
            // Replaced on every rebuild of the tree.
            get { return posNode; }
        }

        public TreeViewItemViewModel ProjectNode
        {
            get { return proNode; }
        }

        public bool IsAutoSelectAndRenameComponentsOnCreation
        {
            get { return m_isAutoSelectAndRenameComponentsOnCreation; }
            set
            {
                if (Equals(m_isAutoSelectAndRenameComponentsOnCreation, value) == false)
                {
                    m_isAutoSelectAndRenameComponentsOnCreation = value;
                    firePropertyChangedEvent("IsAutoSelectAndRenameComponentsOnCreation");
                }
            }
        }

        #endregion Properties

        #region Methods

        #region Outer Methods

        /// <summary>
        /// Adds a component to data's current component and adds its node under the node chosen by
        /// GetParentNode. When enabled, the node is then selected and put into edit mode so it can
        /// be renamed at once.
        /// </summary>
        public void NewComponent(TreeViewItemViewModel selectedItem)
        {
            var parentNode = GetParentNode(selectedItem);
            var component = data.CurrentComponent.AddComponent();
            var component2 = AddDataTreeNode(parentNode, component);
            if (IsAutoSelectAndRenameComponentsOnCreation)
            {
                component2.IsSelected = true;
                component2.IsInEditMode = true;
            }
        }

        public void NewPosition(TreeViewItemViewModel selectedItem)
        {
            // The flag must be true while AddDataTreeNode runs, because it makes that method
            // number and select the new node. It is reset afterwards so later nodes are not
            // numbered.
            data.IsCreatingNewPosition = true;
            var parentNode = GetParentNode(selectedItem);
            var newPosition = data.CurrentComponent.AddPosition();
            AddDataTreeNode(parentNode, newPosition);
            data.IsCreatingNewPosition = false;
        }

        public void Remove(TreeViewItemViewModel item)
        {
            Remove(item, true);
        }

        private void Remove(TreeViewItemViewModel item, bool doFillCheckedItemsList)
        {
            if (doFillCheckedItemsList)
            {
                FillCheckedItemsList();
            }

            // With nothing checked, only data's current element is deleted, so item must be that
            // element's node. Data is changed before the tree.
            if (CheckedItems.Count == 0)
            {
                TreeViewItemViewModel parent = item.Parent;
                //// Erst die Daten, dann die Tree-Items 
                data.DeleteCurrentElement();
                parent.Items.Remove(item);
            }
            else
            {
                // Each checked node's element is deleted and its node removed, then the whole tree
                // is rebuilt from data.
                foreach (TreeViewItemViewModel checkedItem in CheckedItems)
                {
                    var parent = checkedItem.Parent;
                    //// Erst die Daten, dann die Tree-Items 
                    data.DeleteElement(checkedItem.Element as StructureElement);
                    parent.Items.Remove(checkedItem);
                }
                CreateNewCollection();
            }
        }

        /// <summary>
        /// Rebuilds CheckedItems from scratch from the check states under the positions node.
        /// </summary>
        private void FillCheckedItemsList()
        {
            CheckedItems.Clear();

            foreach (TreeViewItemViewModel model in posNode.Items)
            {
                FindCheckedItems(model);
            }
        }

        /// <summary>
        /// A checked node with children is added and its subtree is skipped, because the whole
        /// component is handled as one item. Unchecked or undefined (null) nodes are descended
        /// into. Example: checked component C with checked children P1 and P2 yields only C.
        /// </summary>
        private void FindCheckedItems(TreeViewItemViewModel item)
        {
            if (item.IsChecked.HasValue)
            {
                if (item.IsChecked.Value)
                {
                    CheckedItems.Add(item);
                    if (item.Items.Count > 0)
                    {
                        return;
                    }
                }
            }

            foreach (TreeViewItemViewModel subItem in item.Items)
            {
                FindCheckedItems(subItem);
            }
        }

        /// <summary>
        /// Deep-copies CheckedItems with a BinaryFormatter round trip, so the paste source is
        /// independent of later edits, such as Cut removing the originals. Every object reachable
        /// from the list must be serializable, or Serialize throws. If the result is not an IList
        /// of nodes, CloneCheckedItems stays null and Insert takes the classic path.
        /// </summary>
        private void CloneCheckedItemsList()
        {
            CloneCheckedItems?.Clear();
            CloneCheckedItems = null;
            
            using (var serializationStream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(serializationStream, CheckedItems);
                serializationStream.Seek(0, SeekOrigin.Begin);
                CloneCheckedItems = formatter.Deserialize(serializationStream) as IList<TreeViewItemViewModel>;
            }
        }

        public void Copy()
        {
            FillCheckedItemsList();

            // With nothing checked, data makes its own copy for the classic paste path.
            // CloneCheckedItems is emptied, so Insert takes the classic path.
            if (CheckedItems.Count == 0)
            {
                CloneCheckedItems?.Clear();
                data.Refresh();
                data.CreateClone();
            }
            else
            {
                CloneCheckedItemsList();
            }
        }

        public void Cut(TreeViewItemViewModel item)
        {
            // Copy fills CheckedItems. Passing false stops Remove from refilling it, so exactly
            // the copied items are deleted.
            Copy();
            Remove(item, false);
        }

        public void Insert(TreeViewItemViewModel selectedItem)
        {
            // Clones of checked items take precedence; otherwise data's own copy element is
            // pasted.
            if (CloneCheckedItems?.Count > 0)
            {
                InsertCheckItems(selectedItem);
            }
            else
            {
                InsertClassic(selectedItem);
            }
        }

        /// <summary>
        /// With a selected node and a selected data element, the copy goes into the selected
        /// component or at the selected position. Otherwise it is cloned and appended to the root
        /// component under the positions node. Afterwards the copy is renamed with the InsertCopy
        /// format.
        /// </summary>
        private void InsertClassic(TreeViewItemViewModel selectedItem)
        {
            StructureElement insertObject;
            StructureComponent parentComponent = null;
            if (selectedItem != null & data.CopyElement != null & data.SelectedElement is StructureElement) // im Baum wurde ein Element ausgewählt
            {
                isCopyFromClipBoard = true;
                if (selectedItem.Element is StructureComponent)
                {
                    insertObject = data.AddCopyAtCurrentComponent();
                    parentComponent = selectedItem.Element as StructureComponent;
                }
                else
                {
                    insertObject = data.InsertCopyAtCurrentElement();
                    InsertDataTreeNode(selectedItem, insertObject);
                    parentComponent = insertObject.Parent;
                }

                isCopyFromClipBoard = false;
            }
            else
            {
                isCopyFromClipBoard = true;
                var strcNode = posNode;
                // Pasting at root: data's current component is reset to the root, so AddComponent
                // or AddPosition appends there.
                data.SetCurrentComponentToRoot();
                insertObject = data.CopyElement.Clone();
                if (data.CopyElement is StructureComponent)
                {
                    insertObject = data.CurrentComponent.AddComponent((StructureComponent)insertObject, true);
                    AddDataTreeNode(strcNode, insertObject);
                }
                else if (data.CopyElement is StructurePosition)
                {
                    insertObject = data.CurrentComponent.AddPosition((StructurePosition)insertObject, true);
                    AddDataTreeNode(strcNode, insertObject);
                }

                parentComponent = insertObject.Parent;
                isCopyFromClipBoard = false;
            }

            if (insertObject != null)
            {
                // Starts at -1 because the inserted copy is already in parentComponent.List and
                // matches its own text.
                int countOfMatches = -1;
                int foundEmptyPosition = 2;
                var tmpCountValueList = new List<int>();
                var capture = RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.InsertCopy;
                // captureTrim is the first part of the format string made of optional spaces, a
                // hyphen and the words after it. The pattern matches names ending in that part
                // plus an optional parenthesised number, captured as Count.
                var captureTrim = Regex.Match(capture, @"\ *-\ *\w*(\ *\w*)*");
                var pattern = string.Format(@"{0}( *\((?<Count>\d*)\))?$", captureTrim);

                for (int i = 0; i < parentComponent.List.Count; ++i)
                {
                    // Only names containing the copy's text are considered. Exact equals count
                    // directly; other names must match the pattern, and their numbers are
                    // collected.
                    if (parentComponent.List[i].Text.Contains(insertObject.Text))
                    {
                        // Wenn 100%-ig übereinstimmend vorhanden, dann zähler erhöhen
                        if (parentComponent.List[i].Text == insertObject.Text)
                        {
                            ++countOfMatches;
                        }
                        else
                        {
                            var potentialMatch = parentComponent.List[i].Text;
                            var regex = new Regex(pattern);
                            var match = regex.Match(potentialMatch);
                            if (match.Success)
                            {
                                ++countOfMatches;
                                if (match.Groups["Count"].Length > 0)
                                {
                                    int countValue = Convert.ToInt16(match.Groups["Count"].Value);
                                    tmpCountValueList.Add(countValue);
                                }
                            }
                        }
                    }
                }

                // The sorted numbers are scanned for the first gap, and the match count is used
                // when there is none. Example: the list holds the new copy, the original, and
                // copies numbered 1 and 3. countOfMatches is 3 and the list is [1,3]; at i=1, 3 >
                // 2, which gives 2.
                tmpCountValueList.Sort();

                foundEmptyPosition = countOfMatches;
                for (int i = 0; i < tmpCountValueList.Count; ++i)
                {
                    if (tmpCountValueList[i] > (i + 1))
                    {
                        foundEmptyPosition = i + 1;
                        break;
                    }
                }

                string addCountValue = string.Empty;
                // When only the copy itself matched (count 0), no number is added.
                if (countOfMatches > 0)
                {
                    addCountValue = string.Format(" ({0})", foundEmptyPosition);
                }

                // capture is a format string: {0} receives the original text and {1} the optional
                // " (n)" suffix.
                insertObject.Text = string.Format(capture, insertObject.Text, addCountValue);
            }
        }

        /// <summary>
        /// Pastes a fresh clone of each cloned checked element, so repeated pastes from one copy
        /// give new objects. A selected component receives appended items, a selected position gets
        /// them inserted before it in its parent, and without a selection they go to the root. Both
        /// data and tree node are added here directly.
        /// </summary>
        private void InsertCheckItems(TreeViewItemViewModel selectedItem)
        {
            isCopyFromClipBoard = true;
            StructureComponent parentComponent = null;
            var capture = RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.InsertCopy;
            var captureTrim = Regex.Match(capture, @"\ *-\ *\w*(\ *\w*)*");
            // Unlike InsertClassic, this pattern is later prefixed with each item's escaped text.
            // It matches names made of that text, the trimmed copy suffix and an optional number.
            string ComparePattern = string.Format(@"{0} *( *\((?<Count>\d*)\))?$", captureTrim);
            Match match = null;

            Func<TreeViewItemViewModel, string> compareConverter = itemModel =>
            {
                // Where assigns match for each element, and Select reads it straight after. LINQ's
                // deferred, element-by-element evaluation makes Select see the match of the same
                // element. A missing number counts as 0.
                List<int> countValueList = parentComponent.List.OfType<StructureElement>().Where(n =>
                {
                    match = Regex.Match(n.Text, Regex.Escape(itemModel.Element.Text) + ComparePattern);
                    return match.Success;
                }).Select(m => match.Groups["Count"].Length == 0 ? 0 : Convert.ToInt32(match.Groups["Count"].Value)).OrderBy(k => k).ToList();

                if (countValueList.Count > 0)
                {
                    // Defaults to one past the count, and the scan stops before the last entry.
                    // Example: numbers [0,1] give 3; [0,3,4] give 2 at i=1, since 3 > 2.
                    int foundEmptyValue = countValueList.Count + 1;
                    for (int i = 0; i < countValueList.Count - 1; ++i)
                    {
                        if (countValueList[i] > (i + 1))
                        {
                            foundEmptyValue = i + 1;
                            break;
                        }
                    }

                    string newElementName = string.Format(capture, itemModel.Element.Text, string.Format(" ({0})", foundEmptyValue));
                    return newElementName;
                }
                else if (countValueList.Count() == 0 && parentComponent.List.OfType<StructureElement>().Where(n => n.Text.Equals(itemModel.Element.Text)).Any())
                {
                    string newElementName = string.Format(capture, itemModel.Element.Text, string.Format(" ({0})", 1));
                    return newElementName;
                }
                
                // No clash, so the name is kept unchanged.
                return itemModel.Element.Text;
            };

            if (selectedItem != null && data.SelectedElement is StructureElement)
            {
                if (selectedItem.Element is StructureComponent) 
                {
                    parentComponent = selectedItem.Element as StructureComponent;

                    foreach (TreeViewItemViewModel itemModel in CloneCheckedItems)
                    {
                        var newItem = (itemModel.Element as StructureElement).Clone();
                        newItem.Text = compareConverter(itemModel);

                        parentComponent.Add(newItem);
                        AddDataTreeNode(selectedItem, newItem);
                    }
                }
                else
                {
                    parentComponent = (selectedItem.Element as StructureElement).Parent;

                    foreach (TreeViewItemViewModel itemModel in CloneCheckedItems)
                    {
                        var newItem = (itemModel.Element as StructureElement).Clone();
                        newItem.Text = compareConverter(itemModel);

                        // The index is looked up again for each item. Each new element goes
                        // directly before the selected one, which keeps the copied items in their
                        // original order; the tree node is placed the same way.
                        parentComponent.Insert(parentComponent.List.IndexOf((StructureElement)selectedItem.Element), newItem);
                        InsertDataTreeNode(selectedItem, newItem);
                    }
                }
                
            }
            else
            {
                // Without a selection, items go into the root component and under the positions
                // node.
                parentComponent = data.RootComponent;
                foreach (TreeViewItemViewModel itemModel in CloneCheckedItems)
                {
                    var newItem = (itemModel.Element as StructureElement).Clone();
                    newItem.Text = compareConverter(itemModel);

                    parentComponent.Add(newItem);
                    AddDataTreeNode(posNode, newItem);
                }
            }

            isCopyFromClipBoard = false;
        }

        public void find(string text)
        {
            // The text is used as a case-insensitive regular expression, so characters such as '('
            // or '.' keep their regex meaning, and an invalid pattern throws ArgumentException.
            // Only descendants of the positions node are tested. An empty text leaves zero
            // matches.
            ClearFind();
            if (text.Length > 0)
            {
                for (int i = 0; i < posNode.Items.Count; ++i)
                {
                    FindItems(posNode.Items[i], text);
                }
            }

            CountMatches = findCollection.Count;
        }

        public void ClearFind()
        {
            // Does nothing when the count is already zero, so FindIndex is reset only when there
            // were matches.
            if (CountMatches != 0)
            {
                findCollection.Clear();
                CountMatches = 0;
                FindIndex = -1;
            }
        }

        public void Update()
        {
            CreateNewCollection();
        }

        #endregion Outer Methods

        #region Private Methodes

        /// <summary>
        /// Picks the node that receives new items: a component node itself, a position's parent
        /// node, or the positions node as fallback. Only the fallback resets data's current
        /// component to root; otherwise callers add to whatever component data already has as
        /// current.
        /// </summary>
        private TreeViewItemViewModel GetParentNode(TreeViewItemViewModel item)
        {
            TreeViewItemViewModel parentNode = null;
            if (item != null)
            {
                if (item.Element is StructureComponent)
                {
                    parentNode = item;
                }
                else if (item.Element is StructurePosition)
                {
                    parentNode = item.Parent;
                }
            }
            if (parentNode == null)
            {
                parentNode = posNode;
                data.SetCurrentComponentToRoot();
            }
            else if (!(parentNode.Element is StructureComponent) && !(parentNode.Element is StructurePosition))
            {
                // A position directly under the positions node has a parent whose Element is null,
                // so it ends up here and resolves to the root.
                parentNode = posNode;
                data.SetCurrentComponentToRoot();
            }

            return parentNode;
        }

        private void CreateNewCollection()
        {
            // items is null while the tree is built, so Items returns null during a rebuild. The
            // old nodes, posNode, proNode and the CheckedItems entries are all discarded.
            var tmpItems = this.items;
            items = null;
            tmpItems.Clear();
            CheckedItems.Clear();

            if (data != null)
            {
                if (projectNodeVisibility)
                {
                    proNode = new TreeViewItemViewModel(this, null, data.Project, RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.Project, 1, 1);
                    proNode.IsCheckable = false;
                    proNode.IsEditable = false;
                    tmpItems.Add(proNode);
                }
                posNode = new TreeViewItemViewModel(this, null, null, RalroTia.Windows.Controls.ProjectExplorer.Properties.Resources.Positions, 2, 2);
                posNode.IsEditable = false;
                tmpItems.Add(posNode);

                // Each root-level element is added together with its full subtree through
                // AddDataTreeNode's recursion.
                foreach (StructureElement item in data.RootComponent.List)
                {
                    AddDataTreeNode(posNode, item);
                }
            }

            items = tmpItems;
        }

        /// <summary>
        /// Erzeugt für das neue StrcutureElement einen neuen TreeViewItemModel-Knoten und fügt ihn dem übergebenen parentNode hinzu.
        /// </summary>
        /// <param name="parentNode">Der parentNode an den der erzeugte TreeViewItemModel-Knoten gehängt werden soll</param>
        /// <param name="newElement">Das StructureElement, für das der Knoten erzeugt werden soll</param>
        /// <returns>gibt neu erzeugten TreeViewItemModel-Knoten zurück</returns>
        private TreeViewItemViewModel AddDataTreeNode(TreeViewItemViewModel parentNode, StructureElement newElement)
        {
            // Component nodes are added first, then their children recursively, and are selected
            // when they hold data's selected element. Elements that are neither components nor
            // positions get no node, and null is returned.
            TreeViewItemViewModel newNode = null;
            if (newElement is StructureComponent)
            {
                newNode = new TreeViewItemViewModel(this, parentNode, newElement, newElement.Text, 3, 4);
                newNode.IsEditable = true;
                parentNode.Items.Add(newNode);

                newNode.IsSelected = data.SelectedElement != null && newElement == data.SelectedElement;

                foreach (StructureElement subEle in ((StructureComponent)newElement).List)
                {
                    AddDataTreeNode(newNode, subEle);
                }
            }
            else if (newElement is StructurePosition)
            {
                int imageStatusIndex = 5;
                int imageStatusIndexOpened = 6;
                if (this.showStatusInIcon)
                {
                    // With status icons on, the base 5 becomes 5 + (Status + 1) * 2, and the
                    // opened index follows it. Example: Status value 0 gives 7 and 8, and value 1
                    // gives 9 and 10.
                    imageStatusIndex = imageStatusIndex + (((int)((StructurePosition)newElement).Status + 1) * 2);
                    imageStatusIndexOpened = imageStatusIndex + 1;
                }

                // While a new position is being created, its text gets " (n)" when the running
                // number is above zero, and the number is then incremented. Example: number 2
                // turns "P" into "P (2)" and leaves 3. The new node is also selected.
                if (data.IsCreatingNewPosition)
                {
                    if (data.NewPositionNumber > 0)
                    {
                        newElement.Text += string.Format(" ({0})", data.NewPositionNumber);
                    }
                    ++data.NewPositionNumber;
                }
                newNode = new TreeViewItemViewModel(this, parentNode, newElement, newElement.Text, imageStatusIndex, imageStatusIndexOpened);
                newNode.IsEditable = true;
                parentNode.Items.Add(newNode);
                newNode.IsSelected = data.IsCreatingNewPosition || (data.SelectedElement != null && newElement == data.SelectedElement);
            }

            return newNode;
        }

        private TreeViewItemViewModel InsertDataTreeNode(TreeViewItemViewModel atNode, StructureElement newElement)
        {
            // A null node or element returns null without changes. atNode must have a parent,
            // because the new node is inserted at atNode's index there and so lands just before
            // it.
            if (atNode == null | newElement == null)
            {
                return null;
            }

            TreeViewItemViewModel newNode = null;
            var parentNode = atNode.Parent;
            var insertPosition = parentNode.Items.IndexOf(atNode);

            if (newElement is StructureComponent)
            {
                newNode = new TreeViewItemViewModel(this, parentNode, newElement, newElement.Text, 3, 4);
                newNode.IsEditable = false;
                parentNode.Items.Insert(insertPosition, newNode);

                foreach (StructureElement subEle in ((StructureComponent)newElement).List)
                {
                    AddDataTreeNode(newNode, subEle);
                }
            }
            else if (newElement is StructurePosition)
            {
                int imageStatusIndex = 5;
                int imageStatusIndexOpened = 6;

                if (this.showStatusInIcon)
                {
                    imageStatusIndex = imageStatusIndex + (((int)((StructurePosition)newElement).Status + 1) * 2);
                    imageStatusIndexOpened = imageStatusIndex + 1;
                }

                newNode = new TreeViewItemViewModel(this, parentNode, newElement, newElement.Text, imageStatusIndex, imageStatusIndexOpened);
                newNode.IsEditable = true;
                parentNode.Items.Insert(insertPosition, newNode);
            }

            return newNode;
        }

        /// <summary>
        /// Sucht in der TreeView Repräsentanten für das übergebene DataElement und gibt diese zurück
        /// </summary>
        /// <param name="node">Knoten der TreeView</param>
        /// <param name="element">Die zu suchende DataElement-Instanz</param>
        /// <returns>Gibt null zurück, wenn der TreeViewItemModel-Knoten nicht gefunden wurde.</returns>
        private TreeViewItemViewModel GetDataTreeNode(TreeViewItemViewModel node, StructureElement element)
        {
            // Depth-first search that returns the first node whose Element is the same reference,
            // or null when there is none.
            foreach (TreeViewItemViewModel itemViewModel in node.Items)
            {
                if (itemViewModel.Element == element)
                {
                    return itemViewModel;
                }

                TreeViewItemViewModel getNode = GetDataTreeNode(itemViewModel, element);
                if (getNode != null)
                {
                    return getNode;
                }
            }

            return null;
        }

        private void FindItems(TreeViewItemViewModel item, string pattern)
        {
            if (Regex.Match(item.Text, pattern, RegexOptions.IgnoreCase).Success)
            {
                findCollection.Add(item);
            }

            foreach (TreeViewItemViewModel subItem in item.Items)
            {
                FindItems(subItem, pattern);
            }
        }

        public TreeViewItemViewModel NextFindItem()
        {
            // Steps forward and stays on the last match instead of wrapping. With no matches, Min
            // gives -1 and null is returned. Ancestors are expanded so the returned node is
            // visible.
            int newFindIndex = Math.Min(findIndex + 1, findCollection.Count - 1);
            if (newFindIndex > -1)
            {
                FindIndex = newFindIndex;
                SetParentExpanded(findCollection[newFindIndex]);
                return findCollection[newFindIndex];
            }

            return null;
        }

        public TreeViewItemViewModel PreviousFindItem()
        {
            // Steps back; from the first match the result is -1, so null is returned and FindIndex
            // stays 0.
            int newFindIndex = Math.Max(findIndex - 1, -1);
            if (newFindIndex > -1)
            {
                FindIndex = newFindIndex;
                SetParentExpanded(findCollection[newFindIndex]);
                return findCollection[newFindIndex];
            }

            return null;
        }

        private void SetParentExpanded(TreeViewItemViewModel item)
        {
            // Expands every ancestor up to a root node.
            if (item.Parent != null)
            {
                item.Parent.IsExpanded = true;
                SetParentExpanded(item.Parent);
            }
        }

        protected void firePropertyChangedEvent(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Private Methodes

        #region Implementation of IItemStateManager

        /// <summary>
        /// Re-evaluates the states (IsChecked and IsExpanded) of the subitems and subparents of the specified item.
        /// </summary>
        /// <param name="item">The tree view item.</param>
        public void RefreshItemStates(TreeViewItemViewModel item)
        {
            // Propagates down, then up, only when no propagation is already running. Any call
            // arriving while isUnLock is false skips this and only updates CheckedItems.
            if (isUnLock)
            {
                isUnLock = false;
                this.SetChildItemsStates(item);
                this.SetParentItemsStates(item);
                isUnLock = true;
            }

            // Nodes without an Element, such as the positions and project nodes, are never placed
            // in CheckedItems.
            if (item.Element == null)
            {
                return;
            }

            // Checked nodes are added once; unchecked or undefined nodes are removed.
            if (item.IsChecked.HasValue)
            {
                if (item.IsChecked.Value)
                {
                    if (CheckedItems.Contains(item) == false)
                    {
                        CheckedItems.Add(item);
                    }

                    return;
                }
            }

            if (CheckedItems.Contains(item))
            {
                CheckedItems.Remove(item);
            }
        }

        /// <summary>
        /// Sets the state of the parent items according to the state of the child items.
        /// This logic must be performed recursive !
        /// The state of the parent item should only be
        ///  - 'checked' : if state of all child item is checked
        ///  - 'unchecked' : if state of all child item is unchecked
        ///  - 'undefined': otherwise
        /// By convention, false == unchecked, true == checked, null == undefined
        /// </summary>
        /// <param name="item">The treeViewItemViewModel.</param>
        private void SetParentItemsStates(TreeViewItemViewModel item)
        {
            if (item.Parent != null)
            {
                // If every sibling has item's state, the parent takes it; otherwise the parent
                // becomes null. Example: siblings true and false give a null parent. The recursion
                // repeats this for each ancestor up to a root node.
                bool stateUndefined = false;
                for (int i = 0; i < item.Parent.Items.Count; i++)
                {
                    if (item.Parent.Items[i].IsChecked != item.IsChecked)
                    {
                        stateUndefined = true;
                        break;
                    }
                }

                if (stateUndefined)
                {
                    item.Parent.IsChecked = null;
                }
                else
                {
                    item.Parent.IsChecked = item.IsChecked;
                }

                this.SetParentItemsStates(item.Parent);
            }
        }

        /// <summary>
        /// Sets the state of the child items acording to the state of the parent item.
        /// The state of the child item are hard linked to the parent items.
        /// This logic must be performed recursive !
        /// Undefined state should transfer to the child items.
        /// </summary>
        /// <param name="item">The tree view item.</param>
        private void SetChildItemsStates(TreeViewItemViewModel item)
        {
            // Every descendant receives item's state, including null.
            foreach (TreeViewItemViewModel treeItem in item.Items)
            {
                treeItem.IsChecked = item.IsChecked;
                this.SetChildItemsStates(treeItem);
            }
        }

        #endregion Implementation of IItemStateManager

        #endregion Methods
    }
}
