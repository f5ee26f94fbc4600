/*
 * Builds a check-box tree from the data root's structure: the root component becomes the single
 * top node, components recurse into child nodes and positions become leaves. Every node is given
 * this object as its state manager. RefreshItemStates takes a node whose tick has changed, copies
 * that state down to all of its descendants, and then recomputes each ancestor up to the root.
 * SelectAll and SelectNone only set the root's tick and rely on that propagation for the rest.
 */
using FentaVan.Extensions;
using RalroTia.PartsList.Interfaces;
using RalroTia.Services;
using SellaVia.Data;
using System;
using System.Collections.ObjectModel;

namespace RalroTia.PartsList.ViewModel
{
    /// <summary>
    /// The tree page: the project's components and positions with check boxes, all ticked at the
    /// start. Ticks pass down to the children and up to the parents (mixed children leave the
    /// parent indeterminate); each ticked position is in the parts-list service's Positions.
    /// </summary>
    internal class TreeViewViewModel : IItemStateManager
    {
        private ObservableCollection<TreeViewItemViewModel> items = new ObservableCollection<TreeViewItemViewModel>();

        private TreeViewItemViewModel rootNode;

        private IServiceProvider m_container;

        private bool isUnLock = true;

        public TreeViewViewModel(object parameter, IServiceProvider container)
        {
            m_container = container;

            // If the service or its root is missing, Items stays empty and rootNode stays null, so
            // SelectAll and SelectNone do nothing.
            StructureComponent root = container.GetService<IDataElementService>()?.Root?.RootComponent;

            if (root != null)
            {
                // Image indexes into ImageSourceProvider: folder 0, component 1/2, position 3/4
                // (normal/selected).
                rootNode = new TreeViewItemViewModel(this, null, root, root.Text, 0, 0, container);
                items.Add(rootNode);

                // The root's direct children hang under rootNode; deeper levels are added by the
                // recursion in AddDataTreeNode.
                foreach (StructureElement element in root.List)
                {
                    AddDataTreeNode(rootNode, element);
                }
            }
        }

        public ObservableCollection<TreeViewItemViewModel> Items
        {
            get { return items; }
        }

        public void SelectAll()
        {
            if (rootNode != null)
            {
                rootNode.IsChecked = true;
            }
        }

        public void SelectNone()
        {
            if (rootNode != null)
            {
                rootNode.IsChecked = false;
            }
        }

        private void AddDataTreeNode(TreeViewItemViewModel parentNode, StructureElement element)
        {
            if (element is StructureComponent component)
            {
                TreeViewItemViewModel node = new TreeViewItemViewModel(this, parentNode, component, component.Text, 1, 2, m_container);
                parentNode.Items.Add(node);

                foreach (StructureElement child in component.List)
                {
                    AddDataTreeNode(node, child);
                }
            }
            else if (element is StructurePosition)
            {
                // Positions are leaves. Elements that are neither a component nor a position get
                // no node.
                parentNode.Items.Add(new TreeViewItemViewModel(this, parentNode, element, element.Text, 3, 4, m_container));
            }
        }

        public void RefreshItemStates(TreeViewItemViewModel item)
        {
            // Setting IsChecked below calls back here; the flag lets only the first call walk the
            // tree.
            if (isUnLock)
            {
                isUnLock = false;

                SetChildItemsStates(item);
                SetParentItemsStates(item);

                isUnLock = true;
            }
        }

        private void SetParentItemsStates(TreeViewItemViewModel item)
        {
            if (item.Parent != null)
            {
                bool isDiffer = false;

                // Only the changed item is compared with its siblings, not every pair of them,
                // which is enough to tell whether the parent's children agree.
                foreach (TreeViewItemViewModel sibling in item.Parent.Items)
                {
                    if (sibling.IsChecked != item.IsChecked)
                    {
                        isDiffer = true;
                        break;
                    }
                }

                // For example, siblings ticked, unticked and ticked make the parent null
                // (indeterminate); if all three are ticked, the parent becomes ticked.
                item.Parent.IsChecked = isDiffer ? null : item.IsChecked;

                // The parent is now the item, so a mixed level leaves every ancestor above it
                // mixed as well.
                SetParentItemsStates(item.Parent);
            }
        }

        private void SetChildItemsStates(TreeViewItemViewModel item)
        {
            foreach (TreeViewItemViewModel child in item.Items)
            {
                // Each descendant takes the changed item's state, whatever it held before.
                child.IsChecked = item.IsChecked;
                SetChildItemsStates(child);
            }
        }
    }
}
