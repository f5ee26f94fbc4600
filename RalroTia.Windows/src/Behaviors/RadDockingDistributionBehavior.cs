/*
 * Gives the attached RadDocking control to the IDockingService found in the bound ServiceProvider,
 * as its DockSource. The hand-over is repeated on attach, on detach and whenever ServiceProvider
 * changes, so the service receives the control whichever of binding and attaching happens first.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using FentaVan.Extensions;
using RalroTia.Services;
using Telerik.Windows.Controls;

namespace RalroTia.Windows.Behaviors
{
    /// <summary>
    /// Hands the attached RadDocking control to the
    /// IDockingService of the ServiceProvider.
    /// </summary>
    public class RadDockingDistributionBehavior: Behavior<RadDocking>
    {
        public static readonly DependencyProperty ServiceProviderProperty =
           DependencyProperty.Register("ServiceProvider", typeof(IServiceProvider), typeof(RadDockingDistributionBehavior), new PropertyMetadata());

        public IServiceProvider ServiceProvider
        {
            get { return (IServiceProvider)GetValue(ServiceProviderProperty); }
            set { SetValue(ServiceProviderProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // If ServiceProvider is bound before the behavior is attached, AssociatedObject is
            // still null here, so DockSource is set to null until OnAttached runs.
            if (e.Property == ServiceProviderProperty)
            {
                InvalidateDistribution();
            }
            base.OnPropertyChanged(e);
        }

        protected override void OnAttached()
        {
            InvalidateDistribution();
            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            // AssociatedObject is still set at this point because base.OnDetaching runs
            // afterwards, so the control itself is passed rather than null.
            InvalidateDistribution();
            base.OnDetaching();
        }

        /// <summary>
        /// Does nothing when no provider is set or the provider has no IDockingService.
        /// </summary>
        private void InvalidateDistribution()
        {
            if (ServiceProvider != null)
            {
                var service = ServiceProvider.GetService<IDockingService>();
                if(service!=null)
                {
                    service.DockSource = AssociatedObject;
                }
            }
        }

    }
}
