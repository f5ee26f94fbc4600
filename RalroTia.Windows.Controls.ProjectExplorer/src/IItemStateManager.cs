/*
 * Extends the import wizard's state contract with a list of checked tree items and redeclares its
 * refresh method, so one public method can satisfy both.
 */
using System.Collections.Generic;
using RalroTia.Windows.Controls.ProjectExplorer.ImportWizard;

namespace RalroTia.Windows.Controls.ProjectExplorer
{
    internal interface IItemStateManager : ImportWizard.IItemStateManager
    {
        IList<TreeViewItemViewModel> CheckedItems { get; }

        void RefreshItemStates(TreeViewItemViewModel item);
    }
}
