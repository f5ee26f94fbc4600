/*
 * Edits the single Vmax factor of an As3600 parameter set in a dialog. The constructor that takes
 * the parameter set chains to the parameterless one, so the text view model and both buttons exist
 * first. It then binds the text field two-way to the parameter and forces each binding's target
 * update. OK checks that the value lies from 1 to 3 before it ends the bindings and sets
 * DialogResult. Default asks the parameter set to reset itself.
 */
namespace RalroTia.Windows.ViewModels.Host
{
  using System;
  using System.Linq;
  using FentaVan.Extensions;
  using FentaVan.WPF.Controls;
  using RalroTia.Contracts;

  public sealed class NationalAnnexParametersAs3600DialogViewModel
    : AbstractDialogViewModel
  {
    private readonly INationalAnnexParametersAs3600 m_nationalAnnexParameters;
    private readonly TwoWayTextViewModel<double> m_vmaxFactor;
    private readonly FentaVan.Windows.ViewModels.ButtonViewModel m_okButton;
    private readonly FentaVan.Windows.ViewModels.ButtonViewModel m_defaultButton;

    public NationalAnnexParametersAs3600DialogViewModel()
    {
      m_vmaxFactor = ViewModelFactory.CreateTwoWayText<Double>();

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
      Title = (String)"As3600 Parameter Settings";
    }

    public NationalAnnexParametersAs3600DialogViewModel(
      INationalAnnexParametersAs3600 nationalAnnexParameters)
      : this()
    {
      m_nationalAnnexParameters = nationalAnnexParameters.ThrowIfNull("nationalAnnexParameters");

      m_bindings.AddTwoWay<double>(
        () => NationalAnnexParameters.VmaxFactor,
        () => VmaxFactor.Value);

      foreach (var _binding in m_bindings)
      {
        _binding.ForceTargetUpdate();
      }
    }

    public INationalAnnexParametersAs3600 NationalAnnexParameters
    {
      get { return m_nationalAnnexParameters; }
    }

    public TwoWayTextViewModel<double> VmaxFactor
    {
      get { return m_vmaxFactor; }
    }

    public FentaVan.Windows.ViewModels.ButtonViewModel OkButton
    {
      get { return m_okButton; }
    }

    public FentaVan.Windows.ViewModels.ButtonViewModel DefaultButton
    {
      get { return m_defaultButton; }
    }

    private void successfulClose()
    {
      // Both bounds are inclusive, so 1.0 and 3.0 pass. A value of 3.5 shows the upper-bound
      // message and returns, leaving the dialog open and the bindings intact.
      if (VmaxFactor.Value > 3.0)
      {
        System.Windows.MessageBox.Show("Vmax factor has to be lower or equal 3!");
        return;
      }

      if (VmaxFactor.Value < 1.0)
      {
        System.Windows.MessageBox.Show("Vmax factor has to be greater or equal 1!");
        return;
      }

      // Bindings that are IDisposable are disposed and the list is cleared before DialogResult is
      // set, so none of them outlives a successful close.
      foreach (var disposable in m_bindings.OfType<IDisposable>())
      {
        disposable.Dispose();
      }
      m_bindings.Clear();

      DialogResult = true;
    }

    private void setDefault()
    {
      // This is null-conditional: an instance made with only the parameterless constructor has no
      // parameter set, so Default does nothing.
      NationalAnnexParameters?.SetDefault();
    }
  }
}
