// Stand-in for Telerik UI for WPF (third party that can't be had), written from RalroTia's callers:
// only what the parts in the build use.
using System.Windows;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The main window class of a ribbon application. RalroTia.Windows.Commands registers the application commands as
    /// class bindings on this type (<c>CommandManager.RegisterClassCommandBinding</c>), so it has to be
    /// a UIElement; a plain <see cref="Window"/> is all the program needs of it.
    /// </summary>
    public class RadRibbonWindow : Window
    {
    }
}
