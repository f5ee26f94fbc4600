/*
 * Hosts a WPF tree that shows a StructureData as components and positions through a
 * ProjectExplorerViewModel, and routes toolbar, context-menu and keyboard commands to that view
 * model with the tree's current selection. Selection changes are mirrored into
 * data.SelectedElement in a callback deferred on the dispatcher. A timer separates single from
 * double clicks: a single click on the already-selected item starts a rename, and a double click
 * can call data.Restore. Dragging starts DoDragDrop from the mouse-move handler; the drag handlers
 * mark each hovered row as a Before, Insert or After target, Drop records the target, and once
 * DoDragDrop returns Move, moveItem relinks both the view-model item and its StructureElement.
 * Dependency properties forward brushes and visibilities, and a language command's Executed event
 * rebinds data contexts so localized texts refresh.
 */
namespace RalroTia.Windows.Controls.ProjectExplorer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    using SellaVia.Data;
    using SellaVia.WPF.Controlls;

    /// <summary>
    /// Interaction logic for ProjectExplorer.xaml
    /// </summary>
    public partial class ProjectExplorer : UserControl
    {
        /// <summary>
        /// Its change callback, LanguageCommand, moves the m_languageChangedEventHandler
        /// subscription from the old command to the new one; the default is null, so nothing is
        /// subscribed until a value is set.
        /// </summary>
        public static readonly DependencyProperty LanguageChangeCommandProperty =
            DependencyProperty.Register("LanguageChangeCommand", typeof(ILanguageChangeCommand), typeof(ProjectExplorer), new PropertyMetadata(null, LanguageCommand));

        /// <summary>
        /// Only the public constructor assigns this; the selection callback, double click, insert
        /// check and drag relinking read it directly, so they expect the control to have been built
        /// with a StructureData.
        /// </summary>
        private StructureData data;
        /// <summary>
        /// Also set as DataContext; most command handlers, the find handlers and the drop checks go
        /// through it.
        /// </summary>
        private ProjectExplorerViewModel vm;

        /// <summary>
        /// Pointer position in ProjectTreeView coordinates at the last left press; MouseMove starts
        /// a drag once the pointer is more than 2 px away from it on either axis.
        /// </summary>
        private Point lastMouseDown;
        /// <summary>
        /// Set by Drop while DoDragDrop is still running, read in MouseMove after DoDragDrop
        /// returns, and cleared again by moveItem.
        /// </summary>
        private TreeViewItemViewModel _targetItem;
        /// <summary>
        /// Row container the drag adorner was built from; DragEnter builds the adorner only while
        /// this is null, and RemoveAdorner resets it so the next drag can build a new one.
        /// </summary>
        private TreeViewItem clickSource;
        private TreeViewItem currentDragDropContainer;
        /// <summary>
        /// Item whose DragDropInsertType was last set by IsValidDropTarget; SetDragDropEffectsNone
        /// puts its marker back to None and forgets it.
        /// </summary>
        private TreeViewItemViewModel currentTreeViewItemViewModel;
        /// <summary>
        /// Translucent copy of the dragged row drawn in the tree's adorner layer, shifted by
        /// UpdateDragAdornerLocation while the drag runs.
        /// </summary>
        private DragAdorner adorner;
        /// <summary>
        /// Pointer position relative to the dragged row when the adorner was created; the adorner's
        /// offset is the current pointer position in the tree minus this point.
        /// </summary>
        private Point ptMouseDown;
        /// <summary>
        /// True only while the deferred selection callback runs; it makes both the double-click
        /// restore and the single-click rename return without acting.
        /// </summary>
        private bool isMouseDoubleClickLock;
        private double dragAdornerOpacity = 0.5;

        /// <summary>
        /// Each counted button-up restarts this timer and adds one to clickCount; its Tick fires
        /// 300 ms after the last counted button-up and decides what the clicks were.
        /// </summary>
        private DispatcherTimer clickWaiter;
        private int clickCount;
        private const int waitTime = 300;

        //mouse doubleclickに元からあるものの、MouseLeftButtonDownとMouseLeftButtonUpだけでは不安か、そのまま追加では少し不安(3回MouseLeftButtonDownからMouseLeftButtonUpが呼ばれるとき)だったため、条件を強化した
        private bool isSelectedItemChanged;
        /// <summary>
        /// Set by a press that lands on a TextBlock or Image and cleared by the next button-up, so
        /// each counted button-up pairs with exactly one such press.
        /// </summary>
        private bool isBeforeMouseLeftButtonDown;
        /// <summary>
        /// Sender of the last counted button-up, cleared on each counted press; the single-click
        /// check also accepts the click when this is a TreeViewItem, even if the hit test at tick
        /// time misses the text.
        /// </summary>
        private object mouseLeftButtonUpSender;

        /// <summary>
        /// Shared by both constructors: loads the XAML, caches the language handler, points
        /// context-menu commands at the tree and sets up the click timer.
        /// </summary>
        internal ProjectExplorer()
        {
            this.InitializeComponent();

            // One delegate instance is kept so LanguageCommand adds and removes the very same
            // handler on the command's Executed event.
            m_languageChangedEventHandler = OnLanguageChanged;

            // Needed for bindings (e.g. for MenuItem Header)
            for (int i = 0; i < ProjectTreeViewContextMenu.Items.Count; i++)
            {
                // Items that are not MenuItem, such as separators, are skipped.
                var menuItem = ProjectTreeViewContextMenu.Items[i] as MenuItem;
                if (menuItem != null)
                {
                    // A ContextMenu opens in its own popup outside the tree's visual tree, so
                    // without an explicit target its routed commands would not reach the command
                    // bindings on the tree.
                    menuItem.CommandTarget = ProjectTreeView;
                }
            }

            //mouse double clickに関して
            clickWaiter = new DispatcherTimer();
            // Example: two counted button-ups 200 ms apart leave clickCount at 2 and the tick
            // comes 300 ms after the second, so nothing runs; a lone button-up leaves 1 and runs
            // the single-click handler.
            clickWaiter.Tick += (s, e) =>
                {
                    // Counts of 2 or more run nothing here.
                    switch (clickCount)
                    {
                        case 1:
                            this.ProjectTreeView_MouseClick();
                            break;
                        case 2:
                            break;
                    }
                    // DispatcherTimer repeats until stopped, so it is stopped and the count reset
                    // to make the next click start a new window.
                    clickCount = 0;
                    clickWaiter.Stop();
                };
            clickWaiter.Interval = TimeSpan.FromMilliseconds(waitTime);
        }

        /// <summary>
        /// Builds the view model over the given data, makes it the DataContext and wires the
        /// toolbar and menu buttons to its commands.
        /// </summary>
        public ProjectExplorer(StructureData data) : this()
        {
            this.data = data;
            this.vm = new ProjectExplorerViewModel(data);
            this.DataContext = this.vm;
            this.BtnNewPosition.Command = this.vm.NewPositionCommand;
            this.BtnImportPositions.Command = this.vm.ImportPositionsCommand;
            // The edit button uses a routed command rather than a view-model command, so it is
            // handled through the tree's command bindings.
            this.BtnEditPosition.Command = ToolBarCommands.Edit;
            
            this.mnuNewPosition.Command = this.vm.NewPositionCommand;
            // DefaulText is static on StructureComponent, so the value set by the last explorer
            // built applies to every component in the process.
            StructureComponent.DefaulText = Properties.Resources.NewComponent;
        }

        /// <summary>
        /// treeviewのイベント
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The work is queued on the dispatcher, so it runs after the tree has finished its
            // selection change; e is captured and read later.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.isSelectedItemChanged = true;
                this.isMouseDoubleClickLock= true;
                // Starts from the item remembered by the previous selection change; the branches
                // below decide whether to keep it or adopt the new one.
                TreeViewItemViewModel locSelectedTreeViewItem = m_selectedTreeViewItem;
                
                // Element selected before this change, compared below to tell when the data
                // selection did not move.
                var elem = data.SelectedElement;
                if (e.NewValue is TreeViewItemViewModel)
                {
                    // Only view-model items carry an element; any other new value leaves
                    // data.SelectedElement as it was.
                    data.SelectedElement = (e.NewValue as TreeViewItemViewModel).Element;
                }
                if (e.NewValue == null)
                {
                    locSelectedTreeViewItem = null;
                }

                // With no selected element the remembered item is stored as is and the lock
                // released before leaving.
                if (data.SelectedElement == null)
                {
                    this.m_selectedTreeViewItem = locSelectedTreeViewItem;
                    this.isMouseDoubleClickLock= false;
                    return;
                }

                // The remembered item is still the tree's selection, so only keyboard focus is
                // restored.
                if (locSelectedTreeViewItem != null && ProjectTreeView.SelectedItem == locSelectedTreeViewItem)
                {
                    ProjectTreeView.Focus();
                }
                else if(locSelectedTreeViewItem != null && data.SelectedElement == elem)
                {
                    // SelectionChangedがComponent→Position＝＞compnenntで起こった際、
                    // treeviewのIsSelecteStatechangedは、excuteeditが起こらない。
                    // そこで、ProjectTreeViewのレイアウトが更新されたときにselectedTreeViewItemがあったら、IsSelectede＝Trueになるようにする。
                    EventHandler m = null;
                    // One-shot handler: it unsubscribes itself first, so it reselects the
                    // remembered item on the next layout pass only; m has to exist before the
                    // lambda that removes it, hence the null declaration.
                    m = (d, v) =>
                        {
                            this.ProjectTreeView.LayoutUpdated -= m;
                            locSelectedTreeViewItem.IsSelected = true;
                        };
                    this.ProjectTreeView.LayoutUpdated += m;
                }
                else
                {
                    // The new tree selection becomes the remembered item; a value that is not a
                    // view-model item gives null.
                    locSelectedTreeViewItem = e.NewValue as TreeViewItemViewModel;
                }
                // ProjectTreeView_MouseClick compares the tree's selection with this to decide
                // whether a click hit an item that was already selected.
                this.m_selectedTreeViewItem = locSelectedTreeViewItem;
                isMouseDoubleClickLock= false;
            })
            );
        }

        /// <summary>
        /// Ignored while the selection callback runs; otherwise the hit test picks the element
        /// under the pointer.
        /// </summary>
        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.isMouseDoubleClickLock)
            {
                return;
            }
            var treeView = sender as TreeView;
            if (treeView != null)
            {
                UIElement ele;
                //ダブルクリックされたアイテムがあっているか判定
                ele = treeView.InputHitTest(e.GetPosition(treeView)) as UIElement;
                // Only text, image and border hits count; any other element under the pointer
                // makes the double click do nothing.
                if (ele is TextBlock || ele is Image || ele is Border)
                {
                    // Selecteditemchangedで値が更新されると仮定
                    if (treeView.SelectedItem is TreeViewItemViewModel && (treeView.SelectedItem as TreeViewItemViewModel).Element != null)
                    {
                        // Restore takes no argument, so which element it works on comes from data
                        // itself, not from this call.
                        data.Restore();
                    }
                }
            }
        }

        /// <summary>
        /// These two flags are static on ProjectExplorerViewModel, so setting them through any
        /// explorer changes them for all.
        /// </summary>
        public bool CheckboxesAreAllowedForTheItems
        {
            get => ProjectExplorerViewModel.CheckboxesAreAllowedForTheItems;
            set => ProjectExplorerViewModel.CheckboxesAreAllowedForTheItems = value;
        }

        public bool StatusImageAreAllowedForTheItems
        {
            get => ProjectExplorerViewModel.StatusImageAreAllowedForTheItems;
            set => ProjectExplorerViewModel.StatusImageAreAllowedForTheItems = value;
        }

        /// <summary>
        /// These forward to vm, so they need the public constructor to have run.
        /// </summary>
        public string FilterForFileDialog
        {
            get => vm.FilterForFileDialog;
            set => vm.FilterForFileDialog = value;
        }

        public bool IsImportAllowed
        {
            get => vm.IsImportAllowed;
            set => vm.IsImportAllowed = value;
        }

        public bool IsAutoSelectAndRenameComponentsOnCreation
        {
            get => vm.IsAutoSelectAndRenameComponentsOnCreation;
            set => vm.IsAutoSelectAndRenameComponentsOnCreation = value;
        }

        /// <summary>
        /// The image list is held by a shared ImageSourceProvider instance, so every explorer sees
        /// the same list.
        /// </summary>
        public IList<string> ToolBarImageSources
        {
            get => ImageSourceProvider.GetInstance().ToolBarImageSources;
            set
            {
                ImageSourceProvider.GetInstance().ToolBarImageSources = value;

                // Setting DataContext to null and back makes the toolbar's bindings re-read the
                // images; assigning the same object again would not raise a change.
                var dataContext = this.TopToolBar.DataContext;
                this.TopToolBar.DataContext = null;
                this.TopToolBar.DataContext = dataContext;
            }
        }

        public IList<string> TreeViewImageSources
        {
            get => ImageSourceProvider.GetInstance().TreeViewImageSources;
            set => ImageSourceProvider.GetInstance().TreeViewImageSources = value;
        }

        /// <summary>
        /// The default is white; the callback copies each new brush onto the tree view.
        /// </summary>
        public static readonly DependencyProperty TreeViewBackgroundProperty = DependencyProperty.Register("TreeViewBackground", typeof(Brush), typeof(ProjectExplorer), new PropertyMetadata(Brushes.White,
            OnTreeViewBackgroundChanged));

        private static void OnTreeViewBackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var projectExplorer = sender as ProjectExplorer;
            // The property is registered for ProjectExplorer, so sender is always a
            // ProjectExplorer here.
            projectExplorer.ProjectTreeView.Background = args.NewValue as Brush;
        }

        public Brush TreeViewBackground
        {
            get => (Brush)this.GetValue(TreeViewBackgroundProperty);
            set => this.SetValue(TreeViewBackgroundProperty, value);
        }

        /// <summary>
        /// No default and no change callback; this class reads nothing from it.
        /// </summary>
        public static readonly DependencyProperty ToolBarTrayBackgroundProperty = DependencyProperty.Register("ToolBarTrayBackground", typeof(Brush), typeof(ProjectExplorer));

        public Brush ToolBarTrayBackground
        {
            get => (Brush)this.GetValue(ToolBarTrayBackgroundProperty);
            set => this.SetValue(ToolBarTrayBackgroundProperty, value);
        }

        /// <summary>
        /// Default black, with no change callback in this class.
        /// </summary>
        public static readonly DependencyProperty ItemTextBrushProperty = DependencyProperty.Register("ItemTextBrush", typeof(Brush), typeof(ProjectExplorer), new PropertyMetadata(Brushes.Black));

        public Brush ItemTextBrush
        {
            get => (Brush)this.GetValue(ItemTextBrushProperty);
            set => this.SetValue(ItemTextBrushProperty, value);
        }

        /// <summary>
        /// Default green, with no change callback in this class.
        /// </summary>
        public static readonly DependencyProperty DragDropBrushProperty = DependencyProperty.Register("DragDropBrush", typeof(Brush), typeof(ProjectExplorer), new PropertyMetadata(Brushes.Green));

        public Brush DragDropBrush
        {
            get => (Brush)this.GetValue(DragDropBrushProperty);
            set => this.SetValue(DragDropBrushProperty, value);
        }

        /// <summary>
        /// Default Visible; the callback copies the value onto the toolbar tray.
        /// </summary>
        public static readonly DependencyProperty ToolBarVisibilityProperty = DependencyProperty.Register("ToolBarVisibility", typeof(Visibility), typeof(ProjectExplorer), new PropertyMetadata(Visibility.Visible,
            OnToolBarVisibilityChanged));

        private static void OnToolBarVisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var projectExplorer = sender as ProjectExplorer;
            projectExplorer.TopToolBarTray.Visibility = (Visibility)args.NewValue;
        }

        public Visibility ToolBarVisibility
        {
            get => (Visibility)this.GetValue(ToolBarVisibilityProperty);
            set => this.SetValue(ToolBarVisibilityProperty, value);
        }

        /// <summary>
        /// Default Visible; the callback copies the value onto the search bar.
        /// </summary>
        public static readonly DependencyProperty SearchBarVisibilityProperty = DependencyProperty.Register("SearchBarVisibility", typeof(Visibility), typeof(ProjectExplorer), new PropertyMetadata(Visibility.Visible,
            OnSearchBarVisibilityChanged));

        private static void OnSearchBarVisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var projectExplorer = sender as ProjectExplorer;
            projectExplorer.SearchBar.Visibility = (Visibility)args.NewValue;
        }

        public Visibility SearchBarVisibility
        {
            get => (Visibility)this.GetValue(SearchBarVisibilityProperty);
            set => this.SetValue(SearchBarVisibilityProperty, value);
        }

        /// <summary>
        /// IsValidDropTarget also reads this to decide whether vm.Items[1] is a protected project
        /// node.
        /// </summary>
        public static readonly DependencyProperty ProjectNodeVisibilityProperty = DependencyProperty.Register("ProjectNodeVisibility", typeof(Visibility), typeof(ProjectExplorer), new PropertyMetadata(Visibility.Visible,
            OnProjectNodeVisibilityChanged));

        private static void OnProjectNodeVisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var projectExplorer = sender as ProjectExplorer;
            // Visible maps to true, Hidden and Collapsed both to false; the callback runs only on
            // a change, so the default Visible is never pushed to vm.
            projectExplorer.vm.ProjectNodeVisibility = (Visibility)args.NewValue == Visibility.Visible;
        }

        public Visibility ProjectNodeVisibility
        {
            get => (Visibility)this.GetValue(ProjectNodeVisibilityProperty);
            set => this.SetValue(ProjectNodeVisibilityProperty, value);
        }

        /// <summary>
        /// Return DataElements to which the user set a checkmark.
        /// </summary>
        public IList<DataElement> CheckedDataElements
        {
            // A new list is built on each read, in the order of the view model's CheckedItems.
            get => (DataContext as ProjectExplorerViewModel).CheckedItems.Select(n => n.Element).ToList();
        }

        /// <summary>
        /// These handlers pass the tree's selection as a view-model item, which is null when
        /// nothing or a non-view-model item is selected.
        /// </summary>
        private void newComponent_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            vm.NewComponent(ProjectTreeView.SelectedItem as TreeViewItemViewModel);
        }
        public void newPosition_Executed(object parameter)
        {
            vm.NewPosition(ProjectTreeView.SelectedItem as TreeViewItemViewModel);
        }
        private void delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            vm.Remove(ProjectTreeView.SelectedItem as TreeViewItemViewModel);
        }
        private void cut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            vm.Cut(ProjectTreeView.SelectedItem as TreeViewItemViewModel);
        }
        private void copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            vm.Copy();
        }
        private void insert_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            vm.Insert(ProjectTreeView.SelectedItem as TreeViewItemViewModel);
        }
        private void editItem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.SetCurrentItemInEditMode();
        }

        /// <summary>
        /// Creating a component depends only on the tree having a view-model item first, not on the
        /// selection.
        /// </summary>
        private void newComponent_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = new_CanExecute(null);
        }
        public bool new_CanExecute(object parameter)
        {
            if (ProjectTreeView == null || ProjectTreeView.Items.Count == 0)
            {
                return false;
            }
            return ProjectTreeView.Items[0] is TreeViewItemViewModel;
        }
        /// <summary>
        /// Editing is refused for no selection and for the project and positions nodes; with vm
        /// null both comparisons are against null, so any selected view-model item passes.
        /// </summary>
        private void edit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ProjectTreeView == null || ProjectTreeView.SelectedItem == null || ProjectTreeView.Items.Count == 0)
            {
                e.CanExecute = false;
                return;
            }

            var element = ProjectTreeView.SelectedItem as TreeViewItemViewModel;
            e.CanExecute = element != null && element != vm?.ProjectNode && element != vm?.PositionsNode;
        }
        /// <summary>
        /// Same rule as edit_CanExecute.
        /// </summary>
        private void copy_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (ProjectTreeView == null || ProjectTreeView.SelectedItem == null || ProjectTreeView.Items.Count == 0)
            {
                e.CanExecute = false;
                return;
            }
            var element = ProjectTreeView.SelectedItem as TreeViewItemViewModel;
            e.CanExecute = element != null && element != vm?.ProjectNode && element != vm?.PositionsNode;
        }
        /// <summary>
        /// Insert is possible when data holds a copied element or vm has cloned checked items; if
        /// vm is null the lifted comparison null &gt; 0 is false.
        /// </summary>
        private void insert_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute =
                (data != null && data.CopyElement != null) ||
                vm?.CloneCheckedItems.Count > 0;
        }
        /// <summary>
        /// Enabled only for a selected view-model item that reports itself editable.
        /// </summary>
        private void editItem_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            TreeViewItemViewModel selectedItem = ProjectTreeView.SelectedItem as TreeViewItemViewModel;
            e.CanExecute = selectedItem != null && selectedItem.IsEditable;
        }

        /// <summary>
        /// The adorner follows the pointer first; IsValidDropTarget then checks the target and,
        /// when valid, sets its DragDropInsertType as a side effect.
        /// </summary>
        private void ProjectTreeView_DragOver(object sender, DragEventArgs e)
        {

            this.UpdateDragAdornerLocation();

            if (!this.IsValidDropTarget(e.OriginalSource as UIElement, e))
            {
                this.SetDragDropEffectsNone(e);
                if (this.adorner != null)
                {
                    this.adorner.Visibility = Visibility.Hidden;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// The row's marker is always cleared; the effect is forced to None only when the point
        /// left is itself an invalid target.
        /// </summary>
        private void ProjectTreeView_DragLeave(object sender, DragEventArgs e)
        {
            this.SetDragDropEffectsNone(e, !this.IsValidDropTarget(e.OriginalSource as UIElement, e));
            if (this.adorner != null)
            {
                this.adorner.Visibility = Visibility.Hidden;
            }
            e.Handled = true;
        }

        /// <summary>
        /// When the drag begins over the dragged row itself, IsValidDropTarget rejects it because
        /// source and target are equal, and this branch builds the adorner from the selected item's
        /// container.
        /// </summary>
        private void ProjectTreeView_DragEnter(object sender, DragEventArgs e)
        {
            if (!this.IsValidDropTarget(e.OriginalSource as UIElement, e))
            {
                this.SetDragDropEffectsNone(e);
                if (this.clickSource == null)
                {
                    this.clickSource = this.GetContainerFromItem((TreeViewItemViewModel)this.ProjectTreeView.SelectedItem);
                    this.InitializeAdornerLayer(this.clickSource);
                }
            }
            this.UpdateDragAdornerLocation();
            e.Handled = true;
        }

        /// <summary>
        /// The effect starts as None; it becomes Move, and _targetItem is set, only when both items
        /// are found and the drop is not an Insert into the parent that already holds the item.
        /// </summary>
        private void ProjectTreeView_Drop(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            var containerControl = this.GetNearestContainer(e.OriginalSource as UIElement);
            if (containerControl != null)
            {
                // GetData gives null when the drag carries no view-model item, for instance when
                // it comes from outside the tree.
                var treeViewItemViewModel = (TreeViewItemViewModel)e.Data.GetData(typeof(TreeViewItemViewModel));
                var treeViewItemViewModelToDrop = (TreeViewItemViewModel)containerControl.Header;

                if (treeViewItemViewModel != null && treeViewItemViewModelToDrop != null)
                {
                    // Example: dragging child X onto its own parent P is refused with Insert but
                    // accepted with Before or After, which reorders X among P's siblings.
                    if (!treeViewItemViewModelToDrop.Items.Contains(treeViewItemViewModel) || treeViewItemViewModelToDrop.DragDropInsertType != EDragDropInsertType.Insert)
                    {
                        this._targetItem = treeViewItemViewModelToDrop;
                        e.Effects = DragDropEffects.Move;
                    }
                }
            }
        }

        private void SetDragDropEffectsNone()
        {
            this.SetDragDropEffectsNone(null, true);
        }

        private void SetDragDropEffectsNone(DragEventArgs e)
        {
            this.SetDragDropEffectsNone(e, true);
        }

        /// <summary>
        /// e may be null; with isEffectsNone false only the row marker and the current container
        /// are reset and the effect is left alone.
        /// </summary>
        private void SetDragDropEffectsNone(DragEventArgs e, bool isEffectsNone)
        {
            if (e != null && isEffectsNone)
            {
                e.Effects = DragDropEffects.None;
            }
            this.currentDragDropContainer = null;
            if (this.currentTreeViewItemViewModel != null)
            {
                this.currentTreeViewItemViewModel.DragDropInsertType = EDragDropInsertType.None;
                this.currentTreeViewItemViewModel = null;
            }
        }

        /// <summary>
        /// Any left or right button release clears the drag adorner.
        /// </summary>
        private void ProjectTreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.RemoveAdorner();
        }

        /// <summary>
        /// A drag starts only with the left button held over item text or an image and after more
        /// than 2 px of movement from the press point.
        /// </summary>
        private void ProjectTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!(e.OriginalSource is TextBlock || e.OriginalSource is Image))
                {
                    return;
                }
                // Get the current mouse position                
                Point mousePos = e.GetPosition(this.ProjectTreeView);

                // Determine if the user is attempting to drag by comparing already established sensitivity levels. 
                // If both conditions are satisfied, initiate our drag and drop operation.
                if ((Math.Abs(mousePos.X - lastMouseDown.X) > 2.0) ||
                    (Math.Abs(mousePos.Y - lastMouseDown.Y) > 2.0))
                {
                    TreeViewItemViewModel selectedItem = (TreeViewItemViewModel)this.ProjectTreeView.SelectedItem;
                    // The item without a parent, the root, cannot be dragged.
                    if (selectedItem != null && selectedItem.Parent != null)
                    {
                        var container = this.GetContainerFromItem(selectedItem);
                        if (container != null)
                        {
                            // DoDragDrop blocks until the drop ends, so the Drop handler has
                            // already set _targetItem and the effect when it returns Move.
                            if (DragDrop.DoDragDrop(container, selectedItem, DragDropEffects.Move) == DragDropEffects.Move)
                            {
                                if (_targetItem != null)
                                {
                                    moveItem(selectedItem, _targetItem);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks BaseNode's parents recursively and returns true when CompareNode is a strict
        /// ancestor. Example for A &gt; B &gt; C: (C, A) gives true, while (C, C) and (A, C) give
        /// false.
        /// </summary>
        private bool IsParentItSelf(TreeViewItemViewModel BaseNode, TreeViewItemViewModel CompareNode)
        {
            var pNode = BaseNode.Parent;
            if (pNode != null)
            {
                if (pNode == CompareNode)
                    return true;
                else
                    return IsParentItSelf(pNode, CompareNode);
            }
            return false;
        }

        /// <summary>
        /// TreeViewのドラッグドロップによるアイテム移動
        /// TreeViewItemViewmodelクラスを使うべきではないが、StructureElement配下を移動させるため、やむなし
        /// </summary>
        private void moveItem(TreeViewItemViewModel selectedItem, TreeViewItemViewModel targetItem)
        {
            // The adorner goes first, so it is removed for rejected moves as well.
            RemoveAdorner();
            // Moving an item under one of its own descendants is refused here as well as in
            // IsValidDropTarget.
            if (IsParentItSelf(targetItem, selectedItem))
            {
                SetDragDropEffectsNone();
                _targetItem = null;
                return;
            }
            // Positions, and components with a Before or After marker, take the dragged item as a
            // sibling; a component with Insert takes it as its last child.
            if (targetItem.Element is StructurePosition ||
                (targetItem.Element is StructureComponent && (targetItem.DragDropInsertType == EDragDropInsertType.Before ||
                targetItem.DragDropInsertType == EDragDropInsertType.After)))
            {
                // The new parent element is the target's parent cast to StructureComponent.
                var targetElementParent = ((StructureElement)targetItem.Element).Parent as StructureComponent;
                var selectedElement = (StructureElement)selectedItem.Element;
                ((StructureElement)selectedItem.Element).Parent.List.Remove(selectedElement);
                // The item leaves its old parent before the target index is read below.
                selectedItem.Parent.Items.Remove(selectedItem);

                // The index is read after the removal. Example: siblings [A, B, C], A dropped
                // after C: removing A gives [B, C], C is at 1, so A goes to 2 giving [B, C, A].
                // The element list gets the same index, so its order must match the view-model
                // children.
                var targetIndex = targetItem.Parent.Items.IndexOf(targetItem); ;
                // Any insert type other than Before places the item after the target.
                if (targetItem.DragDropInsertType == EDragDropInsertType.Before)
                {
                    targetElementParent.Insert(targetIndex, selectedElement);
                    targetItem.Parent.Items.Insert(targetIndex, selectedItem);
                }
                else
                {
                    targetElementParent.Insert(targetIndex + 1, selectedElement);
                    targetItem.Parent.Items.Insert(targetIndex + 1, selectedItem);
                }
                // Keeping Parent in step lets later ancestry checks and container lookups follow
                // the new position.
                selectedItem.Parent = targetItem.Parent;
            }
            else if (targetItem.Element is StructureComponent && targetItem.DragDropInsertType == EDragDropInsertType.Insert)
            {
                // A component dropped into with Insert gets the dragged element appended at the
                // end of its list.
                var targetElement = (StructureComponent)targetItem.Element;
                var selectedElement = (StructureElement)selectedItem.Element;
                ((StructureElement)selectedItem.Element).Parent.List.Remove(selectedElement);

                targetElement.Add(selectedElement);
                selectedItem.Parent.Items.Remove(selectedItem);
                targetItem.Items.Add(selectedItem);
                selectedItem.Parent = targetItem;
            }
            // The target marker and the stored target are cleared whichever branch ran.
            SetDragDropEffectsNone();
            _targetItem = null;
        }

        /// <summary>
        /// Builds the parent chain as a stack so it pops from the root down, then asks each level's
        /// generator for the next container. Example: root R &gt; P &gt; X pops R, P, then X. Null
        /// is returned when any level has no generated container, such as under a collapsed node.
        /// </summary>
        private TreeViewItem GetContainerFromItem(TreeViewItemViewModel stuff)
        {
            // Get the inner-most container for the item.
            // Start from the a root-level container.
            // Trace the item's parent hierarchy until we come across the container in question.

            // Create a stack to store all the items in item's parent hierarchy.
            var objectStack = new Stack<TreeViewItemViewModel>();

            objectStack.Push(stuff);
            TreeViewItemViewModel parent;
            // Get all the items in item's parent hierarchy.
            for (parent = stuff.Parent; parent != null; parent = parent.Parent)
            {
                objectStack.Push(parent);
            }

            ItemsControl levelParent = this.ProjectTreeView;

            // Get the top-level container.
            // Start tracing down to the item in question.
            while (objectStack.Count > 0 && levelParent != null)
            {
                TreeViewItemViewModel testItem = objectStack.Pop();
                levelParent = (ItemsControl)levelParent.ItemContainerGenerator.ContainerFromItem(testItem);
            }
            return levelParent as TreeViewItem;
        }

        /// <summary>
        /// Iterate up the visual tree until you find a TreeViewItem
        /// </summary>
        /// <param name="element">The target UIElement</param>
        /// <returns>The nearest container</returns>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            // The walk starts at the element itself, so a TreeViewItem passed in is returned
            // directly.
            TreeViewItem container = element as TreeViewItem;
            while ((container == null) && (element != null))
            {
                // The walk ends with null once a parent is missing or is not a UIElement.
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }

        /// <summary>
        /// Besides the yes or no answer, a valid target becomes the current container and item and
        /// gets its DragDropInsertType from the pointer's height within the row.
        /// </summary>
        private bool IsValidDropTarget(UIElement target, DragEventArgs e)
        {
            if (target != null)
            {
                var containerControl = GetNearestContainer(target);
                var treeViewItemViewModel = (TreeViewItemViewModel)e.Data.GetData(typeof(TreeViewItemViewModel));
                if (treeViewItemViewModel != this.vm.Items[0] && // RootNode is always the first one
                    (this.ProjectNodeVisibility != Visibility.Visible || treeViewItemViewModel != this.vm.Items[1])) // ProjectNode's directly under the RootNode
                {
                    if (containerControl != null)
                    {
                        // Get the target item
                        TreeViewItemViewModel targetItem = (TreeViewItemViewModel)containerControl.Header;
                        if (targetItem != this.vm.Items[0] && // Dropping something on the RootNode is invalid
                            (this.ProjectNodeVisibility != Visibility.Visible || targetItem != this.vm.Items[1]) && // Dropping something on the ProjectNode too                           
                            treeViewItemViewModel != targetItem && // Dropping something on itself is invalid
                            targetItem.Parent != treeViewItemViewModel && // Dropping something on its parent is invalid
                            !this.IsParentItSelf(targetItem, treeViewItemViewModel)) // Dropping a parent on one of its childern is invalid
                        {
                            // Height comes from the hit element plus 2, while the pointer's Y is
                            // taken relative to the whole container row.
                            double height = ((FrameworkElement)target).ActualHeight + 2;

                            Point currentPosition = e.GetPosition(containerControl);                            
                            currentDragDropContainer = containerControl;
                            currentTreeViewItemViewModel = targetItem;
                            // Components that do not already hold the dragged item get three
                            // zones; positions and the dragged item's own parent get two halves.
                            // Example with height 18: Y 5 gives 0.28, Before; Y 9 gives 0.5,
                            // Insert or After; Y 14 gives 0.78, After. A ratio above 1 sets
                            // nothing, so the previous marker stays while true is still returned.
                            if (targetItem.Element is StructureComponent && !targetItem.Items.Contains(treeViewItemViewModel))
                            {
                                if (currentPosition.Y / height <= 0.333333)
                                {
                                    targetItem.DragDropInsertType = EDragDropInsertType.Before;
                                }
                                else if (currentPosition.Y / height <= 0.666666)
                                {
                                    targetItem.DragDropInsertType = EDragDropInsertType.Insert;
                                }
                                else if (currentPosition.Y / height <= 3.0 / 3.0)
                                {
                                    targetItem.DragDropInsertType = EDragDropInsertType.After;
                                }
                            }
                            else
                            {
                                if (currentPosition.Y / height <= 1.0 / 2.0)
                                {
                                    targetItem.DragDropInsertType = EDragDropInsertType.Before;
                                }
                                else if (currentPosition.Y / height <= 2.0 / 2.0)
                                {
                                    targetItem.DragDropInsertType = EDragDropInsertType.After;
                                }
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless both the source row and the adorner exist; it also releases mouse
        /// capture and clears clickSource so the next drag can build a fresh adorner.
        /// </summary>
        private void RemoveAdorner()
        {
            if (this.clickSource != null && this.adorner != null)
            {
                var adornerLayer = AdornerLayer.GetAdornerLayer(this.ProjectTreeView);
                adornerLayer.Remove(this.adorner);

                Mouse.Capture(null);
                this.adorner = null;
                this.clickSource = null;
            }
        }

        /// <summary>
        /// Shared by the edit command and the single-click path; items that are not editable are
        /// left alone.
        /// </summary>
        private void SetCurrentItemInEditMode()
        {
            var vm = this.ProjectTreeView.SelectedItem as TreeViewItemViewModel;
            if (vm != null && vm.IsEditable)
            {
                vm.IsInEditMode = true;
            }
        }

        private void ItemTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Edit mode shows the box, which starts from the element's current text, focused.
            var textBox = (TextBox)sender;
            if (textBox.IsVisible)
            {
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
                textBox.Focus();
                textBox.SelectAll();
            }
        }

        private void ItemTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter writes the text to the element; Escape leaves edit mode without writing.
            if (e.Key == Key.Return || e.Key == Key.Escape)
            {
                this.EndItemEdit((TextBox)sender, e.Key == Key.Return);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Losing focus commits the typed text, so clicking away keeps the edit.
        /// </summary>
        private void ItemTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.EndItemEdit((TextBox)sender, true);
        }

        /// <summary>
        /// The IsInEditMode guard makes a second call a no-op: if LostFocus follows an Enter or
        /// Escape, it neither writes again nor turns an Escape into a write.
        /// </summary>
        private void EndItemEdit(TextBox textBox, bool write)
        {
            var item = (TreeViewItemViewModel)textBox.DataContext;
            if (item.IsInEditMode)
            {
                if (write)
                {
                    // The typed text reaches the bound property only through this explicit
                    // UpdateSource.
                    textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
                item.IsInEditMode = false;
            }
        }

        /// <summary>
        /// Example: a row grabbed at (10, 5) inside it with the pointer now at (40, 60) in the tree
        /// gives an offset of (30, 55).
        /// </summary>
        private void UpdateDragAdornerLocation()
        {
            if (this.adorner != null)
            {
                var ptCurrentMouseLocation = MouseUtilities.GetMousePosition(this.ProjectTreeView);

                adorner.SetOffsets(ptCurrentMouseLocation.X - this.ptMouseDown.X, ptCurrentMouseLocation.Y - this.ptMouseDown.Y);

                adorner.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The VisualBrush paints the live row, sized by its DesiredSize, at the opacity set in
        /// dragAdornerOpacity.
        /// </summary>
        private AdornerLayer InitializeAdornerLayer(TreeViewItem itemToDrag)
        {
            // Get the visual representation of itemToDrag.
            var brush = new VisualBrush(itemToDrag);

            // Setup the adorner and adds it to the adorner layer of projectTreeView.
            this.adorner = new DragAdorner(this.ProjectTreeView, itemToDrag.DesiredSize, brush);
            this.adorner.Opacity = this.dragAdornerOpacity;
            var layer = AdornerLayer.GetAdornerLayer(this.ProjectTreeView);
            layer.Add(this.adorner);
            // Save starting point, used later when determining how much to offset the Adorner from the cursor
            this.ptMouseDown = MouseUtilities.GetMousePosition(itemToDrag);

            return layer;
        }

        /// <summary>
        /// Enter runs the search, then jumps to a match through findNext_Executed, which ignores
        /// its arguments, so nulls are passed.
        /// </summary>
        private void FindTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.vm.find(this.FindTextBox.Text);
                this.findNext_Executed(null, null);
            }
        }

        /// <summary>
        /// Any edit to the search text drops the previous results, so a new search needs Enter
        /// again.
        /// </summary>
        private void FindTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.vm.ClearFind();
        }

        /// <summary>
        /// The old selection is cleared before the next match is selected; when the view model
        /// returns no match, nothing stays selected.
        /// </summary>
        private void findNext_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.ProjectTreeView.SelectedItem != null)
            {
                ((TreeViewItemViewModel)this.ProjectTreeView.SelectedItem).IsSelected = false;
            }
            var item = this.vm.NextFindItem();
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        private void findNext_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Example: with 3 matches, Next is enabled at index 0 and 1 and disabled at 2.
            e.CanExecute = this.vm != null && this.vm.FindIndex < this.vm.CountMatches - 1;
        }

        private void findPrevious_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.ProjectTreeView.SelectedItem != null)
            {
                ((TreeViewItemViewModel)this.ProjectTreeView.SelectedItem).IsSelected = false;
            }
            var item = this.vm.PreviousFindItem();
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        private void findPrevious_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Previous is enabled at any index above 0.
            e.CanExecute = this.vm != null && this.vm.FindIndex > 0;
        }

        private static void LanguageCommand(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var projectExplorer = d as ProjectExplorer;
            if (projectExplorer != null)
            {
                // Changes made through the setter, SetValue or a binding all arrive here, so the
                // Executed subscription follows the new value.
                var oldCommand = e.OldValue as ILanguageChangeCommand;
                if (oldCommand != null)
                {
                    oldCommand.Executed -= projectExplorer.m_languageChangedEventHandler;
                }
                var newCommand = e.NewValue as ILanguageChangeCommand;
                if (newCommand != null)
                {
                    newCommand.Executed += projectExplorer.m_languageChangedEventHandler;
                }
            }
        }

        public ILanguageChangeCommand LanguageChangeCommand
        {
            get => (this.GetValue(LanguageChangeCommandProperty) as ILanguageChangeCommand);
            set
            {
                // The property changed callback moves the Executed subscription from the old
                // command to the new one, so the control never listens to two commands.
                if (value != this.LanguageChangeCommand)
                {
                    this.SetValue(LanguageChangeCommandProperty, value);
                }
            }
        }

        /// <summary>
        /// The culture arguments are not read; rebinding the toolbar, context menu and the control
        /// makes their bound texts re-read, then the view model refreshes its own items.
        /// </summary>
        private void OnLanguageChanged(object sender, CultureInfo newCulture, CultureInfo oldCulture)
        {
            // Update Items
            this.UpdateViewModel(this.TopToolBar);
            this.UpdateViewModel(this.ProjectTreeViewContextMenu);
            this.UpdateViewModel(this);

            this.vm.Update();
        }

        /// <summary>
        /// Setting DataContext to null and back is needed because assigning the same object again
        /// raises no change, so bindings would not re-evaluate.
        /// </summary>
        private void UpdateViewModel(FrameworkElement element)
        {
            var datacontext = element.DataContext;
            element.DataContext = null;
            element.DataContext = datacontext;
        }

        private LanguageChangeEventHandler m_languageChangedEventHandler;
        /// <summary>
        /// Item remembered by the deferred selection callback and compared by the single-click
        /// handler.
        /// </summary>
        private TreeViewItemViewModel m_selectedTreeViewItem;

        /// <summary>
        /// Runs on every Loaded event and passes null cultures, which OnLanguageChanged does not
        /// read.
        /// </summary>
        private void ProjectExplorerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Inital set of all controls to the current language
            this.OnLanguageChanged(this, null, null);
        }
        /// <summary>
        /// Every left press records the drag start point; only presses on text or an image arm
        /// click counting and clear isSelectedItemChanged. When the press changes the selection,
        /// the deferred selection callback sets that flag again afterwards, so the click that
        /// selects an item does not also start a rename.
        /// </summary>
        private void ProjectTreeView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeView treeView = this.ProjectTreeView;
            this.lastMouseDown = e.GetPosition(treeView);
            UIElement ele = treeView.InputHitTest(e.GetPosition(treeView)) as UIElement;
            if (ele is TextBlock || ele is Image)
            {
                isBeforeMouseLeftButtonDown = true;
                if (this.isSelectedItemChanged)
                {
                    this.isSelectedItemChanged= false;
                }
                mouseLeftButtonUpSender = null;
            }
        }

        /// <summary>
        /// MouseDoubleClickを検知するための処理
        /// MouseLeftButtonUpのtreeviewが3回呼ばれる場合、実体のDoubleClickと誤検知するため、WPFのMouseDoubleClickプロパティを直接使用することを避けた
        /// </summary>
        private void ProjectTreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)    
        {
            // The timer is stopped on every button-up, so a counted one restarts the full 300 ms
            // wait.
            this.clickWaiter.Stop();
            // A button-up without a matching armed press, for example after a press on the
            // expander or empty space, is not counted.
            if (!isBeforeMouseLeftButtonDown)
            {
                return;
            }
            isBeforeMouseLeftButtonDown = false;
            this.mouseLeftButtonUpSender = sender;
            this.clickWaiter.Start();
            this.clickCount++;
        }

        /// <summary>
        /// Runs from the timer tick; it renames only when the tree's selection is the remembered
        /// item, meaning the click hit an already-selected item.
        /// </summary>
        private void ProjectTreeView_MouseClick()
        {
            if (this.isMouseDoubleClickLock  || this.isSelectedItemChanged)
            {
                return;
            }
            var treeView = ProjectTreeView;
            if (treeView != null)
            {
                UIElement ele;                
                // The pointer is read at tick time, up to 300 ms after the click, so the sender
                // stored at button-up serves as a fallback.
                ele = treeView.InputHitTest(Mouse.GetPosition(treeView)) as UIElement;
                if (ele is TextBlock || ele is Image || ele is Border || this.mouseLeftButtonUpSender is TreeViewItem)
                {
                    if (treeView.SelectedItem is TreeViewItemViewModel && treeView.SelectedItem as TreeViewItemViewModel == this.m_selectedTreeViewItem)
                    {
                        this.SetCurrentItemInEditMode();
                    }
                }
            }
        }

        /// <summary>
        /// Selects the first child of the first top-level item; an empty list throws.
        /// </summary>
        public void SetSelectedNode_Project()
        {
            vm.Items[0].Items[0].IsSelected = true;
        }

        /// <summary>
        /// Selects the second child of the first top-level item; fewer than two children throws.
        /// </summary>
        public void SetSelectedNode_Position()
        {
            vm.Items[0].Items[1].IsSelected = true;
        }
    }
}
