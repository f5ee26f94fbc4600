// Stand-in for System.Windows.Interactivity (Blend SDK behaviours): Interaction.GetBehaviors and the
// BehaviorCollection it returns, which 026's TextBoxValueTypeOfStyleBehavior adds to and removes from.
using System.Collections.ObjectModel;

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
    /// detached from it.
    /// </summary>
    public class BehaviorCollection : Collection<IAttachedObject>
    {
        private readonly DependencyObject m_owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            m_owner = owner;
        }

        protected override void InsertItem(int index, IAttachedObject item)
        {
            base.InsertItem(index, item);
            item.Attach(m_owner);
        }

        protected override void SetItem(int index, IAttachedObject item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(m_owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (IAttachedObject item in this)
            {
                item.Detach();
            }
            base.ClearItems();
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
