/*
 * Builds a checkable tree of item view models from a structure component: one root "Positions"
 * node, a nested node for each sub-component and a leaf for each position. The select-all and
 * select-none commands set the root's check state. RefreshItemStates pushes an item's state down
 * to all of its descendants, then recomputes each ancestor, which becomes null when its children
 * disagree. A flag makes any refresh call that arrives during propagation return without doing
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using SellaVia.WPF.Controlls;

using SellaVia.Data;
using RalroTia.Windows.Controls.ProjectExplorer.Properties;

namespace RalroTia.Windows.Controls.ProjectExplorer.ImportWizard
{
    internal class TreeViewViewModel : IItemStateManager
    {

        private ObservableCollection<TreeViewItemViewModel> items = new ObservableCollection<TreeViewItemViewModel>();

        private TreeViewItemViewModel posNode;

        private StructureComponent data;

        /// <summary>
        /// True while no refresh is running; RefreshItemStates clears it for the whole propagation
        /// and then sets it again.
        /// </summary>
        private bool isUnLock = true;

        /// <summary>
        /// Positions found in this list start checked; if the list is null or empty, every position
        /// starts checked.
        /// </summary>
        private List<DataElement> checkedElements;

        public TreeViewViewModel(StructureComponent structureComponent)
        {
            data = structureComponent;

            SelectAllCommand = new DelegateCommand(item => { posNode.IsChecked = true; });
            SelectNoneCommand = new DelegateCommand(item => { posNode.IsChecked = false; });

            CreateNewCollection();
        }

        public string SelectAll_Description
        {
            get
            {
                return Resources.SelectAll;
            }
        }

        public string SelectNone_Description
        {
            get
            {
                return Resources.SelectNone;
            }
        }


        public ObservableCollection<TreeViewItemViewModel> Items
        {
            get { return items; }
        }

        public DelegateCommand SelectAllCommand { get; private set; }

        public DelegateCommand SelectNoneCommand { get; private set; }

        private void CreateNewCollection()
        {
            //transform tree data to treeviewmodel structure
            var resList = items;
            // Items reads null while the collection is rebuilt; the same instance is reassigned at
            // the end.
            items = null;
            resList.Clear();

            if (data != null)
            {
                // The root has no parent and no element and starts checked, and every top-level
                // element is added under it.
                posNode = new TreeViewItemViewModel(this, null, null, "Positions", 0, 0, true);
                resList.Add(posNode);
                foreach (StructureElement elem in data.List)
                {
                    AddDataTreeNode(posNode, elem);
                }
            }

            items = resList;
        }

        /// <summary>
        /// adding structure data nodes to tree
        /// </summary>
        /// <param name="parentNode">parent tree node</param>
        /// <param name="newElement">structure element to add</param>
        private TreeViewItemViewModel AddDataTreeNode(TreeViewItemViewModel parentNode, StructureElement newElement)
        {
            TreeViewItemViewModel newItem = null;
            // Components add their children recursively, positions become leaves, and any other
            // element kind gets no node and returns null.
            if (newElement is StructureComponent)
            {
                newItem = new TreeViewItemViewModel(this, parentNode, newElement, ((DataElement)newElement).Text, 3, 4, true);
                parentNode.Items.Add(newItem);
                foreach (StructureElement subElem in ((StructureComponent)newElement).List)
                {
                    AddDataTreeNode(newItem, subElem);
                }

            }
            else if (newElement is StructurePosition)
            {
                int textid = 5;
                int imgid = 6;
                // Example: with checkedElements null the position is checked; with a list holding
                // only A, a position B starts unchecked.
                bool check = (checkedElements == null || checkedElements.Count == 0 || checkedElements.Contains((DataElement)newElement));
                newItem = new TreeViewItemViewModel(this, parentNode, newElement, ((DataElement)newElement).Text, textid, imgid, check);
                parentNode.Items.Add(newItem);
            }

            return newItem;
        }


        public void RefreshItemStates(TreeViewItemViewModel item)
        {
            if (isUnLock)
            {
                isUnLock = false;

                // Descendants are set first, then the ancestors are recomputed from the item's
                // final state.
                SetChildItemsStates(item);
                SetParentItemsStates(item);

                isUnLock = true;
            }
        }

        // child to parent
        private void SetParentItemsStates(TreeViewItemViewModel item)
        {
            if (item.Parent != null)
            {
                // Compares every child of the parent, the item itself included, with the item's
                // state: children true and false make the parent null, and children all true make
                // it true.
                bool isDiffer = false;
                for (int i = 0; i < item.Parent.Items.Count; i++)
                {
                    if (item.Parent.Items[i].IsChecked != item.IsChecked)
                    {
                        isDiffer = true;
                        break;
                    }
                }

                if (isDiffer)
                    item.Parent.IsChecked = null;
                else
                    item.Parent.IsChecked = item.IsChecked;

                // Climbs one level using the parent's new value, so a null parent makes the
                // grandparent null unless all of that node's children are also null.
                SetParentItemsStates(item.Parent);
            }
        }

        // parent to child
        private void SetChildItemsStates(TreeViewItemViewModel item)
        {
            foreach (TreeViewItemViewModel child in item.Items)
            {
                // Copies the parent's state, null included, to each descendant depth-first.
                child.IsChecked = item.IsChecked;
                SetChildItemsStates(child);
            }
        }
    }
}
