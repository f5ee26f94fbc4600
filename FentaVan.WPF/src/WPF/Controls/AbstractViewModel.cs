using System;
using System.ComponentModel;

namespace FentaVan.WPF.Controls
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged with the view model as the sender.
    /// Derived classes keep one cached event args per property (built with
    /// EventExtensions.CreatePropertyChangedArgs) and pass it to <see cref="firePropertyChangedEvent"/>.
    /// </summary>
    public abstract class AbstractViewModel : IViewModel
    {
        protected AbstractViewModel()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the property the args name.
        /// </summary>
        protected void firePropertyChangedEvent(PropertyChangedEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
