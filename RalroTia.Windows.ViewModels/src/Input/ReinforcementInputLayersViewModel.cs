/*
 * Presents a reinforcement-layer input object for editing: the model's layer collection is
 * mirrored as layer view models, and Add, Remove and Clear buttons run commands against the model
 * collection. It also offers column headers, an input-mode combo box, a ratio field and an
 * effective-depth field. The parameterless constructor builds the child view models and the
 * bindings that need no model. The other constructor chains to it, then sets LayersSource and Unit
 * and binds model values. A change of LayersSource forces the layer binding to rebuild Layers.
 * Unit reaches the bar-diameter and spacing headers and every layer view model built by Create.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using FentaVan.Bindings;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using SellaVia.Measurement;
using RalroTia.Contracts;
using FentaVan.Windows.Bindings;
using FentaVan.WPF.Controls;

namespace RalroTia.Windows.ViewModels.Input
{

public class ReinforcementInputLayersViewModel: AbstractBindableViewModel
{
    #region Fields

    /// <summary>
    /// One cached event-args object per property, built once for the type, so setters reuse it
    /// instead of building a new one on every change.
    /// </summary>
    protected static readonly PropertyChangedEventArgs m_unitArgs             = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.Unit);
    private static readonly  PropertyChangedEventArgs m_layersSourceArgs      = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.LayersSource);
    private static readonly  PropertyChangedEventArgs m_layersArgs            = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.Layers);
    private static readonly  PropertyChangedEventArgs m_addLayerArgs          = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.AddLayer);
    private static readonly  PropertyChangedEventArgs m_removeLayerArgs       = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.RemoveLayer);
    private static readonly  PropertyChangedEventArgs m_clearLayerArgs        = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.ClearLayer);
    private static readonly  PropertyChangedEventArgs m_directionColumnHeaderArgs    = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.DirectionColumnHeader);
    private static readonly  PropertyChangedEventArgs m_barDiameterColumnHeaderArgs  = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.BarDiameterColumnHeader);
    private static readonly  PropertyChangedEventArgs m_spacingColumnHeaderArgs      = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.SpacingColumnHeader);
    private static readonly  PropertyChangedEventArgs m_numbersOfBarsPerMeterColumnHeaderArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.NumbersOfBarsPerMeterColumnHeader);
    private static readonly PropertyChangedEventArgs m_inputModeArgs                 = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.InputMode);
    private static readonly PropertyChangedEventArgs m_designCodeArgs = EventExtensions.CreatePropertyChangedArgs<ReinforcementInputLayersViewModel>(o => o.DesignCode);

    /// <summary>
    /// Set only by the model constructor; it stays null when the parameterless constructor is used
    /// on its own.
    /// </summary>
    private readonly IReinforcementInputLayers m_input;
    private MeasurementUnit<Linear> m_unit;
    private IReinforcementLayerCollection m_layersSource;
    /// <summary>
    /// Rebuilt by m_layersSourceBinding each time LayersSource changes; the Layers setter detaches
    /// the outgoing instance.
    /// </summary>
    private ObservableViewModelCollection<ReinforcementLayerViewModel, IReinforcementLayer> m_layers;
    /// <summary>
    /// Kept so the LayersSource change handler can force this binding to run again.
    /// </summary>
    private IBindingNode m_layersSourceBinding;
    private ButtonViewModel m_addLayer;
    private ButtonViewModel m_removeLayer;
    private ButtonViewModel m_clearLayer;
    private HeaderViewModel m_directionColumnHeader;
    private HeaderViewModel m_barDiameterColumnHeader;
    private HeaderViewModel m_spacingColumnHeader;
    private HeaderViewModel m_numbersOfBarsPerMeterColumnHeader;
    private InputViewModel<HeaderViewModel, ComboBoxViewModel<EReinforcementLayerInputMode>> m_inputMode;
    /// <summary>
    /// Readonly and created once in the parameterless constructor, so the model constructor binds
    /// into existing instances.
    /// </summary>
    private readonly InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_ratio;
    private readonly InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> m_effectiveDepth;
    private EDesignCode m_designCode;

    #endregion

    #region Construction and Destruction

    public ReinforcementInputLayersViewModel()
    {
        // Only the layer binding is created in one-time mode; the mode is switched back to two-way
        // straight after it, for the bindings added later.
        m_bindings.NewBindingMode = BindingMode.OneTime;
        m_layersSourceBinding = m_bindings.AddOneWay(() => LayersSource,
                                                                    () => Layers,
                                                                    model =>
                                                                    {
                                                                        // Builds a fresh view-model collection over the
                                                                        // model collection: Create makes one view model per
                                                                        // layer, and Equals matches a layer to an existing
                                                                        // view model.
                                                                        return new ObservableViewModelCollection<ReinforcementLayerViewModel, IReinforcementLayer>(model,
                                                                                new ObservableViewModelCollectionFactory<ReinforcementLayerViewModel, IReinforcementLayer>(
                                                                                Create,
                                                                                Equals));
                                                                    });
        m_bindings.NewBindingMode = BindingMode.TwoWay;
        // Registered after the binding exists, so each LayersSource change forces the one-time
        // binding to build a new Layers collection.
        this.AddHandler(m_layersSourceArgs.PropertyName, (s, e) =>
        {
            m_layersSourceBinding.ForceTargetUpdate();
        });
        
        // Add is gated by CanAddLayerViewModel and Remove by CanRemoveLayerViewModel; Clear gets
        // no can-execute, so it is always enabled.
        AddLayer = new ButtonViewModel()
        {
            Content = "Add",
            Command = new DelegateCommand(AddLayerViewModel, CanAddLayerViewModel)
        };
        RemoveLayer = new ButtonViewModel()
        {
            Content = "Remove",
            Command = new DelegateCommand(RemoveLayerViewModel, CanRemoveLayerViewModel)
        };
        ClearLayer = new ButtonViewModel()
        {
            Content = "Clear",
            Command = new DelegateCommand(ClearLayerViewModel)
        };

        // The headers are built while Unit still holds its default. The bindings at the end of
        // this constructor carry later Unit values to the bar-diameter and spacing headers only.
        DirectionColumnHeader  = ViewModelFactory.CreateHeader("Direction",     string.Empty,      "", "");
        BarDiameterColumnHeader = ViewModelFactory.CreateHeader("Bar diameter", (MeasurementUnit)Unit, "", "");
        SpacingColumnHeader    = ViewModelFactory.CreateHeader("Spacing",       (MeasurementUnit)Unit, "", "");
        NumbersOfBarsPerMeterColumnHeader =ViewModelFactory.CreateHeader("number of bars", "[/m]" ,"", "");
        // The combo box shows each mode through ConvertToString, which throws for any value other
        // than Spacing and NumberOfBarsPerMeter.
        InputMode = ViewModelFactory.CreateInput<HeaderViewModel, ComboBoxViewModel<EReinforcementLayerInputMode>>(
            () => ViewModelFactory.CreateHeader("heading of third column", "", "", ""),
            () => ViewModelFactory.CreateComboBox<EReinforcementLayerInputMode>(layerInputMode => ConvertToString(layerInputMode)));

        m_ratio           = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(() => ViewModelFactory.CreateHeader("Reinforcement ratio", "[%]", "ρ", "l"),
                                                                                            () => ViewModelFactory.CreateTwoWayText<double>());
        // The effective-depth header starts in millimetres; the model constructor later binds Unit
        // to this header's unit.
        m_effectiveDepth  = ViewModelFactory.CreateInput<HeaderViewModel, TwoWayTextViewModel<double>>(() => ViewModelFactory.CreateHeader("Effective depth", (MeasurementUnit)Linear.mm, "d"),
                                                                                               () => ViewModelFactory.CreateTwoWayText<double>());
        m_bindings.AddOneWay(() => Unit,
                                         () => BarDiameterColumnHeader.Unit);
        m_bindings.AddOneWay(() => Unit,
                                         () => SpacingColumnHeader.Unit);
    }

    /// <summary>
    /// Chaining to this() first ensures the layer binding and its handler exist before LayersSource
    /// is set, so the assignment below already produces Layers.
    /// </summary>
    public ReinforcementInputLayersViewModel(IReinforcementInputLayers layers, Expression<Func<EDesignCode>> designCodeResolver) : this()
    {
        m_input     = layers.ThrowIfNull(nameof(layers));
        // Layer view models created here receive Unit before it is set. They pick up millimetres
        // through the binding that Create adds, once Unit is assigned below.
        LayersSource = layers.Layers;

        Unit        = Linear.mm;

        // ForceTargetUpdate pushes the resolver's current value at once, so DesignCode is correct
        // before the first change notification arrives.
        m_bindings.AddOneWay(designCodeResolver.ThrowIfNull(nameof(designCodeResolver)), () => DesignCode)
                  .ForceTargetUpdate();
        // Two-way, so choosing a mode in the combo box writes it to the model. It is forced so
        // that the combo box first shows the model's current mode.
        m_bindings.AddTwoWay(() => layers.InputMode,
                                          () => InputMode.Content.SelectedItem)
                  .ForceTargetUpdate();
        // Only one of this header and the number-of-bars header is visible for each mode. For
        // example, Spacing shows this header and hides the other, and NumberOfBarsPerMeter does
        // the reverse.
        m_bindings.AddOneWay(() => layers.InputMode,
                                          () => SpacingColumnHeader.IsVisible,
                                          m => m == EReinforcementLayerInputMode.Spacing,
                                          false)
                  .ForceTargetUpdate();
        m_bindings.AddOneWay(() => layers.InputMode,
                                          () => NumbersOfBarsPerMeterColumnHeader.IsVisible,
                                          m => m == EReinforcementLayerInputMode.NumberOfBarsPerMeter,
                                          false)
                  .ForceTargetUpdate();
        // One-way, so the ratio field shows the model's ratio; edits in the field are not written
        // back by this binding.
        m_bindings.AddOneWay(() => layers.ReinforcementRatio,
                             () => Ratio.Content.Value,
                             0.0d)
                  .ForceTargetUpdate();
        // Unit follows the effective-depth header's unit, which is set to millimetres when the
        // header is created.
        m_bindings.AddOneWay(() => EffectiveDepth.Header.Unit,
                             () => Unit);
        // The model height is held as an SI value and converted into the current Unit for display.
        // For example, 0.25 (metres) with Unit set to mm shows 250.
        m_bindings.AddOneWay(() => layers.EffectiveHeight.Value,
                             () => EffectiveDepth.Content.Value,
            modelData => new ValueSIConverter().FromValueSI<Linear>(modelData, Unit),
                             0.0d)
                  .ForceTargetUpdate();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Null unless the model constructor was used.
    /// </summary>
    public IReinforcementInputLayers Input => m_input;

    public MeasurementUnit<Linear> Unit
    {
        get => m_unit;
        set
        {
            if (m_unit != value)
            {
                m_unit = value;
                firePropertyChangedEvent(m_unitArgs);
            }
        }
    }

    public IReinforcementLayerCollection LayersSource
    {
        get => m_layersSource;
        set
        {
            if (m_layersSource != value)
            {
                m_layersSource = value;
                firePropertyChangedEvent(m_layersSourceArgs);
            }
        }
    }

    /// <summary>
    /// The outgoing collection is detached from its source before it is replaced, so only the
    /// current collection stays tied to the model collection.
    /// </summary>
    public ObservableViewModelCollection<ReinforcementLayerViewModel, IReinforcementLayer> Layers 
    { 
        get => m_layers;
        set
        {
            if (m_layers != value)
            {
                if (m_layers != null)
                {
                    m_layers.DetachSource();
                }
                m_layers = value;
                firePropertyChangedEvent(m_layersArgs);
            }
        }
    }

    public ButtonViewModel AddLayer 
    { 
        get => m_addLayer;
        set
        {
            if (m_addLayer != value)
            {
                m_addLayer = value;
                firePropertyChangedEvent(m_addLayerArgs);
            }
        }
    }

    public ButtonViewModel RemoveLayer 
    { 
        get => m_removeLayer;
        set
        {
            if (m_removeLayer != value)
            {
                m_removeLayer = value;
                firePropertyChangedEvent(m_removeLayerArgs);
            }
        }
    }

    public ButtonViewModel ClearLayer 
    { 
        get => m_clearLayer;
        set
        {
            if (m_clearLayer != value)
            {
                m_clearLayer = value;
                firePropertyChangedEvent(m_clearLayerArgs);
            }
        }
    }


    public HeaderViewModel DirectionColumnHeader
    {
        get => m_directionColumnHeader;
        set
        {
            if (m_directionColumnHeader != value)
            {
                m_directionColumnHeader = value;
                firePropertyChangedEvent(m_directionColumnHeaderArgs);
            }
        }
    }

    public HeaderViewModel BarDiameterColumnHeader
    {
        get => m_barDiameterColumnHeader;
        set
        {
            if (m_barDiameterColumnHeader != value)
            {
                m_barDiameterColumnHeader = value;
                firePropertyChangedEvent(m_barDiameterColumnHeaderArgs);
            }
        }
    }

    public HeaderViewModel SpacingColumnHeader
    {
        get => m_spacingColumnHeader;
        set
        {
            if (m_spacingColumnHeader != value)
            {
                m_spacingColumnHeader = value;
                firePropertyChangedEvent(m_spacingColumnHeaderArgs);
            }
        }
    }

    public HeaderViewModel NumbersOfBarsPerMeterColumnHeader
    {
        get => m_numbersOfBarsPerMeterColumnHeader;
        set
        {
            if (m_numbersOfBarsPerMeterColumnHeader != value)
            {
                m_numbersOfBarsPerMeterColumnHeader = value;
                firePropertyChangedEvent(m_numbersOfBarsPerMeterColumnHeaderArgs);
            }
        }
    }

    public InputViewModel<HeaderViewModel, ComboBoxViewModel<EReinforcementLayerInputMode>> InputMode
    {
        get => m_inputMode;
        set
        {
            if (m_inputMode != value)
            {
                m_inputMode = value;
                firePropertyChangedEvent(m_inputModeArgs);
            }
        }
    }
    /// <summary>
    /// Returns a new two-element array on every read, so callers cannot change a shared instance.
    /// </summary>
    public EReinforcementLayerDirection[] Directions => new[]
    {
        EReinforcementLayerDirection.Horizontal, 
        EReinforcementLayerDirection.Vertical
    };

    public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> Ratio => m_ratio;
    public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> EffectiveDepth => m_effectiveDepth;

    /// <summary>
    /// With two EDesignCode arguments, Equals resolves to object.Equals, which compares the boxed
    /// values rather than calling the layer overload below.
    /// </summary>
    public EDesignCode DesignCode
    {
        get => m_designCode;
        set
        {
            if(!Equals(m_designCode, value))
            {
                m_designCode = value;
                firePropertyChangedEvent(m_designCodeArgs);
            }
        }
    }
    #endregion
    #region Methods

    
    private String ConvertToString(EReinforcementLayerInputMode inputMode)
    {
        switch (inputMode)
        {
            case EReinforcementLayerInputMode.Spacing:
                return "spacing";
            case EReinforcementLayerInputMode.NumberOfBarsPerMeter:
                return "number of bars per metre";
            default: throw new ArgumentException("Unbekannter Enum-Wert");
        }
    }

    /// <summary>
    /// The current Unit is copied first, and the one-way binding then carries later Unit changes
    /// into this layer view model.
    /// </summary>
    private ReinforcementLayerViewModel Create(IReinforcementLayer layer)
    {
        var viewModel = new ReinforcementLayerViewModel(layer)
        {
            Unit = Unit,
        };
        viewModel.AddOneWayBinding(() => Unit, () => viewModel.Unit);
        return viewModel;
    }

    /// <summary>
    /// Both null counts as a match and one null as no match. Otherwise the layer is compared with
    /// the view model's Model using ==, so each layer pairs with the view model built for it.
    /// </summary>
    protected bool Equals(IReinforcementLayer model, ReinforcementLayerViewModel viewModel)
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
    /// Allows at most four layers: with three layers the command is enabled, and once the fourth is
    /// added it is disabled.
    /// </summary>
    protected bool CanAddLayerViewModel(object parameter)
    {
        return LayersSource.Count < 4;
    }

    protected void AddLayerViewModel(object parameter)
    {
        LayersSource.AddNew();
    }

    /// <summary>
    /// Expects the selected rows as an ObservableCollection&lt;object&gt;, or a subclass of it; any
    /// other parameter disables Remove. Cast throws if a selected item is not a
    /// ReinforcementLayerViewModel.
    /// </summary>
    protected bool CanRemoveLayerViewModel(object parameter)
    {
        if (parameter != null && typeof(System.Collections.ObjectModel.ObservableCollection<object>).IsAssignableFrom(parameter.GetType()))
        {
            var viewModels = ((System.Collections.ObjectModel.ObservableCollection<object>)parameter)
                               .Cast<ReinforcementLayerViewModel>()
                               .ToList();

            // Enabled only for a non-empty selection in which every item has a model still in
            // LayersSource. For example, with two rows selected and one model already removed, the
            // result is false.
            return viewModels.Count > 0 && viewModels.TrueForAll(vm =>
                vm != null && vm.Model != null && LayersSource.Contains(vm.Model));
        }

        return false;
    }

    /// <summary>
    /// The same type check as CanRemoveLayerViewModel; a parameter of another type removes nothing.
    /// </summary>
    protected void RemoveLayerViewModel(object parameter)
    {
        if (parameter != null && typeof(System.Collections.ObjectModel.ObservableCollection<object>).IsAssignableFrom(parameter.GetType()))
        {
            ((System.Collections.ObjectModel.ObservableCollection<object>)parameter)
               .Cast<ReinforcementLayerViewModel>()
               .Select(vm => vm.Model)
               .ToList()
               .ForEach(m => LayersSource.Remove(m));
        }
    }

    /// <summary>
    /// Empties the model collection only; the view models are not touched directly, and Layers is
    /// expected to follow its source collection.
    /// </summary>
    protected void ClearLayerViewModel(object parameter)
    {
        LayersSource.Clear();
    }
    #endregion
}
}
