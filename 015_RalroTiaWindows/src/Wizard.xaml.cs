using System.Windows;

namespace RalroTia.Windows
{

    /// <summary>
    /// The merged-print wizard window. Its DataContext is a WizardViewModel; the one who shows it
    /// registers it with the service provider, so that Finish can set the dialog result and close
    /// it, and shows it as a dialog. Cancel closes it through the button's IsCancel.
    /// </summary>
    public partial class Wizard : Window
    {

        public Wizard()
        {
            InitializeComponent();
        }

    }

}
