/*
 * Drives a start dialog that chooses a region, either from two check boxes or from a Region set
 * beforehand. The Start button's command is enabled by CanStartExecute. When run, StartExecute
 * copies the checked box into Region and sets DialogResult. Each setter raises a change
 * notification only when the value differs.
 */
namespace RalroTia.Windows.ViewModels.Host
{
  using FentaVan.Extensions;
  using FentaVan.Windows.ViewModels;
  using FentaVan.WPF.Controls;
  using RalroTia.Contracts;
  using System.ComponentModel;

  public class SplashScreenViewModel
    : AbstractDialogViewModel,
    IDialogViewModel
  {
    private static readonly PropertyChangedEventArgs m_regionArgs = EventExtensions.CreatePropertyChangedArgs<SplashScreenViewModel>(
      o => o.Region);
    private static readonly PropertyChangedEventArgs m_isAustraliaCheckedArgs = EventExtensions.CreatePropertyChangedArgs<SplashScreenViewModel>(
      o => o.IsAustraliaChecked);
    private static readonly PropertyChangedEventArgs m_isUnitedKingdomCheckedArgs = EventExtensions.CreatePropertyChangedArgs<SplashScreenViewModel>(
      o => o.IsUnitedKingdomChecked);
    private static readonly PropertyChangedEventArgs m_isRegionSelectionVisibleArgs = EventExtensions.CreatePropertyChangedArgs<SplashScreenViewModel>(
      o => o.IsRegionSelectionVisible);
    private static readonly PropertyChangedEventArgs m_startArgs = EventExtensions.CreatePropertyChangedArgs<SplashScreenViewModel>(
      o => o.Start);

    private ERegion? m_region;
    private bool m_isAustraliaChecked;
    private bool m_isUnitedKingdomChecked;
    /// <summary>
    /// Starts as true, and nothing in this class changes it.
    /// </summary>
    private bool m_isRegionSelectionVisible = true;
    private ButtonViewModel m_start;

    public SplashScreenViewModel()
    {
      Start = new ButtonViewModel
      {
        Content = "Start",
        Command =
          new DelegateCommand(
            StartExecute,
            CanStartExecute)
      };

      Title = string.Empty;
    }

    public ERegion? Region
    {
      get { return m_region; }
      set
      {
        // object.Equals compares the nullable values by value, so assigning the same region again,
        // or null over null, raises no event.
        if (!object.Equals(m_region, value))
        {
          m_region = value;
          firePropertyChangedEvent(m_regionArgs);
        }
      }
    }

    public bool IsAustraliaChecked
    {
      get { return m_isAustraliaChecked; }
      set
      {
        if (!object.Equals(m_isAustraliaChecked, value))
        {
          m_isAustraliaChecked = value;
          firePropertyChangedEvent(m_isAustraliaCheckedArgs);
        }
      }
    }

    public bool IsUnitedKingdomChecked
    {
      get { return m_isUnitedKingdomChecked; }
      set
      {
        if (!object.Equals(m_isUnitedKingdomChecked, value))
        {
          m_isUnitedKingdomChecked = value;
          firePropertyChangedEvent(m_isUnitedKingdomCheckedArgs);
        }
      }
    }

    public bool IsRegionSelectionVisible
    {
      get { return m_isRegionSelectionVisible; }
      set
      {
        if (!object.Equals(m_isRegionSelectionVisible, value))
        {
          m_isRegionSelectionVisible = value;
          firePropertyChangedEvent(m_isRegionSelectionVisibleArgs);
        }
      }
    }

    public ButtonViewModel Start
    {
      get { return m_start; }
      set
      {
        if (m_start != value)
        {
          m_start = value;
          firePropertyChangedEvent(m_startArgs);
        }
      }
    }

    private bool CanStartExecute(object parameter)
    {
      // Exactly one checked box enables Start. With both or neither checked, Start depends on
      // Region: both checked with Region null gives false, while both checked with Region already
      // set gives true.
      if (IsAustraliaChecked ^ IsUnitedKingdomChecked)
        return true;

      if (Region == null)
        return false;

      return true;
    }

    private void StartExecute(object parameter)
    {
      // Australia is tested first, so it wins when both boxes are checked. With neither checked,
      // Region keeps whatever value it already had.
      if (IsAustraliaChecked)
      {
        Region = ERegion.Australia;
      }
      else if (IsUnitedKingdomChecked)
      {
        Region = ERegion.UnitedKingdom;
      }

      DialogResult = true;
    }
  }
}
