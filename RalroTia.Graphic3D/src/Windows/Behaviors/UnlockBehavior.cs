/*
 * Passes SerialNumber to the viewport layout's Unlock when the behavior attaches and again
 * whenever SerialNumber changes, so the order of binding and attachment does not matter. Before
 * attachment, changes do nothing.
 */
using RalroTia.Windows.Controls;
using System.Windows;
using System.Windows.Interactivity;

namespace RalroTia.Windows.Behaviors
{
    internal class UnlockBehavior : Behavior<View3DViewportLayout>
    {
        public static readonly DependencyProperty SerialNumberProperty = DependencyProperty.Register("SerialNumber", typeof(string), typeof(UnlockBehavior), new PropertyMetadata(null));

        public UnlockBehavior()
        {
        }

        public string SerialNumber
        {
            get { return (string)GetValue(SerialNumberProperty); }
            set { SetValue(SerialNumberProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == SerialNumberProperty)
            {
                TryUnlock();
            }
            base.OnPropertyChanged(e);
        }

        protected override void OnAttached()
        {
            // If SerialNumber has not been set yet, Unlock receives its default of null here and
            // is called again once the value arrives.
            TryUnlock();
            base.OnAttached();
        }

        private void TryUnlock()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Unlock(SerialNumber);
            }
        }
    }
}
