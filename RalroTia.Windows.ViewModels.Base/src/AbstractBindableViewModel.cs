/*
 * Gives subclasses a BindingCollection. It is created empty here, and subclass constructors
 * register links between their own properties in it.
 */
using System.Linq.Expressions;
using FentaVan.Bindings.Storage;
using FentaVan.Extensions;
using FentaVan.Formula;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels
{
    public abstract class AbstractBindableViewModel : AbstractControlViewModel
    {
        protected readonly BindingCollection m_bindings;

        public AbstractBindableViewModel()
        {
            m_bindings = new BindingCollection();
        }
    }
}
