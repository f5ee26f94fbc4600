/*
 * Edits a Eurocode parameter set in a dialog: nine numeric factors shown as text fields and one
 * boolean option shown as a check box. The parameterless constructor builds these inputs and the
 * OK and Default buttons but binds nothing. The constructor that takes the parameter set chains to
 * it, then binds each input two-way to the parameter of matching name and forces every binding's
 * target update. OK closes with no range checks and ends the bindings. Default asks the parameter
 * set to reset itself.
 */
namespace RalroTia.Windows.ViewModels.Host
{
  using System;
  using System.Linq;
  using FentaVan.Extensions;
  using FentaVan.WPF.Controls;
  using RalroTia.Contracts;

  public sealed class NationalAnnexParametersEc2DialogViewModel
    : AbstractDialogViewModel
  {
    private readonly INationalAnnexParametersEC2 m_nationalAnnexParameters;
    private readonly TwoWayTextViewModel<double> m_betaCornerColumn;
    private readonly TwoWayTextViewModel<double> m_betaEdgeColumn;
    private readonly TwoWayTextViewModel<double> m_betaInternalColumn;
    private readonly TwoWayTextViewModel<double> m_crdCFactor;
    private readonly TwoWayTextViewModel<double> m_vMinFactor;
    private readonly TwoWayTextViewModel<double> m_k1Factor;
    private readonly TwoWayTextViewModel<double> m_vRdMaxFactor;
    private readonly TwoWayTextViewModel<double> m_factorOfDistance;
    private readonly TwoWayTextViewModel<double> m_kMaxVRdcFactor;
    private readonly CheckBoxViewModel m_railMinLengthFromColumnFace;
    private readonly FentaVan.Windows.ViewModels.ButtonViewModel m_okButton;
    private readonly FentaVan.Windows.ViewModels.ButtonViewModel m_defaultButton;

    /// <summary>
    /// Used on its own, this leaves NationalAnnexParameters null and m_bindings without the
    /// parameter bindings, because these are only added in the other constructor.
    /// </summary>
    public NationalAnnexParametersEc2DialogViewModel()
    {
      m_betaCornerColumn = ViewModelFactory.CreateTwoWayText<Double>();
      m_betaEdgeColumn = ViewModelFactory.CreateTwoWayText<Double>();
      m_betaInternalColumn = ViewModelFactory.CreateTwoWayText<Double>();
      m_crdCFactor = ViewModelFactory.CreateTwoWayText<Double>();
      m_vMinFactor = ViewModelFactory.CreateTwoWayText<Double>();
      m_k1Factor = ViewModelFactory.CreateTwoWayText<Double>();
      m_vRdMaxFactor = ViewModelFactory.CreateTwoWayText<Double>();
      m_factorOfDistance= ViewModelFactory.CreateTwoWayText<Double>();
      m_kMaxVRdcFactor= ViewModelFactory.CreateTwoWayText<Double>();
      // The check box is the only non-numeric input. Its label is fixed here, and its IsChecked
      // state is bound to RailMinLengthFromColumnFace in the other constructor.
      m_railMinLengthFromColumnFace =
        new CheckBoxViewModel()
        {
          Content = "Shear rail min’m length to 1.5d from column face"
        };

      m_okButton = new FentaVan.Windows.ViewModels.ButtonViewModel()
      {
        Content = "OK",
        Command = new DelegateCommand(p => successfulClose())
      };
      m_defaultButton = new FentaVan.Windows.ViewModels.ButtonViewModel()
      {
        Content = "Default",
        Command = new DelegateCommand(p => setDefault())
      };
      Title = (String)"Eurocode Parameter Settings";
    }

    public NationalAnnexParametersEc2DialogViewModel(
      INationalAnnexParametersEC2 nationalAnnexParameters)
      : this()
    {
      m_nationalAnnexParameters = nationalAnnexParameters.ThrowIfNull("nationalAnnexParameters");

      // Each call pairs a lambda that reads the parameter with one that reads the matching text
      // view model's Value. Both view models must already exist, which the chained this() call
      // ensures.
      m_bindings.AddTwoWay<double>(
        () => NationalAnnexParameters.BetaCornerColumn,
        () => BetaCornerColumn.Value);

      m_bindings.AddTwoWay<double>(
          () => (double)NationalAnnexParameters.BetaEdgeColumn,
          () => (double)BetaEdgeColumn.Value);

      m_bindings.AddTwoWay<double>(
          () => (double)NationalAnnexParameters.BetaInternalColumn,
          () => (double)BetaInternalColumn.Value);

      m_bindings.AddTwoWay<double>(
          () => (double)NationalAnnexParameters.CrdCFactor,
          () => (double)CrdCFactor.Value);

      m_bindings.AddTwoWay<double>(
          () => (double)NationalAnnexParameters.VMinFactor,
          () => (double)VMinFactor.Value);

      m_bindings.AddTwoWay<double>(
          () => (double)NationalAnnexParameters.K1Factor,
          () => (double)K1Factor.Value);

      m_bindings.AddTwoWay<double>(
          () => (double)NationalAnnexParameters.VRdMaxFactor,
          () => (double)VRdMaxFactor.Value);

      m_bindings.AddTwoWay<double>(
        () => (double)NationalAnnexParameters.FactorOfDistance,
        () => (double)FactorOfDistance.Value);

      m_bindings.AddTwoWay<double>(
        () => (double)NationalAnnexParameters.KmaxVRdcFactor,
        () => (double)KmaxVRdcFactor.Value);

      // RailMinLengthFromColumnFace

      m_bindings.AddTwoWay<Boolean>(
        () => (Boolean)NationalAnnexParameters.RailMinLengthFromColumnFace,
        () => (Boolean)RailMinLengthFromColumnFace.IsChecked);


      // This runs only after all ten bindings (nine numeric, one check box) are registered, so
      // every one of them gets its forced target update.
      foreach (var _binding in m_bindings)
      {
        _binding.ForceTargetUpdate();
      }
    }

    /// <summary>
    /// This is read-only: it is set once by the binding constructor and is null otherwise.
    /// </summary>
    public INationalAnnexParametersEC2 NationalAnnexParameters
    {
      get { return m_nationalAnnexParameters; }
    }

    public TwoWayTextViewModel<double> BetaCornerColumn
    {
      get { return m_betaCornerColumn; }
    }

    public TwoWayTextViewModel<double> BetaEdgeColumn
    {
      get { return m_betaEdgeColumn; }
    }

    public TwoWayTextViewModel<double> BetaInternalColumn
    {
      get { return m_betaInternalColumn; }
    }

    public TwoWayTextViewModel<double> CrdCFactor
    {
      get { return m_crdCFactor; }
    }

    public TwoWayTextViewModel<double> VMinFactor
    {
      get { return m_vMinFactor; }
    }

    public TwoWayTextViewModel<double> K1Factor
    {
      get { return m_k1Factor; }
    }

    public TwoWayTextViewModel<double> VRdMaxFactor
    {
      get { return m_vRdMaxFactor; }
    }

    public TwoWayTextViewModel<double> FactorOfDistance
    {
      get { return m_factorOfDistance; }
    }

    public TwoWayTextViewModel<double> KmaxVRdcFactor
    {
      get { return m_kMaxVRdcFactor; }
    }

    public CheckBoxViewModel RailMinLengthFromColumnFace
    {
      get { return m_railMinLengthFromColumnFace; }
    }

    public FentaVan.Windows.ViewModels.ButtonViewModel OkButton
    {
      get { return m_okButton; }
    }

    public FentaVan.Windows.ViewModels.ButtonViewModel DefaultButton
    {
      get { return m_defaultButton; }
    }

    /// <summary>
    /// The dialog closes without checking any value range. IDisposable bindings are disposed and
    /// the list is cleared before DialogResult becomes true.
    /// </summary>
    private void successfulClose()
    {

      foreach (var disposable in m_bindings.OfType<IDisposable>())
      {
        disposable.Dispose();
      }
      m_bindings.Clear();

      DialogResult = true;
    }

    private void setDefault()
    {
      // Does nothing when NationalAnnexParameters is null, which is the case after the
      // parameterless constructor alone.
      NationalAnnexParameters?.SetDefault();
    }
  }
}
