// Stand-in for System.Windows.Interactivity (Blend SDK behaviours), written from RalroTia.Graphic3D's and RalroTia.Windows's callers:
// only what they use.
using System;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A piece of behaviour attached to one element of type T. It is a Freezable, so its dependency
    /// properties report their changes through OnPropertyChanged.
    /// </summary>
    public abstract class Behavior<T> : Freezable, IAttachedObject
        where T : DependencyObject
    {
        DependencyObject IAttachedObject.AssociatedObject => AssociatedObject;

        protected T AssociatedObject { get; private set; }

        /// <summary>
        /// Attaches the behaviour to the element; a behaviour belongs to one element at a time.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
            {
                return;
            }

            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }

            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
