/*
 * Presents the stud-rail options of a position as a tab of labelled combo-box inputs. The
 * parameterless constructor builds each input with its header, item list and display-text
 * converter, then binds each selection two-way to the matching option under Position.RalroTia. The
 * service-provider constructor runs that first. Then, only when an IValueProviderService is
 * available, it adds one-way bindings that refill the layout list from the column shape and the
 * diameter list from the value service. The settable properties raise change notification only
 * when the stored value actually changes.
 */
using FentaVan.Extensions;
using FentaVan.Windows;
using FentaVan.Windows.ViewModels;
using SellaVia;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Windows.ViewModels.Input
    {
    /// <summary>
    /// Each option is an InputViewModel pairing a HeaderViewModel label with a ComboBoxViewModel of
    /// the option's value type.
    /// </summary>
    public class RalroTiaViewModel : AbstractBindableViewModel, ITabItemViewModel
        {
        #region Fields

        private readonly IServiceProvider m_serviceProvider;

        /// <summary>
        /// These argument objects are static and built once from the property lambdas, so every
        /// setter raises its notification with a shared instance instead of allocating one per
        /// change.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_positionArgs = EventExtensions.CreatePropertyChangedArgs<RalroTiaViewModel>(o => o.Position);

        private static readonly PropertyChangedEventArgs m_headerArgs = EventExtensions.CreatePropertyChangedArgs<RalroTiaViewModel>(o => o.Header);

        private static readonly PropertyChangedEventArgs m_ralrotiaLayoutArgs = EventExtensions.CreatePropertyChangedArgs<RalroTiaViewModel>(o => o.RalrotiaLayout);

        private static readonly PropertyChangedEventArgs m_ralroTiaStudDiameterArgs = EventExtensions.CreatePropertyChangedArgs<RalroTiaViewModel>(o => o.RalroTiaStudDiameter);

        private static readonly PropertyChangedEventArgs m_railPlacingArgs = EventExtensions.CreatePropertyChangedArgs<RalroTiaViewModel>(o => o.RailPlacing);

        private static readonly PropertyChangedEventArgs m_distanceToFirstStudArgs = EventExtensions.CreatePropertyChangedArgs<RalroTiaViewModel>(o => o.DistanceToFirstStud);

        private static readonly PropertyChangedEventArgs m_largeAndElongatedColumnsArgs = EventExtensions.CreatePropertyChangedArgs<RalroTiaViewModel>(o => o.LargeAndElongatedColumns);

        private static readonly PropertyChangedEventArgs m_includeDistributionRailsArgs = EventExtensions.CreatePropertyChangedArgs<RalroTiaViewModel>(o => o.IncludeDistributionRails);

        /// <summary>
        /// Starts as null! and must be assigned through Position before any binding that reads
        /// Position's members is evaluated.
        /// </summary>
        private IPosition m_position = null!;

        private string m_header = string.Empty;

        private InputViewModel<HeaderViewModel, ComboBoxViewModel<ERalrotiaLayout>> m_ralrotiaLayout = null!;

        private InputViewModel<HeaderViewModel, ComboBoxViewModel<double>> m_ralroTiaStudDiameter = null!;

        private InputViewModel<HeaderViewModel, ComboBoxViewModel<ERailPlacing>> m_railPlacing = null!;

        private InputViewModel<HeaderViewModel, ComboBoxViewModel<double>> m_distanceToFirstStud = null!;

        private InputViewModel<HeaderViewModel, ComboBoxViewModel<ERalroTiaColumnType>> m_largeAndElongatedColumns = null!;

        private InputViewModel<HeaderViewModel, ComboBoxViewModel<bool>> m_includeDistributionRails = null!;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The ": this()" chain matters here: RalrotiaLayout and RalroTiaStudDiameter must already
        /// exist, because both one-way bindings below read their Content.Items at once as
        /// arguments.
        /// </summary>
        public RalroTiaViewModel(IServiceProvider serviceProvider)
            : this()
            {
            m_serviceProvider = serviceProvider.ThrowIfNull(nameof(serviceProvider));

            // The layouts offered follow the column's shape, the stud diameters the region.
            var valueService = m_serviceProvider.GetService<IValueProviderService>();
            // Without a value service no one-way bindings are added, so the diameter list stays at
            // the constructor's 0, 10, 12, 16, 20, 25 and the layout list is not tied to the
            // column shape.
            if (valueService != null)
                {
                // Whenever Position.Column.Shape changes, GetRalroTiaLayouts turns the new shape
                // into the layout items; this binding is the only caller of that method, and it
                // exists only when a value service was found.
                m_bindings.AddOneWay(() => Position.Column.Shape, () => RalrotiaLayout.Content.Items, GetRalroTiaLayouts, RalrotiaLayout.Content.Items);
                // ForceTargetUpdate pushes the value service's current diameters into the items
                // right away, replacing the constructor's defaults without waiting for a change on
                // the source.
                m_bindings.AddOneWay<IEnumerable<double>>(() => valueService.PositionValues.RalrotiaStudDiameters, () => RalroTiaStudDiameter.Content.Items, RalroTiaStudDiameter.Content.Items).ForceTargetUpdate();
                }
            }

        /// <summary>
        /// Builds every input and its bindings but needs no services, so it leaves the layout and
        /// diameter lists at their built-in state.
        /// </summary>
        public RalroTiaViewModel()
            {
            Header = "Ralrotia";
            // The generic argument picks the ERalrotiaLayout overload of ConvertToString; the
            // overload set is what makes each combo box show the right text.
            RalrotiaLayout = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Ralrotia layout"),
                                                          () => ViewModelFactory.CreateComboBox<ERalrotiaLayout>(ConvertToString));

            // The header carries Linear.mm as its unit, and the item 0 is shown as "auto" by
            // ConvertToString(double), so the user sees auto, 10, 12, 16, 20, 25.
            RalroTiaStudDiameter = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Ralrotia stud diameter", Linear.mm),
                                                                () => ViewModelFactory.CreateComboBox<double>(ConvertToString, new double[] { 0, 10, 12, 16, 20, 25 }));

            RailPlacing = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Rail placing"),
                                                       () => ViewModelFactory.CreateComboBox<ERailPlacing>(ConvertToString));

            // The two extra header strings are passed to the factory beside the label; the items
            // 0.3 and 0.5 are shown as "0.3d" and "0.5d" by ConvertDistanceToFirstStudToString.
            DistanceToFirstStud = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Distance to first stud", string.Empty, "s", "r0"),
                                                               () => ViewModelFactory.CreateComboBox(ConvertDistanceToFirstStudToString, new double[] { 0.3, 0.5 }));

            LargeAndElongatedColumns = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Large and elongated columns"),
                                                                    () => ViewModelFactory.CreateComboBox<ERalroTiaColumnType>(ConvertToString));

            // The list holds true before false, and the inline converter shows them as "Yes" and
            // "No".
            IncludeDistributionRails = ViewModelFactory.CreateInput(() => ViewModelFactory.CreateHeader("Include distribution rails"),
                                                                    () => ViewModelFactory.CreateComboBox((v) => v ? "Yes" : "No", new[] { true, false }));

            // The list holds only 500, shown as "500" through the "0.#" format, so a whole number
            // drops its decimal part.
            StudYieldCapacity = ViewModelFactory.CreateInput<HeaderViewModel, ComboBoxViewModel<double>>(() => ViewModelFactory.CreateHeader("Yielding strength of studs", string.Empty, "f", "sy,f"),
                                                                    () => ViewModelFactory.CreateComboBox((v) => v.ToString("0.#"), new[] { 500d }));
            // Set on the combo box before the two-way binding on the last line ties its selection
            // to Position.RalroTia.StudYieldCapacity.
            StudYieldCapacity.Content.IsAutoSelectFirstOnInvalid = true;

            // The inputs follow the stud-rail options of Position.
            m_bindings.AddTwoWay(() => Position.RalroTia.RalrotiaLayout, () => RalrotiaLayout.Content.SelectedItem);
            // Unlike the other options, the diameter goes through the factory's BindValueSI with
            // Linear.mm and binds the Value of the stored diameter, matching the millimetre unit
            // of the header.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.RalroTia.RalrotiaStudDiameter.Value, () => RalroTiaStudDiameter.Content.SelectedItem, Linear.mm);
            // Rail placing, distance, column type, distribution rails and yield strength bind
            // their stored option directly to the selected item, with no unit in between.
            m_bindings.AddTwoWay(() => Position.RalroTia.RailPlacing, () => RailPlacing.Content.SelectedItem);
            m_bindings.AddTwoWay(() => Position.RalroTia.DistanceToFirstStud, () => DistanceToFirstStud.Content.SelectedItem);
            m_bindings.AddTwoWay(() => Position.RalroTia.LargeAndElongatedColumns, () => LargeAndElongatedColumns.Content.SelectedItem);
            m_bindings.AddTwoWay(() => Position.RalroTia.IncludeDistributionRails, () => IncludeDistributionRails.Content.SelectedItem);
            m_bindings.AddTwoWay(() => Position.RalroTia.StudYieldCapacity, () => StudYieldCapacity.Content.SelectedItem);
            }

        #endregion Constructors

        #region Properties

        public string Header
            {
            get { return this.m_header; }
            set
                {
                // string.Equals compares ordinally, so assigning the same text again raises
                // nothing.
                if (!string.Equals(this.m_header, value))
                    {
                    this.m_header = value;
                    firePropertyChangedEvent(m_headerArgs);
                    }
                }
            }

        public IPosition Position
            {
            get { return this.m_position; }
            set
                {
                // IPosition is an interface, so != compares references; a different object with
                // equal content still counts as a change and raises the notification.
                if (this.m_position != value)
                    {
                    this.m_position = value;
                    firePropertyChangedEvent(m_positionArgs);
                    }
                }
            }

        public InputViewModel<HeaderViewModel, ComboBoxViewModel<ERalrotiaLayout>> RalrotiaLayout
            {
            get { return this.m_ralrotiaLayout; }
            set
                {
                // The input setters also compare by reference, so only a new InputViewModel
                // instance raises a change; edits inside the existing one do not pass through
                // here.
                if (this.m_ralrotiaLayout != value)
                    {
                    this.m_ralrotiaLayout = value;
                    firePropertyChangedEvent(m_ralrotiaLayoutArgs);
                    }
                }
            }

        public InputViewModel<HeaderViewModel, ComboBoxViewModel<double>> RalroTiaStudDiameter
            {
            get { return this.m_ralroTiaStudDiameter; }
            set
                {
                if (this.m_ralroTiaStudDiameter != value)
                    {
                    this.m_ralroTiaStudDiameter = value;
                    firePropertyChangedEvent(m_ralroTiaStudDiameterArgs);
                    }
                }
            }

        public InputViewModel<HeaderViewModel, ComboBoxViewModel<ERailPlacing>> RailPlacing
            {
            get { return this.m_railPlacing; }
            set
                {
                if (this.m_railPlacing != value)
                    {
                    this.m_railPlacing = value;
                    firePropertyChangedEvent(m_railPlacingArgs);
                    }
                }
            }

        public InputViewModel<HeaderViewModel, ComboBoxViewModel<double>> DistanceToFirstStud
            {
            get { return this.m_distanceToFirstStud; }
            set
                {
                if (this.m_distanceToFirstStud != value)
                    {
                    this.m_distanceToFirstStud = value;
                    firePropertyChangedEvent(m_distanceToFirstStudArgs);
                    }
                }
            }

        public InputViewModel<HeaderViewModel, ComboBoxViewModel<ERalroTiaColumnType>> LargeAndElongatedColumns
            {
            get { return this.m_largeAndElongatedColumns; }
            set
                {
                if (this.m_largeAndElongatedColumns != value)
                    {
                    this.m_largeAndElongatedColumns = value;
                    firePropertyChangedEvent(m_largeAndElongatedColumnsArgs);
                    }
                }
            }

        public InputViewModel<HeaderViewModel, ComboBoxViewModel<bool>> IncludeDistributionRails
            {
            get { return this.m_includeDistributionRails; }
            set
                {
                if (this.m_includeDistributionRails != value)
                    {
                    this.m_includeDistributionRails = value;
                    firePropertyChangedEvent(m_includeDistributionRailsArgs);
                    }
                }
            }

        /// <summary>
        /// Has no setter and no change notification; the constructor assigns it once and the
        /// instance stays for the life of the view model.
        /// </summary>
        public InputViewModel<HeaderViewModel, ComboBoxViewModel<double>> StudYieldCapacity { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Every ERalrotiaLayout member needs a case, otherwise building the display text throws.
        /// </summary>
        private string ConvertToString(ERalrotiaLayout layout)
            {
            switch (layout)
                {
                case ERalrotiaLayout.auto: return "auto";
                case ERalrotiaLayout.Radial_30: return "Radial 30°";
                case ERalrotiaLayout.Radial_45: return "Radial 45°";
                case ERalrotiaLayout.Cruciform: return "Cruciform";
                default: throw new ArgumentException("Unbekannter Enum-Wert");
                }
            }

        /// <summary>
        /// Zero stands for the "auto" choice in the diameter list; any other value is interpolated
        /// with the current culture, so 12 shows as "12" and 12.5 may show as "12,5" under a
        /// comma-decimal culture.
        /// </summary>
        private string ConvertToString(double diameter)
            {
            if (diameter == 0)
                return "auto";
            return $"{diameter}";
            }

        private string ConvertToString(ERailPlacing railPlacing)
            {
            // Only Top and Bottom have text; any other ERailPlacing value reaches the default and
            // throws ArgumentException.
            switch (railPlacing)
                {
                case ERailPlacing.Top: return "Top down";
                case ERailPlacing.Bottom: return "Bottom up";
                default: throw new ArgumentException("Unbekannter Enum-Wert");
                }
            }

        private string ConvertDistanceToFirstStudToString(double distance)
            {
            // The value is interpolated and suffixed with "d", so 0.5 becomes "0.5d"; the decimal
            // separator follows the current culture.
            return $"{distance}d";
            }
        /// <summary>
        /// The BestPractice member is shown to the user as "Best practice"; the text, not the member name,
        /// is what appears.
        /// </summary>
        private string ConvertToString(ERalroTiaColumnType columnType)
            {
            // Any ERalroTiaColumnType other than BestPractice and Ec2 falls to the default and
            // throws ArgumentException.
            switch (columnType)
                {
                case ERalroTiaColumnType.BestPractice: return "Best practice";
                case ERalroTiaColumnType.Ec2: return "EC2";
                default: throw new ArgumentException("Unbekannter Enum-Wert");
                }
            }

        /// <summary>
        /// The layouts offered depend on the shape of the current position's column.
        /// </summary>
        private IEnumerable<ERalrotiaLayout> GetRalroTiaLayouts(EColumnShape shape)
            {
            // The service is fetched again on each call instead of being kept in a field; the
            // result is whatever PositionValues.GetRalroTiaLayouts returns for the given shape.
            var valueService = m_serviceProvider.GetService<IValueProviderService>();
            return valueService.PositionValues.GetRalroTiaLayouts(shape);
            }

        #endregion Methods
        }
    }
