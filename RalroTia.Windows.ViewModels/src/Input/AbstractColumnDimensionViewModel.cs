using System.ComponentModel;
using System.Linq.Expressions;

using FentaVan.Extensions;

using RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    /// <summary>
    /// Abstract column dimension view model, implemeting dimensions property
    /// </summary>
    public class AbstractColumnDimensionViewModel : AbstractBindableViewModel
    {
        /// <summary>
        /// Dimensions property backing field
        /// </summary>
        private IColumnDimensions m_dimensions;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractColumnDimensionViewModel"/> class.
        /// </summary>
        public AbstractColumnDimensionViewModel()
        { }

        /// <summary>
        /// Basic column dimensions
        /// </summary>
        public IColumnDimensions Dimensions
        {
            // Returns the stored object unchanged, whatever its concrete type; the generic
            // subclass narrows it.
            get { return m_dimensions; }
            set
            {
                // Reference comparison, so assigning the same instance again raises no
                // notification, while an equal but distinct instance does.
                if (m_dimensions != value)
                {
                    m_dimensions = value;
                    firePropertyChangedEvent(m_dimensionsArgs);
                }
            }
        }

        /// <summary>
        /// PropertyChangedEventArgs of <see cref="Dimensions"/>
        /// </summary>
        protected static readonly PropertyChangedEventArgs m_dimensionsArgs = EventExtensions.CreatePropertyChangedArgs<AbstractColumnDimensionViewModel>(o => o.Dimensions);
    }

    /// <summary>
    /// Generic basic column dimension input
    /// </summary>
    /// <typeparam name="T">IColumnDimensions derived interface</typeparam>
    public class AbstractColumnDimensionViewModel<T> : AbstractColumnDimensionViewModel
        where T : class, IColumnDimensions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractColumnDimensionViewModel{T}"/> class.
        /// </summary>
        public AbstractColumnDimensionViewModel()
        { }

        /// <summary>
        /// Specialized <see cref="AbstractColumnDimensionViewModel.Dimensions"/> property
        /// </summary>
        public new T Dimensions
        {
            // Yields null when the stored dimensions do not implement T, for example when they
            // were set through the non-generic base property.
            get { return base.Dimensions as T; }
            // Stores through the base setter so both the generic and the non-generic property
            // share one backing field and one change notification.
            set { base.Dimensions = value; }
        }
    }
}
