/*
 * Drives a wizard of tab pages for editing one position: column, three region-specific slab pages,
 * reinforcement, loading, openings and a final page. Back and Next move the tab view's current
 * item; Design, when a calculation service exists, starts a calculation on the current position.
 * Assigning Position hands the same object to every page and to Design's command parameter. The
 * service-provider constructor first runs the parameterless one, then rebuilds the page list and
 * adds bindings to the view controller and value service. Slab page visibility follows the
 * position's design code.
 */
using FentaVan.Bindings.Storage;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using FentaVan.WPF.Controls;
using RalroTia.Contracts;
using RalroTia.Services;
using System;
using System.ComponentModel;
using System.Linq;

namespace RalroTia.Windows.ViewModels.Input
{
    public class PositionViewModel : AbstractTabControlViewModel
    {
        private readonly IServiceProvider m_serviceProvider;
        private ButtonViewModel m_back;
        private ButtonViewModel m_design;
        private ButtonViewModel m_next;
        private IPosition m_position;
        /// <summary>
        /// Owned here rather than inherited, holding the design-code, view-controller and
        /// concrete-grade bindings.
        /// </summary>
        private readonly BindingCollection m_bindings = new BindingCollection();

        /// <summary>
        /// Without a service provider, Loading and RalroTia are built without services and no
        /// Calculate button exists.
        /// </summary>
        public PositionViewModel()
        {
            // Every page is created once here; the service constructor replaces only Loading and
            // RalroTia.
            Column = new ColumnViewModel();
            Slab = new SlabViewModel();
            AustraliaSlab = new AustraliaSlabViewModel();
            UnitedStatesSlab = new UnitedStatesSlabViewModel();
            Reinforcement = new ReinforcementViewModel();
            Loading = new LoadingViewModel();
            Openings = new OpeningsViewModel();
            RalroTia = new RalroTiaViewModel();

           Items.Add(Column);
           Items.Add(Slab);
           Items.Add(AustraliaSlab);
           Items.Add(UnitedStatesSlab);
           Items.Add(Reinforcement);
           Items.Add(Loading);
           Items.Add(Openings);
           Items.Add(RalroTia);
            // Selects the first page so Back starts disabled.
            View.MoveCurrentToFirst();

            Back = new ButtonViewModel()
            {
                Content = "Back",
                Command = new DelegateCommand(p => MoveBack(p), p => CanMoveBack(p))
            };

            Next = new ButtonViewModel()
            {
                Content = "Next",
                Command = new DelegateCommand(p => MoveNext(p), p => CanMoveNext(p))
            };

            // Of the slab pages only the one of the position's design code is shown.
            m_bindings.AddOneWay(() => Position.DesignCode, () => Slab.IsVisible, code => code == EDesignCode.EC2UK, false);
            // The default false keeps a slab page hidden when no design code can be read, e.g.
            // before any position is set.
            m_bindings.AddOneWay(() => Position.DesignCode, () => AustraliaSlab.IsVisible, code => code == EDesignCode.AS3600, false);
            m_bindings.AddOneWay(() => Position.DesignCode, () => UnitedStatesSlab.IsVisible, code => code == EDesignCode.ACI318, false);
        }
        public PositionViewModel(IServiceProvider serviceProvider)
            : this()
        {
            // Runs after the parameterless constructor, so the Back, Next and visibility bindings
            // already exist.
            m_serviceProvider = serviceProvider.ThrowIfNull("serviceProvider");

            // The pages from the parameterless constructor are removed so the service-backed
            // Loading and RalroTia replace them and the slab pages come right after the column.
            Items.Clear();
            Loading = new LoadingViewModel(serviceProvider);
            // Assigning get-only properties is allowed inside a constructor; the old instances
            // built by this() are dropped with the cleared list.
            RalroTia = new RalroTiaViewModel(serviceProvider);

            Items.Add(Column);
            Items.Add(AustraliaSlab);
            Items.Add(UnitedStatesSlab);
            Items.Add(Slab);

            Items.Add(Reinforcement);

            Items.Add(Loading);

            Items.Add(Openings);
            
            Items.Add(RalroTia);
            // Reselected because clearing and refilling Items moves the view's current item.
            View.MoveCurrentToFirst();

            // Every service is optional; without a calculation service Design stays null, and the
            // Position setter skips it.
            var calculationService = m_serviceProvider.GetService<ICalculationService>();
            if (calculationService != null)
            {
                Design = new ButtonViewModel()
                {
                    Content = "calculate",
                    Command = new DelegateCommand(p => calculationService.Start(p as IPosition), p => ((p is IPosition) && p != null))
                };
            }

            // The pages show the view controller's model while it is a position.
            var viewController = m_serviceProvider.GetService<IViewController>();
            if (viewController != null)
            {
                // ForceTargetUpdate pushes the current model at once; a model that is not an
                // IPosition sets Position to null.
                m_bindings.AddOneWay(() => viewController.Model, () => Position, model => model as IPosition).ForceTargetUpdate();
            }

            // The concrete grades offered follow the region.
            var valueService = m_serviceProvider.GetService<IValueProviderService>();
            if (valueService != null)
            {
                // Only the Slab page's concrete grade list is filled from
                // PositionValues.Concretes.
                m_bindings.AddOneWay(() => valueService.PositionValues.Concretes, () => Slab.ConcreteGrade.Content.Items).ForceTargetUpdate();
            }

        }

        private static readonly PropertyChangedEventArgs m_positionArgs = EventExtensions.CreatePropertyChangedArgs<PositionViewModel>(o => o.Position);
        /// <summary>
        /// The position every page is bound to; Design calculates it.
        /// </summary>
        public IPosition Position
        {
            get
            {
                return m_position;
            }
            set
            {
                // Every page is updated before PropertyChanged is raised, so listeners already see
                // the pages on the new position; Design.CommandParameter is updated too, so
                // calculate runs on this position.
                if (m_position != value)
                {
                    m_position = value;
                    Column.Position = value;
                    Slab.Position = value;
                    AustraliaSlab.Position = value;
                    UnitedStatesSlab.Position = value;
                    Reinforcement.Position = value;
                    Loading.Position = value;
                    Openings.Position = value;
                    RalroTia.Position = value;
                    if (Design != null)
                    {
                        Design.CommandParameter = value;
                    }
                    firePropertyChangedEvent(m_positionArgs);
                }
            }
        }

        public ColumnViewModel Column { get; }

        public SlabViewModel Slab { get; }

        public AustraliaSlabViewModel AustraliaSlab { get; }
        public UnitedStatesSlabViewModel UnitedStatesSlab { get; }

        public ReinforcementViewModel Reinforcement { get; }

        public LoadingViewModel Loading { get; }

        public OpeningsViewModel Openings { get; }

        public RalroTiaViewModel RalroTia { get; }

        private static readonly PropertyChangedEventArgs m_backArgs = EventExtensions.CreatePropertyChangedArgs<PositionViewModel>(o => o.Back);
        public ButtonViewModel Back
        {
            get
            {
                return m_back;
            }
            set
            {
                if (m_back != value)
                {
                    m_back = value;
                    firePropertyChangedEvent(m_backArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs m_designArgs = EventExtensions.CreatePropertyChangedArgs<PositionViewModel>(o => o.Design);
        public ButtonViewModel Design
        {
            get
            {
                return m_design;
            }
            set
            {
                if (m_design != value)
                {
                    m_design = value;
                    firePropertyChangedEvent(m_designArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs m_nextArgs = EventExtensions.CreatePropertyChangedArgs<PositionViewModel>(o => o.Next);
        public ButtonViewModel Next
        {
            get
            {
                return m_next;
            }
            set
            {
                if (m_next != value)
                {
                    m_next = value;
                    firePropertyChangedEvent(m_nextArgs);
                }
            }
        }

        protected bool CanMoveBack(object parameter)
        {
            // CurrentPosition is the zero-based index of the selected page; Back is disabled on
            // the first.
            return View.CurrentPosition > 0;
        }

        protected void MoveBack(object parameter)
        {
            View.MoveCurrentToPrevious();
        }

        protected bool CanMoveNext(object parameter)
        {
            // Enabled while the index is below the last one, e.g. with 8 pages Next works on
            // indexes 0 to 6.
            return View.CurrentPosition < View.Cast<ITabItemViewModel>().Count() - 1;
        }

        protected void MoveNext(object parameter)
        {
            View.MoveCurrentToNext();
        }
    }
}
