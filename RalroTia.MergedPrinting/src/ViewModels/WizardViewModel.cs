/*
 * Drives a wizard dialog whose pages are held in a collection view, here a single tree page. Back
 * and Next move the view's current item, each enabled by its can-execute check on CurrentPosition.
 * Next is shown only while another page exists, and a one-way binding keeps Ok's visibility
 * opposite to it. Finish looks up the Wizard window through the service provider, sets its dialog
 * result to true and closes it. The Cancel button carries only the IsCancel flag and has no
 * command.
 */
using FentaVan.Bindings.Storage;
using FentaVan.Extensions;
using FentaVan.WPF.Controls;
using FentaVan.Windows.ViewModels;
using RalroTia.Resources;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace RalroTia.Windows.ViewModels
{

    internal class WizardViewModel : AbstractControlViewModel
    {

        private readonly IServiceProvider m_serviceProvider;
        private readonly BindingCollection m_bindings;
        private readonly ICollectionView m_view;
        private readonly ButtonViewModel m_cancel;
        private readonly ButtonViewModel m_back;
        private readonly ButtonViewModel m_next;
        private readonly ButtonViewModel m_ok;

        public WizardViewModel()
        {
            m_bindings = new BindingCollection();
            // The service-provider constructor replaces this view; the commands read View each
            // time they run, so they act on the replacement.
            m_view = CollectionViewSource.GetDefaultView(new[]
            {
                new TreeViewModel()
            });
            m_cancel = new ButtonViewModel
            {
                Content = WizardResource.Cancel,
                IsCancel = true
            };
            m_back = new ButtonViewModel
            {
                Content = WizardResource.Back,
                Command = new DelegateCommand(NavigatePrevious, CanNavigatePrevious)
            };
            m_next = new ButtonViewModel
            {
                Content = WizardResource.Next,
                Command = new DelegateCommand(NavigateNext, CanNavigateNext)
            };
            m_ok = new ButtonViewModel
            {
                Content = WizardResource.Finished,
                IsDefault = true,
                Command = new DelegateCommand(Finish)
            };
            // The negating converter links Next.IsVisible and Ok.IsVisible so that exactly one of
            // them is visible.
            m_bindings.AddOneWay(() => Next.IsVisible, () => Ok.IsVisible, b => !b, false);
            // This forces an initial update so the relation holds before either value changes.
            foreach (var binding in m_bindings.Where(b => b.Mode == FentaVan.Bindings.BindingMode.OneWay))
            {
                binding.ForceTargetUpdate();
            }
        }

        public WizardViewModel(IServiceProvider serviceProvider) : this()
        {
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));
            m_view = CollectionViewSource.GetDefaultView(new[]
            {
                new TreeViewModel(serviceProvider)
            });
            m_view.CurrentChanged += new EventHandler(OnCurrentChanged);
            // The default view of a non-empty array already has a current item. For example, with
            // one page CurrentPosition is 0 and 0 < 1 - 1 is false, so Next is hidden and Ok is
            // shown.
            if (m_view.CurrentItem != null)
            {
                OnCurrentChanged(m_view, EventArgs.Empty);
            }
        }

        public String Title
        {
            get { return WizardResource.WizardTitel; }
        }

        public ICollectionView View
        {
            get { return m_view; }
        }

        public ButtonViewModel Cancel
        {
            get { return m_cancel; }
        }

        public ButtonViewModel Back
        {
            get { return m_back; }
        }

        public ButtonViewModel Next
        {
            get { return m_next; }
        }

        public ButtonViewModel Ok
        {
            get { return m_ok; }
        }

        private void OnCurrentChanged(Object sender, EventArgs e)
        {
            Next.IsVisible = CanNavigateNext(null);
        }

        private Boolean CanNavigatePrevious(Object parameter)
        {
            // Back is enabled only past the first page.
            return View.CurrentPosition > 0;
        }

        private void NavigatePrevious(Object parameter)
        {
            View.MoveCurrentToPrevious();
        }

        private Boolean CanNavigateNext(Object parameter)
        {
            // The view is enumerated on every call to count its pages. With 3 pages, position 1
            // gives 1 < 2, so Next is enabled; position 2 gives 2 < 2, so it is disabled.
            return View.CurrentPosition < View.Cast<Object>().Count() - 1;
        }

        private void NavigateNext(Object parameter)
        {
            View.MoveCurrentToNext();
        }

        private void Finish(Object parameter)
        {
            var wizard = m_serviceProvider.GetService<Wizard>();
            // If no Wizard is registered with the service provider, Finish does nothing.
            if (wizard != null)
            {
                wizard.DialogResult = true;
                wizard.Close();
            }
        }

    }

}
