/*
 * A control view model with no state or behavior beyond its base AbstractControlViewModel.
 */
using FentaVan.Windows.ViewModels;

using IList = System.Collections.IList;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ComponentViewModel : AbstractControlViewModel
    {
        public ComponentViewModel()
        {
        }
    }
}
