using System.Windows.Controls;

namespace RalroTia.Windows.Controls
{
    /// <summary>
    /// The validation pane: lists the messages of the ValidationViewModel it is given as
    /// DataContext.
    /// </summary>
    public partial class ValidationView : UserControl
    {
        public ValidationView()
        {
            InitializeComponent();
        }
    }
}
