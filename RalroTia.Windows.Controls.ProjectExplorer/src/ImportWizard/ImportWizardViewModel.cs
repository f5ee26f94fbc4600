/*
 * Backs the import dialog by wrapping the given structure component in a tree view model. On
 * confirm it prunes every unchecked node from both the tree and the element hierarchy, then adds
 * each remaining child of the first root node to the target structure data and closes with a true
 * result. Cancel only sets the result to false. Both commands expect the window as their
 * parameter.
 */
using SellaVia.Data;
using SellaVia.WPF.Controlls;
using RalroTia.Windows.Controls.ProjectExplorer.Properties;
using System.Windows;
using System.Windows.Controls;

namespace RalroTia.Windows.Controls.ProjectExplorer.ImportWizard
{
    internal class ImportWizardViewModel
    {
        public ImportWizardViewModel(StructureComponent structureComponent, StructureData structureData)
        {
            TreeViewDataContext = new TreeViewViewModel(structureComponent);

            OkCommand = new DelegateCommand(p =>
            {
                // Pruning must run first so that unchecked subtrees are never passed to
                // AddElement; only the first root node is processed.
                DeleteUnselectedItems(TreeViewDataContext.Items[0]);

                foreach (var item in TreeViewDataContext.Items[0].Items)
                {
                    StructureElement element = item.Element as StructureElement;

                    structureData.AddElement(element, false);
                }
                (p as Window).DialogResult = true;
            });

            CancelCommand = new DelegateCommand(p =>
            {
                (p as Window).DialogResult = false;
            });
        }

        public DelegateCommand OkCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        public string Cancel_Description { get => Resources.Cancel; }
        public string OK_Description { get => Resources.DoImport; }
        public string Title { get => Resources.Import; }
        public TreeViewViewModel TreeViewDataContext { get; private set; }


        /// <summary>
        /// Walks the children from last to first so that removing index i leaves the unvisited
        /// lower indices in place. A child checked false is detached from its element's parent list
        /// and from the tree, and its subtree is skipped. A child that is true or null (mixed) is
        /// searched further if it has children. For example, with children [A true, B false, C
        /// null], C is searched first, then B is removed, then A is searched.
        /// </summary>
        void DeleteUnselectedItems(TreeViewItemViewModel item)
        {
            for (int i = item.Items.Count - 1; i >= 0; i--)
            {
                if (item.Items[i].IsChecked.HasValue == true)
                {
                    if (item.Items[i].IsChecked.Value == false)
                    {
                        StructureElement element = item.Items[i].Element as StructureElement;

                        element.Parent?.List?.Remove(element);

                        item.Items.Remove(item.Items[i]);
                        continue;
                    }
                }
                if (item.Items[i].Items.Count > 0)
                {
                    DeleteUnselectedItems(item.Items[i]);
                }
            }
        }
    }
}
