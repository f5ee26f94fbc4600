/*
 * Shows a dialog view model modally and returns its nullable result.
 */
namespace RalroTia.Windows.ViewModels
{
	public interface IDialogHelper
	{
		bool? ShowModal(IDialogViewModel viewModel);
	}
}
