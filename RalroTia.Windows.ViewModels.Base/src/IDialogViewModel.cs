using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
	public interface IDialogViewModel : IControlViewModel
	{
        /// <summary>
        /// Gets the title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the dialog result.
        /// </summary>
        bool? DialogResult { get; }
	}
}
