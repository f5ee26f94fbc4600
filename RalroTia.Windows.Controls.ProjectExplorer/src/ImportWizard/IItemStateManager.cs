/*
 * Declares a single method that refreshes check states starting from a given tree item.
 */
namespace RalroTia.Windows.Controls.ProjectExplorer.ImportWizard
{
    interface IItemStateManager
    {
        void RefreshItemStates(TreeViewItemViewModel item);
    }
}
