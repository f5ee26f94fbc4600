/*
 * Declares one operation, RefreshItemStates, taking a TreeViewItemViewModel.
 */
using RalroTia.PartsList.ViewModel;

namespace RalroTia.PartsList.Interfaces
{
	interface IItemStateManager
    {
        void RefreshItemStates(TreeViewItemViewModel item);
    }
}
