using System.ComponentModel;
using System.Windows;

namespace RalroTia.Windows.ViewModels
{
	/// <summary>
	/// Shows a dialog view model in a modal window over the main window. The window's content is
	/// the view model, which the application's DataTemplates show; it closes when the view model
	/// sets its DialogResult, or by its close button.
	/// </summary>
	public class DialogHelper : IDialogHelper
	{
		public bool? ShowModal(IDialogViewModel viewModel)
		{
			var window = new Window
			{
				Content = viewModel,
				Title = viewModel.Title,
				SizeToContent = SizeToContent.WidthAndHeight,
				ResizeMode = ResizeMode.NoResize,
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				ShowInTaskbar = false
			};
			// Only a window already shown can own the dialog.
			Window owner = Application.Current?.MainWindow;
			if (owner != null && owner.IsVisible)
			{
				window.Owner = owner;
			}

			PropertyChangedEventHandler onChanged = (sender, e) =>
			{
				if (e.PropertyName == nameof(IDialogViewModel.DialogResult) && viewModel.DialogResult.HasValue && window.IsVisible)
				{
					window.DialogResult = viewModel.DialogResult;
				}
			};
			viewModel.PropertyChanged += onChanged;
			try
			{
				window.ShowDialog();
			}
			finally
			{
				viewModel.PropertyChanged -= onChanged;
			}
			return viewModel.DialogResult;
		}
	}
}
