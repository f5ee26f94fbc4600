/*
 * Abstract serializable class that lets subclasses raise PropertyChanged through a protected
 * helper method.
 */
using System;
using System.ComponentModel;

namespace RalroTia
{
    [Serializable]
    public abstract class AbstractNotifyPropertyChanged : INotifyPropertyChanged
    {
        /// <summary>
        /// Applies to the event's backing field, so subscribed handlers are left out when the
        /// object is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void firePropertyChangedEvent(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, args);
        }
    }
}
