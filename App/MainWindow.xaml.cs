using RalroTia.Windows.ViewModels.Host;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Telerik.Windows.Controls;

namespace RalroTia
{
    /// <summary>
    /// The main window. Its DataContext is the MainWindowViewModel, whose ClosingCommand decides
    /// on the close with the window's CancelEventArgs.
    /// </summary>
    public partial class MainWindow : RadRibbonWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private MainWindowViewModel ViewModel => (MainWindowViewModel)DataContext;

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            ViewModel.ClosingCommand.Execute(e);
        }

        private void OnBackstageClick(object sender, RoutedEventArgs e)
        {
            ViewModel.Content.MainMenu.IsBackstageOpen = false;
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.AbsoluteUri);
        }
    }
}
