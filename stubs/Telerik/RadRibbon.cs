// Stand-in for Telerik UI for WPF (third party that can't be had): RadRibbonView, the ribbon of the
// main window, as far as the program's window XAML uses it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The ribbon: a plain TabControl whose tabs hold the groups of buttons. While IsMinimized is
    /// set only the tab headers show; a double click on a tab header toggles it.
    /// </summary>
    public class RadRibbonView : TabControl
    {
        public static readonly DependencyProperty IsMinimizedProperty =
            DependencyProperty.Register("IsMinimized", typeof(bool), typeof(RadRibbonView),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RadRibbonView)d).ShowContent()));

        public bool IsMinimized
        {
            get { return (bool)GetValue(IsMinimizedProperty); }
            set { SetValue(IsMinimizedProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ShowContent();
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (ContainerFromElement(this, e.OriginalSource as DependencyObject) is TabItem)
            {
                IsMinimized = !IsMinimized;
            }
        }

        private void ShowContent()
        {
            if (GetTemplateChild("PART_SelectedContentHost") is UIElement content)
            {
                content.Visibility = IsMinimized ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
