/*
 * Provides attached properties that add or remove a TextBoxValueTypeOfBehavior in an element's
 * Interaction behaviors, so the behavior can be switched on and configured from a style setter.
 * Setting IsEnabled to true adds one configured with the current ValueType and with
 * HandlePreviewKeyDown off; setting it to false removes the existing one. A ValueType change is
 * pushed into a behavior that is already present. If ValueType is set before IsEnabled, the value
 * is read when the behavior is created. Only UIElements are handled.
 */
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using SellaVia.WPF.Controlls;
using SellaVia.WPF.Controlls.Behaviors;

namespace RalroTia.Windows.Behaviors
{
    public class TextBoxValueTypeOfStyleBehavior : DependencyObject
    {
        /// <summary>
        /// The callback runs only when the value actually changes, so setting false on an element
        /// that was never enabled does nothing.
        /// </summary>
        public static System.Windows.DependencyProperty IsEnabledProperty =
            System.Windows.DependencyProperty.RegisterAttached("IsEnabled",
             typeof(bool), typeof(TextBoxValueTypeOfStyleBehavior),
             new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsEnabledChanged)));

        public static bool GetIsEnabled(DependencyObject uie)
        {
            return (bool)uie.GetValue(TextBoxValueTypeOfStyleBehavior.IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject uie, bool value)
        {
            uie.SetValue(TextBoxValueTypeOfStyleBehavior.IsEnabledProperty, value);
        }


        public static System.Windows.DependencyProperty ValueTypeProperty =
            System.Windows.DependencyProperty.RegisterAttached("ValueType",
             typeof(ValueTypeOf), typeof(TextBoxValueTypeOfStyleBehavior),
             new FrameworkPropertyMetadata((ValueTypeOf)ValueTypeOf.Alphanum, new PropertyChangedCallback(OnValueTypeChanged)));

        public static ValueTypeOf GetValueType(DependencyObject uie)
        {
            return (ValueTypeOf)uie.GetValue(TextBoxValueTypeOfStyleBehavior.ValueTypeProperty);
        }

        public static void SetValueType(DependencyObject uie, ValueTypeOf value)
        {
            uie.SetValue(TextBoxValueTypeOfStyleBehavior.ValueTypeProperty, value);
        }

        private static void OnIsEnabledChanged(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
        {
            if (dpo is UIElement uie)
            {
                var behaviors = Interaction.GetBehaviors(uie);
                var originalBehavior = behaviors.OfType<SellaVia.WPF.Controlls.Behaviors.TextBoxValueTypeOfBehavior>().FirstOrDefault();
                // Only the first behavior of that type is considered. Enabling is skipped when one
                // already exists, so enabling twice does not add a duplicate.
                if ((bool)e.NewValue == false && originalBehavior != null)
                {
                    behaviors.Remove(originalBehavior);
                    return;
                }

                if ((bool)e.NewValue && originalBehavior == null)
                {
                    var behavior = new SellaVia.WPF.Controlls.Behaviors.TextBoxValueTypeOfBehavior { HandlePreviewKeyDown = false,ValueType= GetValueType(dpo) };
                    behaviors.Add(behavior);
                }
            }
        }

        /// <summary>
        /// With no behavior present the new value is not applied here, but OnIsEnabledChanged reads
        /// it later when it creates the behavior.
        /// </summary>
        private static void OnValueTypeChanged(DependencyObject dpo, DependencyPropertyChangedEventArgs e)
        {
            if (dpo is UIElement uie)
            {
                var behavior = Interaction.GetBehaviors(uie).OfType<SellaVia.WPF.Controlls.Behaviors.TextBoxValueTypeOfBehavior>().FirstOrDefault();
                if(behavior!=null)
                {
                    behavior.ValueType = (ValueTypeOf)e.NewValue;
                }
            }
        }
    }
}
