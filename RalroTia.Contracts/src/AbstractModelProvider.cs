/*
 * Holds one model value of type T and raises a change notification for Model whenever a different
 * instance is assigned. Two flags let handlers and subclasses see how far the assignment has got.
 */
using FentaVan.Extensions;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace RalroTia
{
    public abstract class AbstractModelProvider<T> : AbstractNotifyPropertyChanged
    {
        public AbstractModelProvider()
        {

        }

        /// <summary>
        /// Built once per closed type T from a lambda that selects Model, then reused for every
        /// notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_modelArgs = ((Expression<Func<AbstractModelProvider<T>, object>>)(o => o.Model)).CreatePropertyChangedArgs();
        private T m_model;

        public virtual T Model 
        {
            get { return m_model; }
            set
            {
                // The comparison is by reference, so assigning the same instance again, or null
                // over null, raises nothing.
                if (!ReferenceEquals(m_model, value))
                {
                    IsModelChanging = true;
                    IsModelChangeFired = false;
                    m_model = value;
                    IsModelChanging = false;
                    //This will fire events for any bindings that are bound to this provider
                    firePropertyChangedEvent(m_modelArgs);
                    // IsModelChangeFired is false for the whole firePropertyChangedEvent call, and
                    // turns true only after that call returns.
                    IsModelChangeFired = true;
                }
            }
        }

        public bool IsModelChanging { get; protected set; }
        public bool IsModelChangeFired { get; protected set; }
    }


    public class SimpleModelProvider<T> : AbstractModelProvider<T>
    { }
}
