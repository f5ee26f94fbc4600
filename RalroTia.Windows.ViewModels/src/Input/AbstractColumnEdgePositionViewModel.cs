/*
 * Abstract view model that holds a column's location, shape and edge position, and raises a
 * property-changed notification only when one of them gets a different value. It also owns a
 * binding collection for subclasses to fill. Dispose tears down the bindings that implement
 * IDisposable, and only the first call does any work.
 */
namespace RalroTia.Windows.ViewModels.Input
{
    using FentaVan.Bindings;
    using FentaVan.Bindings.Storage;
    using FentaVan.Extensions;
    using FentaVan.Windows.ViewModels;
    using RalroTia.Contracts;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public abstract class AbstractColumnEdgePositionViewModel
        : AbstractControlViewModel,
          IColumnEdgePositionViewModel
    {
        /// <summary>
        /// The collection is created here in the base constructor, so it already exists when
        /// subclass constructors run and add their bindings.
        /// </summary>
        public AbstractColumnEdgePositionViewModel()
            : base()
        {
            m_bindings = new BindingCollection();
        }

        public EColumnLocation Location
        {
            get => m_location;
            set
            {
                // The enum values are compared by value, so assigning the current value again
                // raises no event.
                if (!object.Equals(m_location, value))
                {
                    m_location = value;
                    firePropertyChangedEvent(m_locationArgs);
                }
            }
        }

        public EColumnShape Shape
        {
            get => m_shape;
            set
            {
                if (!object.Equals(m_shape, value))
                {
                    m_shape = value;
                    firePropertyChangedEvent(m_shapeArgs);
                }
            }
        }

        public EColumnEdge EdgePosition
        {
            get => m_edgePosition;
            set
            {
                if (!object.Equals(m_edgePosition, value))
                {
                    m_edgePosition = value;
                    firePropertyChangedEvent(m_edgePositionArgs);
                }
            }
        }

        /// <summary>
        /// Set after the first Dispose(bool) call, so any later call does nothing.
        /// </summary>
        private bool disposedValue;
        public void Dispose()
        {
            // Không thay đổi mã ở đây. Đặt mã dọn dẹp vào phương thức 'Dispose(bool disposing)'
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // ToList takes a snapshot so that the loop can remove items from m_bindings
                    // while it runs. Bindings that do not implement IDisposable are left in the
                    // collection.
                    foreach (var item in m_bindings.OfType<IDisposable>().ToList())
                    {
                        item.Dispose();
                        m_bindings.Remove((IBindingNode)item);
                    }
                }

                // This is set even when disposing is false, so a later call with true will not
                // dispose the bindings.
                disposedValue = true;
            }
        }

        /// <summary>
        /// These arguments are static and shared by every instance, so each change notification
        /// reuses them instead of allocating new ones.
        /// </summary>
        protected static readonly PropertyChangedEventArgs m_locationArgs = EventExtensions.CreatePropertyChangedArgs<AbstractColumnEdgePositionViewModel>(o => o.Location);

        protected static readonly PropertyChangedEventArgs m_shapeArgs = EventExtensions.CreatePropertyChangedArgs<AbstractColumnEdgePositionViewModel>(o => o.Shape);

        protected static readonly PropertyChangedEventArgs m_edgePositionArgs = EventExtensions.CreatePropertyChangedArgs<AbstractColumnEdgePositionViewModel>(o => o.EdgePosition);

        private EColumnLocation m_location;
        private EColumnShape m_shape;
        private EColumnEdge m_edgePosition;

        protected readonly BindingCollection m_bindings;
    }
}
