// Stand-in for Telerik UI for WPF (third party that can't be had): RadDocking, the docking host of the
// main window, which RalroTia.Windows's RadDockingDistributionBehavior hands to IDockingService.DockSource.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The control the panes of the main window dock into. The stand-in is a plain ContentControl:
    /// it docks nothing and shows its content only.
    /// </summary>
    public class RadDocking : ContentControl
    {
    }
}
