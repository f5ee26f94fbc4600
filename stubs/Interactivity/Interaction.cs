// Stand-in for System.Windows.Interactivity (Blend SDK behaviours): Interaction.GetBehaviors and the
// BehaviorCollection it returns, which RalroTia.Windows's TextBoxValueTypeOfStyleBehavior adds to and removes from and
// RalroTia.Graphic3D's viewport XAML fills.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Something that can be attached to one element at a time.
    /// </summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    /// <summary>
    /// The behaviours of one element: a behaviour added is attached to the element, one removed is
    /// detached from it. As the real one, it is a Freezable collection held in a property of the
    /// element, so its behaviours take the element as their inheritance context and bindings on
    /// their properties find the element's DataContext.
    /// </summary>
    public class BehaviorCollection : FreezableCollection<Freezable>
    {
        private readonly DependencyObject m_owner;
        private readonly List<IAttachedObject> m_attached = new List<IAttachedObject>();

        internal BehaviorCollection(DependencyObject owner)
        {
            m_owner = owner;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// Clear names no old items, so the behaviours held are compared with those attached.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (IAttachedObject item in m_attached.Except(this.OfType<IAttachedObject>()).ToList())
            {
                m_attached.Remove(item);
                item.Detach();
            }
            foreach (IAttachedObject item in this.OfType<IAttachedObject>().Except(m_attached).ToList())
            {
                m_attached.Add(item);
                item.Attach(m_owner);
            }
        }
    }

    /// <summary>
    /// Holds the behaviours of elements in an attached property; the collection of an element is
    /// made the first time it is asked for.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
