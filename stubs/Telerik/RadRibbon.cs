// Stand-in for Telerik UI for WPF (third party that can't be had): RadRibbonView, the ribbon of the
// main window, as far as the program's window XAML uses it.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The ribbon: a plain TabControl whose tabs hold the groups of buttons. IsMinimized is kept,
    /// not shown.
    /// </summary>
    public class RadRibbonView : TabControl
    {
        public static readonly DependencyProperty IsMinimizedProperty =
            DependencyProperty.Register("IsMinimized", typeof(bool), typeof(RadRibbonView));

        public bool IsMinimized
        {
            get { return (bool)GetValue(IsMinimizedProperty); }
            set { SetValue(IsMinimizedProperty, value); }
        }
    }
}
