/*
 * Shows the rectangular and circular openings of a Position as two editable lists on a tab. Two
 * bindings copy the Position's opening collections into RectangularSource and CircularSource. A
 * change to either source forces its source binding to refresh, and the binding's converter wraps
 * the collection in a new ObservableViewModelCollection that builds rows with Create and matches
 * them with Equals. The list setters detach the previous wrapper and keep row numbers current. The
 * Add, Remove and Clear buttons change the source collections directly, and Unit is pushed by
 * bindings into every column header and every row.
 */
using FentaVan.Bindings;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using FentaVan.WPF.Controls;
using SellaVia.Measurement;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace RalroTia.Windows.ViewModels.Input
{
    public class OpeningsViewModel : AbstractBindableViewModel, ITabItemViewModel
    {
        /// <summary>
        /// Event args are built once per property from the property expression, so each setter
        /// raises a cached instance instead of allocating one per change.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_headerArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.Header);
        private static readonly PropertyChangedEventArgs m_positionArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.Position);
        /// <summary>
        /// Unlike the others, this one is protected, so derived classes can raise Unit changes with
        /// the same instance.
        /// </summary>
        protected static readonly PropertyChangedEventArgs m_unitArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.Unit);
        private static readonly PropertyChangedEventArgs m_rectangularSourceArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.RectangularSource);
        private static readonly PropertyChangedEventArgs m_circularSourceArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.CircularSource);
        private static readonly PropertyChangedEventArgs m_rectangularOpeningsArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.RectangularOpenings);
        private static readonly PropertyChangedEventArgs m_circularOpeningsArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.CircularOpenings);
        private static readonly PropertyChangedEventArgs m_addRectangularArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.AddRectangular);
        private static readonly PropertyChangedEventArgs m_removeRectangularArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.RemoveRectangular);
        private static readonly PropertyChangedEventArgs m_clearRectangularArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.ClearRectangular);
        private static readonly PropertyChangedEventArgs m_addCircularArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.AddCircular);
        private static readonly PropertyChangedEventArgs m_removeCircularArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.RemoveCircular);
        private static readonly PropertyChangedEventArgs m_clearCircularArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.ClearCircular);
        private static readonly PropertyChangedEventArgs m_centerXColumnHeaderArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.CenterXColumnHeader);
        private static readonly PropertyChangedEventArgs m_centerYColumnHeaderArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.CenterYColumnHeader);
        private static readonly PropertyChangedEventArgs m_widthColumnHeaderArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.WidthColumnHeader);
        private static readonly PropertyChangedEventArgs m_heightColumnHeaderArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.HeightColumnHeader);
        private static readonly PropertyChangedEventArgs m_diameterColumnHeaderArgs = EventExtensions.CreatePropertyChangedArgs<OpeningsViewModel>(o => o.DiameterColumnHeader);

        private string m_header = string.Empty;
        private MeasurementUnit<Linear> m_unit;
        private IOpeningCollection<IRectangularOpening> m_rectangularSource;
        private IOpeningCollection<ICircularOpening> m_circularSource;
        private ObservableViewModelCollection<RectangularOpeningViewModel, IRectangularOpening> m_rectangularOpenings;
        private ObservableViewModelCollection<CircularOpeningViewModel, ICircularOpening> m_circularOpenings;
        private ButtonViewModel m_addRectangular;
        private ButtonViewModel m_removeRectangular;
        private ButtonViewModel m_clearRectangular;
        private ButtonViewModel m_addCircular;
        private ButtonViewModel m_removeCircular;
        private ButtonViewModel m_clearCircular;
        private HeaderViewModel m_centerXColumnHeader;
        private HeaderViewModel m_centerYColumnHeader;
        private HeaderViewModel m_widthColumnHeader;
        private HeaderViewModel m_heightColumnHeader;
        private HeaderViewModel m_diameterColumnHeader;
        /// <summary>
        /// Kept so the property-changed handlers added in the constructor can call
        /// ForceTargetUpdate on these two bindings.
        /// </summary>
        private IBindingNode m_rectangularSourceBinding;
        private IBindingNode m_circularSourceBinding;
        private IPosition m_position;
       
        public OpeningsViewModel()
        {
            Header = "Openings";

            // Set before the column headers are created so that CreateHeader receives millimetres
            // as the starting unit.
            Unit = Linear.mm;

            // Mode applies to the bindings added from here on, until it is switched again.
            m_bindings.NewBindingMode = BindingMode.OneWay;

            // The converter builds a new wrapper for every source value it gets. The factory
            // receives the Create and Equals overloads, chosen by type, so each rectangular
            // opening gets a RectangularOpeningViewModel and existing rows are matched to models
            // by reference.
            m_rectangularSourceBinding = m_bindings.AddOneWay(() => RectangularSource, () => RectangularOpenings,
                                                 model =>
                                                 new ObservableViewModelCollection<RectangularOpeningViewModel, IRectangularOpening>(model,
                                                         new ObservableViewModelCollectionFactory<RectangularOpeningViewModel, IRectangularOpening>(Create, Equals)));

            m_circularSourceBinding = m_bindings.AddOneWay(() => CircularSource, () => CircularOpenings,
                                         model =>
                                         new ObservableViewModelCollection<CircularOpeningViewModel, ICircularOpening>(model,
                                                 new ObservableViewModelCollectionFactory<CircularOpeningViewModel, ICircularOpening>(Create, Equals)));
                                         

            // Bindings added after this point use OneTime mode, until it is set back to OneWay
            // just before the Position bindings.
            m_bindings.NewBindingMode = BindingMode.OneTime;

            // Add and Clear take no can-execute predicate; only the Remove commands are gated.
            AddRectangular = new ButtonViewModel
            {
                Content = "Add",
                Command = new DelegateCommand(AddRectangularOpening)
            };

            // The command parameter is expected to be the grid's selected rows as an
            // ObservableCollection<object>; see CanRemoveRectangularOpening.
            RemoveRectangular = new ButtonViewModel
            {
                Content = "Remove",
                Command = new DelegateCommand(RemoveRectangularOpening, CanRemoveRectangularOpening)
            };

            ClearRectangular = new ButtonViewModel
            {
                Content = "Clear",
                Command = new DelegateCommand(ClearRectangularOpening)
            };

            AddCircular = new ButtonViewModel
            {
                Content = "Add",
                Command = new DelegateCommand(AddCircularOpening)
            };

            RemoveCircular = new ButtonViewModel
            {
                Content = "Remove",
                Command = new DelegateCommand(RemoveCircularOpening, CanRemoveCircularOpening)
            };

            ClearCircular = new ButtonViewModel
            {
                Content = "Clear",
                Command = new DelegateCommand(ClearCircularOpening)
            };

            // Headers start with the current Unit. The bindings that follow update them whenever
            // Unit later changes.
            CenterXColumnHeader = ViewModelFactory.CreateHeader("X", Unit, string.Empty, string.Empty);
            CenterYColumnHeader = ViewModelFactory.CreateHeader("Y", Unit, string.Empty, string.Empty);
            WidthColumnHeader = ViewModelFactory.CreateHeader("Width", Unit, string.Empty, string.Empty);
            HeightColumnHeader = ViewModelFactory.CreateHeader("Height", Unit, string.Empty, string.Empty);
            DiameterColumnHeader = ViewModelFactory.CreateHeader("⌀", Unit, string.Empty, string.Empty);

            m_bindings.AddOneWay(() => Unit, () => CenterXColumnHeader.Unit);
            m_bindings.AddOneWay(() => Unit, () => CenterYColumnHeader.Unit);
            m_bindings.AddOneWay(() => Unit, () => WidthColumnHeader.Unit);
            m_bindings.AddOneWay(() => Unit, () => HeightColumnHeader.Unit);
            m_bindings.AddOneWay(() => Unit, () => DiameterColumnHeader.Unit);

            // Replacing RectangularSource or CircularSource forces the matching binding to push
            // again, so the converter wraps the new collection and the list setter swaps it in.
            this.AddHandler((s, e) => m_rectangularSourceBinding.ForceTargetUpdate(), m_rectangularSourceArgs.PropertyName);
            this.AddHandler((s, e) => m_circularSourceBinding.ForceTargetUpdate(), m_circularSourceArgs.PropertyName);

            // Reads both descriptions on every call. With descriptions D1 and D2 it yields "D1, D2
            // : coordinates of geometric center of opening".
            Func<string> getCenterHint = () => string.Format("{0}, {1} : coordinates of geometric center of opening", CenterXColumnHeader.Description, CenterYColumnHeader.Description);

            // Built from the descriptions as they are now. The two bindings below rebuild the
            // whole text when either description changes; their converters ignore the incoming
            // value and read both headers again.
            CenterHint = ViewModelFactory.CreateHeader(getCenterHint(), string.Empty, string.Empty, string.Empty);

            m_bindings.AddOneWay(() => CenterXColumnHeader.Description,
                                 () => CenterHint.Description,
                                 (string header) => getCenterHint());

            m_bindings.AddOneWay(() => CenterYColumnHeader.Description,
                                 () => CenterHint.Description,
                                 (string header) => getCenterHint());

            // The lists follow the openings of Position.
            m_bindings.NewBindingMode = BindingMode.OneWay;
            // Both targets are the source properties, so a new Position or new opening collections
            // go through the force-update handlers above and rebuild the lists.
            m_bindings.AddOneWay(() => Position.Openings.RectangularOpenings, () => RectangularSource);
            m_bindings.AddOneWay(() => Position.Openings.CircularOpenings, () => CircularSource);
        }

        /// <summary>
        /// The Position bindings in the constructor depend on the change event raised here.
        /// </summary>
        public IPosition Position
        {
            get { return m_position; }
            set
            {
                // Compares references only, so assigning the same instance again raises no event
                // and triggers no rebuild.
                if (m_position != value)
                {
                    m_position = value;
                    firePropertyChangedEvent(m_positionArgs);
                }
            }
        }       

        public string Header
        {
            get { return m_header; }
            set
            {
                // Ordinal comparison: null and the empty string count as different, so switching
                // between them raises the event.
                if (!string.Equals(m_header, value))
                {
                    m_header = value;
                    firePropertyChangedEvent(m_headerArgs);
                }
            }
        }
    
        public MeasurementUnit<Linear> Unit
        {
            get { return m_unit; }
            set
            {
                if (m_unit != value)
                {
                    m_unit = value;
                    firePropertyChangedEvent(m_unitArgs);
                }
            }
        }

        /// <summary>
        /// Changing this raises the event that the constructor's handler turns into a rebuild of
        /// RectangularOpenings.
        /// </summary>
        public IOpeningCollection<IRectangularOpening> RectangularSource
        {
            get { return m_rectangularSource; }
            set
            {
                if (m_rectangularSource != value)
                {
                    m_rectangularSource = value;
                    firePropertyChangedEvent(m_rectangularSourceArgs);
                }
            }
        }

        public IOpeningCollection<ICircularOpening> CircularSource
        {
            get { return m_circularSource; }
            set
            {
                if (m_circularSource != value)
                {
                    m_circularSource = value;
                    firePropertyChangedEvent(m_circularSourceArgs);
                }
            }
        }

        /// <summary>
        /// Normally set by the source binding's converter, not by callers.
        /// </summary>
        public ObservableViewModelCollection<RectangularOpeningViewModel, IRectangularOpening> RectangularOpenings
        {
            get { return m_rectangularOpenings; }
            set
            {
                if (m_rectangularOpenings != value)
                {
                    // The outgoing wrapper is detached from its source collection before it is
                    // dropped.
                    if (m_rectangularOpenings != null)
                    {
                        m_rectangularOpenings.DetachSource();
                    }
                    m_rectangularOpenings = value;
                    // Rows are numbered at once, and again after every change to the new list. The
                    // handler captures this list instance, not the field.
                    if (value != null) { NumberRows(value); value.CollectionChanged += (s, e) => NumberRows(value); }
                    firePropertyChangedEvent(m_rectangularOpeningsArgs);
                }
            }
        }

        /// <summary>
        /// Mirrors RectangularOpenings: detaches the old wrapper and renumbers rows on every
        /// change.
        /// </summary>
        public ObservableViewModelCollection<CircularOpeningViewModel, ICircularOpening> CircularOpenings
        {
            get { return m_circularOpenings; }
            set
            {
                if (m_circularOpenings != value)
                {
                    if (m_circularOpenings != null)
                    {
                        m_circularOpenings.DetachSource();
                    }
                    m_circularOpenings = value;
                    // Same numbering as the rectangular list; the handler captures this list
                    // instance.
                    if (value != null) { NumberRows(value); value.CollectionChanged += (s, e) => NumberRows(value); }
                    firePropertyChangedEvent(m_circularOpeningsArgs);
                }
            }
        }

        /// <summary>
        /// The six button properties are assigned once in the constructor; each setter raises its
        /// event only when the reference changes.
        /// </summary>
        public ButtonViewModel AddRectangular
        {
            get { return m_addRectangular; }
            set
            {
                if (m_addRectangular != value)
                {
                    m_addRectangular = value;
                    firePropertyChangedEvent(m_addRectangularArgs);
                }
            }
        }

        public ButtonViewModel RemoveRectangular
        {
            get { return m_removeRectangular; }
            set
            {
                if (m_removeRectangular != value)
                {
                    m_removeRectangular = value;
                    firePropertyChangedEvent(m_removeRectangularArgs);
                }
            }
        }

        public ButtonViewModel ClearRectangular
        {
            get { return m_clearRectangular; }
            set
            {
                if (m_clearRectangular != value)
                {
                    m_clearRectangular = value;
                    firePropertyChangedEvent(m_clearRectangularArgs);
                }
            }
        }

        public ButtonViewModel AddCircular
        {
            get { return m_addCircular; }
            set
            {
                if (m_addCircular != value)
                {
                    m_addCircular = value;
                    firePropertyChangedEvent(m_addCircularArgs);
                }
            }
        }

        public ButtonViewModel RemoveCircular
        {
            get { return m_removeCircular; }
            set
            {
                if (m_removeCircular != value)
                {
                    m_removeCircular = value;
                    firePropertyChangedEvent(m_removeCircularArgs);
                }
            }
        }

        public ButtonViewModel ClearCircular
        {
            get { return m_clearCircular; }
            set
            {
                if (m_clearCircular != value)
                {
                    m_clearCircular = value;
                    firePropertyChangedEvent(m_clearCircularArgs);
                }
            }
        }

        /// <summary>
        /// The column headers take their Unit from this view model through the constructor's
        /// bindings. The X and Y descriptions also feed CenterHint.
        /// </summary>
        public HeaderViewModel CenterXColumnHeader
        {
            get { return m_centerXColumnHeader; }
            set
            {
                if (m_centerXColumnHeader != value)
                {
                    m_centerXColumnHeader = value;
                    firePropertyChangedEvent(m_centerXColumnHeaderArgs);
                }
            }
        }

        public HeaderViewModel CenterYColumnHeader
        {
            get { return m_centerYColumnHeader; }
            set
            {
                if (m_centerYColumnHeader != value)
                {
                    m_centerYColumnHeader = value;
                    firePropertyChangedEvent(m_centerYColumnHeaderArgs);
                }
            }
        }

        public HeaderViewModel WidthColumnHeader
        {
            get { return m_widthColumnHeader; }
            set
            {
                if (m_widthColumnHeader != value)
                {
                    m_widthColumnHeader = value;
                    firePropertyChangedEvent(m_widthColumnHeaderArgs);
                }
            }
        }

        public HeaderViewModel HeightColumnHeader
        {
            get { return m_heightColumnHeader; }
            set
            {
                if (m_heightColumnHeader != value)
                {
                    m_heightColumnHeader = value;
                    firePropertyChangedEvent(m_heightColumnHeaderArgs);
                }
            }
        }

        public HeaderViewModel DiameterColumnHeader
        {
            get { return m_diameterColumnHeader; }
            set
            {
                if (m_diameterColumnHeader != value)
                {
                    m_diameterColumnHeader = value;
                    firePropertyChangedEvent(m_diameterColumnHeaderArgs);
                }
            }
        }

        /// <summary>
        /// Get-only, so the instance is fixed at construction; only its Description changes,
        /// through bindings.
        /// </summary>
        public HeaderViewModel CenterHint { get; }

        /// <summary>
        /// Numbers the rows 1, 2, … in list order; the list setters call it for a new list and
        /// whenever an opening is added or removed.
        /// </summary>
        private static void NumberRows<OpeningType>(IEnumerable<AbstractOpeningViewModel<OpeningType>> rows) where OpeningType : IOpening
        {
            // Starts at zero and pre-increments, so the first row gets 1. After the middle one of
            // three rows is removed, the remaining two become 1 and 2. An empty list changes
            // nothing.
            var index = 0;
            foreach (var row in rows)
            {
                row.VisualIndex = ++index;
            }
        }

        /// <summary>
        /// Called by the collection factory for each rectangular opening that has no row yet.
        /// </summary>
        protected RectangularOpeningViewModel Create(IRectangularOpening opening)
        {
            // The initializer gives the row the current unit at once. The binding added next keeps
            // it following later Unit changes.
            RectangularOpeningViewModel viewModel = new RectangularOpeningViewModel(opening) { Unit = this.Unit };

            viewModel.AddOneWayBinding(() => this.Unit, () => viewModel.Unit);

            return viewModel;
        }

        /// <summary>
        /// Circular counterpart of the rectangular Create; the row starts with the current Unit and
        /// follows it by binding.
        /// </summary>
        protected CircularOpeningViewModel Create(ICircularOpening opening)
        {
            CircularOpeningViewModel viewModel = new CircularOpeningViewModel(opening) { Unit = this.Unit };

            viewModel.AddOneWayBinding(() => this.Unit, () => viewModel.Unit);

            return viewModel;
        }

        /// <summary>
        /// Match test for the factory. Two nulls match; one null and one non-null do not. Otherwise
        /// it compares references, because == on interface-typed operands is reference equality, so
        /// two distinct openings with equal values never match.
        /// </summary>
        protected bool Equals(IRectangularOpening model, RectangularOpeningViewModel viewModel)
        {
            if (model == null && viewModel != null)
            {
                return false;
            }
            if (model != null && viewModel == null)
            {
                return false;
            }
            if (model == null && viewModel == null)
            {
                return true;
            }

            return model == viewModel.Model;
        }

        /// <summary>
        /// Same rules as the rectangular overload, applied to circular openings and their rows.
        /// </summary>
        protected bool Equals(ICircularOpening model, CircularOpeningViewModel viewModel)
        {
            if (model == null && viewModel != null)
            {
                return false;
            }
            if (model != null && viewModel == null)
            {
                return false;
            }
            if (model == null && viewModel == null)
            {
                return true;
            }

            return model == viewModel.Model;
        }

        /// <summary>
        /// The parameter is unused; the source collection creates and adds the new opening itself.
        /// </summary>
        protected void AddRectangularOpening(object parameter)
        {
            RectangularSource.AddNew();
        }

        /// <summary>
        /// True only if the parameter is an ObservableCollection&lt;object&gt; or a subclass
        /// holding at least one row, and each row is non-null with a model still in
        /// RectangularSource. With two rows selected and one of them already removed, it returns
        /// false. An item that is not a RectangularOpeningViewModel makes Cast throw
        /// InvalidCastException.
        /// </summary>
        protected bool CanRemoveRectangularOpening(object parameter)
        {
            if (parameter != null && typeof(ObservableCollection<object>).IsAssignableFrom(parameter.GetType()))
            {
                List<RectangularOpeningViewModel> openings = (parameter as ObservableCollection<object>).Cast<RectangularOpeningViewModel>().ToList();

                return openings.Count > 0 && openings.TrueForAll(vm => vm != null && vm.Model != null && RectangularSource.Contains(vm.Model));
            }
            return false;
        }

        /// <summary>
        /// Takes the same parameter as CanRemoveRectangularOpening. ToList collects all the models
        /// first, so no Remove call runs while the selection is still being enumerated.
        /// </summary>
        protected void RemoveRectangularOpening(object parameter)
        {
            if (parameter != null && typeof(ObservableCollection<object>).IsAssignableFrom(parameter.GetType()))
            {
                (parameter as ObservableCollection<object>).Cast<RectangularOpeningViewModel>().Select(vm => vm.Model).ToList().ForEach(m => RectangularSource.Remove(m));
            }
        }

        /// <summary>
        /// Ignores the parameter and empties the source collection in one call.
        /// </summary>
        protected void ClearRectangularOpening(object parameter)
        {
            RectangularSource.Clear();
        }

        /// <summary>
        /// Parameter unused; CircularSource creates and adds the new opening itself.
        /// </summary>
        protected void AddCircularOpening(object parameter)
        {
            CircularSource.AddNew();
        }

        /// <summary>
        /// Same rules as CanRemoveRectangularOpening, checked against CircularSource with
        /// CircularOpeningViewModel rows.
        /// </summary>
        protected bool CanRemoveCircularOpening(object parameter)
        {
            if (parameter != null && typeof(ObservableCollection<object>).IsAssignableFrom(parameter.GetType()))
            {
                List<CircularOpeningViewModel> openings = (parameter as ObservableCollection<object>).Cast<CircularOpeningViewModel>().ToList();

                return openings.Count > 0 && openings.TrueForAll(vm => vm != null && vm.Model != null && CircularSource.Contains(vm.Model));
            }
            return false;
        }

        /// <summary>
        /// The models are collected into a list before any of them is removed from CircularSource.
        /// </summary>
        protected void RemoveCircularOpening(object parameter)
        {
            if (parameter != null && typeof(ObservableCollection<object>).IsAssignableFrom(parameter.GetType()))
            {
                (parameter as ObservableCollection<object>).Cast<CircularOpeningViewModel>().Select(vm => vm.Model).ToList().ForEach(m => CircularSource.Remove(m));
            }
        }

        /// <summary>
        /// Ignores the parameter and empties CircularSource in one call.
        /// </summary>
        protected void ClearCircularOpening(object parameter)
        {
            CircularSource.Clear();
        }
    }
}
