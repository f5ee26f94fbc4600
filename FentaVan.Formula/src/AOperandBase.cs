using System;
using System.ComponentModel;

namespace FentaVan.Formula
{
    /// <summary>
    /// Base for all operands; subclasses call firePropertyChanged to notify listeners.
    /// </summary>
    public abstract class AOperandBase : INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// To listen to Property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public AOperandBase()
        {
        }
        #endregion Constructors

        #region Events
        /// <summary>
        /// Raises change event for a certain property
        /// </summary>
        protected void firePropertyChanged(String propertyName)
        {
            firePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises change event for a certain property with EventArgs
        /// </summary>
        protected void firePropertyChanged(PropertyChangedEventArgs args)
        {
            // Copy to a local first so a listener unsubscribing on another thread between the null
            // check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler hdlr = PropertyChanged;
            if (hdlr != null)
            {
                hdlr(this, args);
            }
        }
        #endregion Events
    }
}
