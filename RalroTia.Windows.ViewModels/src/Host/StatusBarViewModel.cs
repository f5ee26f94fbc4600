using FentaVan.WPF.Controls;
using System;

namespace RalroTia.Windows.ViewModels.Host
{
  /// <summary>
  /// Status bar view model with no state yet; the service provider argument is accepted but not
  /// stored.
  /// </summary>
  public class StatusBarViewModel : AbstractViewModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="StatusBarViewModel"/> class.
    /// </summary>
    public StatusBarViewModel()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StatusBarViewModel"/> class.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    public StatusBarViewModel(IServiceProvider serviceProvider)
    {
    }
  }
}
