/*
 * Backs a slab input tab. It builds the editable fields for depth, concrete strength, covers, top
 * bar sizes, effective depth and pre-compression, and binds them through the inherited m_bindings
 * in two directions: to the slab of the assigned Position, and to a ReinforcementProxy that
 * follows that position. Setting Position hands the position to the proxy's PositionManager. The
 * manager's Source PropertyChanging and PropertyChanged events bracket the switch, so the binding
 * modes are set once after it, not on every intermediate notification. SetProxyBindings also
 * reruns when the proxy reports Layers or RatioHeight changes, and picks the binding modes from
 * the manual effective-depth checkbox.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using FentaVan.Bindings;
using FentaVan.Extensions;
using FentaVan.Formula.Core;
using FentaVan.Windows.ViewModels;
using SellaVia.Measurement;
using SellaVia.WPF.Controlls;
using RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    /// <summary>
    /// The binding collection m_bindings and firePropertyChangedEvent are not declared here, so
    /// they come from AbstractBindableViewModel; every binding in the constructor is added to that
    /// one collection.
    /// </summary>
    public class AustraliaSlabViewModel : AbstractBindableViewModel, ITabItemViewModel
    {
        /// <summary>
        /// Each args object is built once per type from the lambda's member expression, so every
        /// notification for that property reuses the same instance.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_headerArgs = ((Expression<Func<AustraliaSlabViewModel, object>>)(o => o.Header)).CreatePropertyChangedArgs();
        private static readonly PropertyChangedEventArgs m_positionArgs = ((Expression<Func<AustraliaSlabViewModel, object>>)(o => o.Position)).CreatePropertyChangedArgs();
        private static readonly PropertyChangedEventArgs m_isPreCompressionVisibleArgs = ((Expression<Func<AustraliaSlabViewModel, object>>)(o => o.IsPreCompressionVisible)).CreatePropertyChangedArgs();

        /// <summary>
        /// Used only by the proxy binding lambdas to convert between the SI values held by the
        /// proxy and the millimetre values shown in the bar-size and effective-depth fields.
        /// </summary>
        private readonly ValueSIConverter m_valueConverter;

        private string m_header;
        private bool m_isPreCompressionVisible;
        /// <summary>
        /// True between the position manager's Source PropertyChanging and PropertyChanged. While
        /// it is set, SetProxyBindings returns at once, so a half-switched proxy never has its
        /// binding modes changed.
        /// </summary>
        private bool m_proxyIsPositionChanging;
        private IPosition m_position;

        public AustraliaSlabViewModel()
        {
            // Header is assigned through its property rather than the field, so the setter
            // compares the new value against this empty string and raises a notification for
            // "Slab".
            m_header = string.Empty;
            m_isPreCompressionVisible = true;
            Header = "Slab";

            // The converter must exist before the proxy bindings below, because their conversion
            // lambdas capture it.
            m_valueConverter = new ValueSIConverter();

            // The proxy and the dictionary are created before any binding refers to them; the
            // proxy bindings are stored under string keys that SetProxyBindings later looks up.
            ReinforcementProxy = new ReinforcementProxy();
            ProxyBindings = new Dictionary<string, IAdvancedBindingNode>();

            // This values are set in the constructor so that a PropertyChanged is not raised
            SlabDepth = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Depth",
                        Linear.mm,
                        "h",
                        ""),
                    () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.Content.ValueType = ValueTypeOf.Real);
            // The depth starts at 250 in the header's millimetre unit. It is written straight onto
            // the content while no binding exists yet.
            SlabDepth.Content.Value = 250;


            // # Concrete strength
            ConcreteStrength = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Concrete strength",
                        Distributedload.MPa,
                        "fc'",
                        ""),
                    () => new EditableStringComboBox
                    {
                       
                        ValuePattern = new Regex(@"^\d+$"),
                        Items = new ObservableCollection<string> { 15.ToString(), 20.ToString(), 32.ToString(), 40.ToString(), 50.ToString(), 65.ToString() },
                    });

            // Top and bottom covers are real-valued text fields in millimetres. They get their
            // values from the two-way BindValueSI bindings to Position.Slab added at the end of
            // the constructor.
            TopConcreteCover = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Top cover",
                        Linear.mm,
                        "c",
                        "top"),
                    () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.Content.ValueType = ValueTypeOf.Real);

            // # Clear cover top
            ClearCoverTop = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Clear cover to rail",
                        Linear.mm,
                        "",
                        ""),
                    () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.IsVisible = false)
                .Do(o => o.Content.IsEnabled = false)
                .Do(o => o.Content.ValueType = ValueTypeOf.Real);


            // # Bottom concrete cover
            BottomConcreteCover = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Bottom cover",
                      Linear.mm,
                      "c",
                      "bottom"),
                  () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.Content.ValueType = ValueTypeOf.Real);

            // # Clear cover bottom
            ClearCoverBottom = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Clear cover to rail",
                        Linear.mm,
                        "",
                        ""),
                    () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.IsVisible = false)
                .Do(o => o.Content.IsEnabled = false)
                .Do(o=> o.Content.ValueType = ValueTypeOf.Real);

            // # Top reinforcement – Layer 01
            TopReinforcement1 = ViewModelFactory
                .CreateInput<HeaderViewModel, EditableDoubleComboBox>(() => ViewModelFactory.CreateHeader("Top reinforcement – Layer 1",
                       Linear.mm,
                       "Ø",
                       ""),
                    () => new EditableDoubleComboBox
                    {
		                 Pattern = @"^\d+$", 
                         Items = new[] { 12.0, 16, 20, 24, 28, 32, 36, 40 }
                    })
                .Do(o => o.Content.Value = 16.0);

            // # Top reinforcement – Layer 02
            TopReinforcement2 = ViewModelFactory
                .CreateInput<HeaderViewModel, EditableDoubleComboBox>(() => ViewModelFactory.CreateHeader("Top reinforcement – Layer 2",
                    Linear.mm,
                    "Ø",
                    ""),
                    () => new EditableDoubleComboBox
                    {
                       Pattern = @"^\d+$", 
                       Items = new[] { 12.0, 16, 20, 24, 28, 32, 36, 40 }
                    })
                .Do(o => o.Content.Value = 16.0);

            // # Effective depth manual
            EffectiveDepthManual = new CheckBoxViewModel { Content = "Effective depth is entered by the user" };

            // # Effective depth
            EffectiveDepth = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Effective depth",
                       Linear.mm,
                       "d",
                       "0m"),
                    () => ViewModelFactory.CreateTwoWayText<double>());
                

            // # Pre-compression_x
            PreCompressionHorizontal = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Pre-compression",
                        Distributedload.MPa,
                        "σ",
                        "cp,x"),
                    () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.Content.Value = 0);

            // # Pre-compression_y
            PreCompressionVertical = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Pre-compression",
                        Distributedload.MPa,
                        "σ",
                        "cp,y"),
                    () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.Content.Value = 0);

            // # Manual input Checkbox
            PreCompressionManual = new CheckBoxViewModel { Content = "Average pre-compression is entered by the user" };

            // # Pre-compression average
            PreCompressionAverage = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Pre-compression",
                        Distributedload.MPa,
                        "σ",
                        "cp"),
                    () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.Content.IsEnabled = false)
                .Do(o => o.Content.Value = Double.NaN);

            // Unlike the other pre-compression inputs, this one uses the kN point-load unit and
            // hides its header label. It starts at 0 and is later bound two-way to
            // PreCompressionV.
            PreCompressionVerticalCritical = ViewModelFactory
                .CreateInput(() => ViewModelFactory.CreateHeader("Pre-compression",
                        Pointload.kN,
                        "V",
                        "p"),
                    () => ViewModelFactory.CreateTwoWayText<double>())
                .Do(o => o.Header.IsVisible = false)
                .Do(o => o.Content.Value = 0);

            // # Binding with simples data types:
            m_bindings
                .AddOneWay(() => EffectiveDepthManual.IsChecked, () => TopReinforcement1.IsEnabled, modelData => !modelData).ForceTargetUpdate();
            // Together with the binding above, checking manual effective depth disables both
            // bar-size inputs, because the value is negated. ForceTargetUpdate applies the current
            // checkbox state immediately, so the enabled flags are correct before any click.
            m_bindings
                .AddOneWay(() => EffectiveDepthManual.IsChecked, () => TopReinforcement2.IsEnabled, modelData => !modelData).ForceTargetUpdate();
            // This binding has no negation, so the effective-depth field is enabled exactly when
            // the manual box is checked, the opposite of the two bar-size inputs.
            m_bindings
                .AddOneWay(() => EffectiveDepthManual.IsChecked, () => EffectiveDepth.IsEnabled).ForceTargetUpdate();

            // Keeps the checkbox and the proxy's IsEffectiveHeightManual in step in both
            // directions. A position whose proxy is already manual therefore checks the box, which
            // in turn drives the three enable bindings above.
            m_bindings
                .AddTwoWay(() => ReinforcementProxy.IsEffectiveHeightManual, () => EffectiveDepthManual.IsChecked);
            // This default is in force while the four proxy bindings below are added. It is
            // switched back to TwoWay before the Position bindings. SetProxyBindings later sets
            // each proxy binding's Mode explicitly.
            m_bindings.NewBindingMode = BindingMode.OneWayToSource;


            // A change of the proxy's Layers or RatioHeight objects reruns SetProxyBindings. This
            // lets a layer or ratio object that has just become non-null get its binding turned to
            // OneWay and refreshed.
            ReinforcementProxy.AddHandler((o, e) => SetProxyBindings(), "Layers");
            ReinforcementProxy.AddHandler((o, e) => SetProxyBindings(), "RatioHeight");

            // # TopReinforcement1
            ProxyBindings.Add("TopReinforcement1", m_bindings
                .AddTwoWay(() => ReinforcementProxy.Layer0.BarDiameter.Value, () => TopReinforcement1.Content.Value,
                    /*from model*/
                    modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                    /*to model*/
                    viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm), 16));

            // # TopReinforcement2
            ProxyBindings.Add("TopReinforcement2", m_bindings
                .AddTwoWay(() => ReinforcementProxy.Layer1.BarDiameter.Value, () => TopReinforcement2.Content.Value,
                    /*from model*/
                    modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                    /*to model*/
                    viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm), 16));

            // # EffectiveDepth_calc
            ProxyBindings.Add("EffectiveDepth_calc", m_bindings
                .AddOneWay(
                    () => ReinforcementProxy.Layers.EffectiveHeight.Value,
                    () => EffectiveDepth.Content.Value,
                    modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm), 0));

            // # EffectiveDepth
            ProxyBindings.Add("EffectiveDepth", m_bindings
                .AddTwoWay(() => ReinforcementProxy.RatioHeight.EffectiveHeight.Value, () => EffectiveDepth.Content.Value,
                    /*from model*/
                    modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                    /*to model*/
                    viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm), 0));

            // Changing and Changed for Source bracket a position switch. The first sets
            // m_proxyIsPositionChanging; the second clears it and calls SetProxyBindings once. Any
            // Layers or RatioHeight notifications raised in between are ignored.
            ReinforcementProxy.PositionManager.PropertyChanging += OnPositionManagerPropertyChanging;
            ReinforcementProxy.PositionManager.AddHandler(OnPositionManagerPropertyChanged, "Source");

            // The slab fields follow the slab of Position.
            m_bindings.NewBindingMode = BindingMode.TwoWay;
            // These slab bindings are two-way, because NewBindingMode was set to TwoWay just
            // above. BindValueSI converts between the SI value and the display unit; for example,
            // a stored thickness of 0.25 (metres) shows as 250 in the mm field.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.Thickness.Constant.Value, () => SlabDepth.Content.Value, Linear.mm);
            // The concrete grade is bound to the combo box's text with no unit conversion. The
            // slab therefore receives the text as typed, for example "32".
            m_bindings.AddTwoWay(() => Position.Slab.ConcreteGrade, () => ConcreteStrength.Content.Text);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.TopConcreteCover.Value, () => TopConcreteCover.Content.Value, Linear.mm);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.BottomConcreteCover.Value, () => BottomConcreteCover.Content.Value, Linear.mm);
            // The critical vertical pre-compression is converted to kN, not MPa like the other
            // three pre-compression values.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.PreCompression.PreCompressionV.Value, () => PreCompressionVerticalCritical.Content.Value, Pointload.kN);
            // Runs while NewBindingMode is still TwoWay, so the three pre-compression bindings are
            // two-way as well. PreCompressionAverage stays disabled for typing but still shows the
            // slab's average.
            BindPreCompression();
        }

        /// <summary>
        /// The position whose slab the fields show; the reinforcement proxy follows it.
        /// </summary>
        public IPosition Position
        {
            get { return m_position; }
            set
            {
                // Comparison here is by reference, so assigning the same position object again
                // neither resets the proxy nor raises PropertyChanged.
                if (m_position != value)
                {
                    m_position = value;
                    // The proxy is switched to the new position before Position's change is
                    // announced, so anything reacting to Position sees the proxy already on that
                    // position.
                    ReinforcementProxy.PositionManager.Source = value;
                    firePropertyChangedEvent(m_positionArgs);
                }
            }
        }

        /// <summary>
        /// Binds the pre-compression inputs to the slab of Position; a derived tab that replaces
        /// them calls it again.
        /// </summary>
        protected void BindPreCompression()
        {
            // All three paths run through Position.Slab.PreCompression and read the current
            // PreCompression* properties when called. Inputs replaced by a derived tab are
            // therefore picked up only by calling this again.
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.PreCompression.PreCompressionX.Value, () => PreCompressionHorizontal.Content.Value, Distributedload.MPa);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.PreCompression.PreCompressionY.Value, () => PreCompressionVertical.Content.Value, Distributedload.MPa);
            ViewModelFactory.BindValueSI(m_bindings, () => Position.Slab.PreCompression.PreCompression.Value, () => PreCompressionAverage.Content.Value, Distributedload.MPa);
        }

        #region Header
        public string Header
        {
            get { return m_header; }
            set
            {
                // String.Equals is an ordinal, case-sensitive comparison, so null and an empty
                // string count as different values and raise a notification.
                if (!String.Equals(m_header, value))
                {
                    m_header = value;
                    firePropertyChangedEvent(m_headerArgs);
                }
            }
        }
        #endregion

        #region SlabDepth
        /// <summary>
        /// Get-only and created once in the constructor. The bindings capture this instance, so it
        /// must never be replaced.
        /// </summary>
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> SlabDepth { get; }
        #endregion

        #region Concrete strength
        #region ConcreteStrength
        /// <summary>
        /// The pattern ^\d+$ matches whole-number text only; "40" matches, while "32.5" and an
        /// empty string do not. The list offers 15 to 65 MPa.
        /// </summary>
        public InputViewModel<HeaderViewModel, EditableStringComboBox> ConcreteStrength { get; }
        #endregion
        #endregion

        #region Concrete Cover
        #region TopConcreteCover
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> TopConcreteCover { get; }
        #endregion

        #region ClearCoverTop
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> ClearCoverTop { get; }
        #endregion

        #region BottomConcreteCover
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> BottomConcreteCover { get; }
        #endregion

        #region ClearCoverBottom
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> ClearCoverBottom { get; }
        #endregion
        #endregion

        #region Loading reinforcement
        #region TopReinforcement1
        /// <summary>
        /// Bar sizes are offered from 12 to 40 mm, with 16 as the default. In automatic mode the
        /// "TopReinforcement1" proxy binding links this value to Layer0's bar diameter, converted
        /// between mm and SI.
        /// </summary>
        public InputViewModel<HeaderViewModel, EditableDoubleComboBox> TopReinforcement1 { get; }
        #endregion

        #region TopReinforcement2
        public InputViewModel<HeaderViewModel, EditableDoubleComboBox> TopReinforcement2 { get; }
        #endregion

        #region EffectiveDepthManual
        public CheckBoxViewModel EffectiveDepthManual { get; }
        #endregion

        #region EffectiveDepth
        /// <summary>
        /// Two proxy bindings target this field: "EffectiveDepth_calc" from Layers.EffectiveHeight
        /// and "EffectiveDepth" with RatioHeight.EffectiveHeight. SetProxyBindings chooses which of
        /// them reads into it.
        /// </summary>
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> EffectiveDepth { get; }
        #endregion
        #endregion

        #region Pre-compression
        #region IsPreCompressionVisible
        /// <summary>
        /// Starts true. Like Header, the setter raises a notification only when the value actually
        /// changes.
        /// </summary>
        public bool IsPreCompressionVisible
        {
            get { return m_isPreCompressionVisible; }
            set
            {
                if (!Equals(m_isPreCompressionVisible, value))
                {
                    m_isPreCompressionVisible = value;
                    firePropertyChangedEvent(m_isPreCompressionVisibleArgs);
                }
            }
        }
        #endregion

        #region PreCompressionHorizontal
        /// <summary>
        /// The setter is protected, so a derived tab may replace these inputs; it binds the
        /// replacements with BindPreCompression.
        /// </summary>
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> PreCompressionHorizontal { get; protected set; }
        #endregion

        #region PreCompressionVertical
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> PreCompressionVertical { get; protected set; }
        #endregion

        #region PreCompressionManual
        public CheckBoxViewModel PreCompressionManual { get; }
        #endregion

        #region PreCompressionAverage
        /// <summary>
        /// Starts disabled with a NaN value; the bound average from the slab replaces it.
        /// </summary>
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> PreCompressionAverage { get; protected set; }
        #endregion

        #region PreCompressionVerticalCritical
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> PreCompressionVerticalCritical { get; }
        #endregion
        #endregion

        #region ProxyBindings
        /// <summary>
        /// Holds exactly four keys: "TopReinforcement1", "TopReinforcement2", "EffectiveDepth_calc"
        /// and "EffectiveDepth". SetProxyBindings indexes them by string, so a key renamed in the
        /// constructor but not there throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, IAdvancedBindingNode> ProxyBindings { get; }
        #endregion

        #region ReinforcementProxy
        /// <summary>
        /// Created once in the constructor. Its PositionManager.Source is kept equal to Position by
        /// the Position setter.
        /// </summary>
        public ReinforcementProxy ReinforcementProxy { get; }
        #endregion

        /// <summary>
        /// Switches the four proxy bindings between the two effective-depth modes. With manual
        /// depth checked, the entered depth shows RatioHeight's and writes into it, and the bar
        /// sizes and the calculated depth stop reading from the layers. Otherwise the bar sizes
        /// show and write the layers' diameters, the calculated depth is shown, and the entered
        /// depth stops reading from RatioHeight. Each binding is turned to OneWay only when its
        /// model object is non-null, so a null RatioHeight or Layer leaves that binding in its
        /// previous mode.
        /// </summary>
        private void SetProxyBindings()
        {
            // During a position switch this returns without changes;
            // OnPositionManagerPropertyChanged calls the method again once the switch is done.
            if (m_proxyIsPositionChanging)
                return;

            if (EffectiveDepthManual.IsChecked)
            {
                ProxyBindings["TopReinforcement1"].Mode = BindingMode.OneWayToSource;
                ProxyBindings["TopReinforcement2"].Mode = BindingMode.OneWayToSource;
                // The calculated-depth binding is also set to OneWayToSource here, so in manual
                // mode the entered depth is not overwritten by the layers' calculated value.
                ProxyBindings["EffectiveDepth_calc"].Mode = BindingMode.OneWayToSource;
                if (ReinforcementProxy.RatioHeight != null)
                {
                    ProxyBindings["EffectiveDepth"].Mode = BindingMode.OneWay;
                    // The refresh pulls RatioHeight's current effective height into the field at
                    // once, instead of waiting for its next change.
                    ProxyBindings["EffectiveDepth"].ForceTargetUpdate();
                }
            }
            else
            {
                // The field stops reading from RatioHeight, so RatioHeight turning null does not
                // overwrite the calculated depth written into it below.
                ProxyBindings["EffectiveDepth"].Mode = BindingMode.OneWayToSource;

                // Each layer is checked on its own, so a position with only Layer0 reconnects the
                // first bar size and leaves the second binding in OneWayToSource.
                if (ReinforcementProxy.Layer0 != null)
                {
                    ProxyBindings["TopReinforcement1"].Mode = BindingMode.OneWay;
                    ProxyBindings["TopReinforcement1"].ForceTargetUpdate();
                }
                
                if (ReinforcementProxy.Layer1 != null)
                {
                    ProxyBindings["TopReinforcement2"].Mode = BindingMode.OneWay;
                    ProxyBindings["TopReinforcement2"].ForceTargetUpdate();
                }

                if (ReinforcementProxy.Layers != null)
                {
                    ProxyBindings["EffectiveDepth_calc"].Mode = BindingMode.OneWay;
                    // The refresh shows the layers' current calculated depth straight away after
                    // leaving manual mode.
                    ProxyBindings["EffectiveDepth_calc"].ForceTargetUpdate();
                }
            }
        }

        private void OnPositionManagerPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            // Only Source is tracked; changing other properties of the manager never sets the
            // guard.
            if (e.PropertyName == "Source")
                m_proxyIsPositionChanging = true;
        }

        private void OnPositionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Source")
            {
                // The flag is cleared before the call, because SetProxyBindings returns
                // immediately while it is still true.
                m_proxyIsPositionChanging = false;
                SetProxyBindings();
            }
        }
    }
}
