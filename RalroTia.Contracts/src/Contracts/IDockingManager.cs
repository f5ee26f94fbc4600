/*
 * Holds the docking panes; the observable collection notifies views when panes are added or
 * removed.
 */
using System.Collections.ObjectModel;

namespace RalroTia.Contracts
{
	public interface IDockingManager
    {
        ObservableCollection<IDockingPaneViewModel> Panes { get; }
    }
}
