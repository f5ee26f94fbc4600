/*
 * Redraws the viewport and fits the view to its content when the viewport raises Loaded. It
 * subscribes on attach and unsubscribes on detach.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using RalroTia.Windows.Controls;

namespace RalroTia.Windows.Behaviors
{
    class LoadedBehavior : Behavior<View3DViewportLayout>
    {
        public LoadedBehavior()
        {
        }

        protected override void OnAttached()
        {
            AssociatedObject.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(OnLoaded));
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.RemoveHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(OnLoaded));
            base.OnDetaching();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Exceptions from Invalidate or ZoomFit are written to standard error and do not
            // propagate out of the Loaded handler.
            try
            {
                if (this.AssociatedObject != null)
                {
                    AssociatedObject.Invalidate();
                    AssociatedObject.ZoomFit();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }
    }
}
