/*
 * Code-behind for a dimension text editor window. It opens at a screen location set by the caller
 * with its text selected, closes on Escape or Cancel, and treats Return as a click on OK.
 */
using System.Windows;
using System.Windows.Input;

namespace RalroTia.Graphic3D.Windows.Controls
{
    /// <summary>
    /// Interaction logic for DimEditor.xaml
    /// </summary>
    public partial class DimEditor : Window
    {
        public DimEditor()
        {
            InitializeComponent();
        }

        private Point locationPt;
        public Point Location
        {
            get { return locationPt; }
            set { locationPt = value; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Location must be set before the window loads; changing it later does not move the
            // window.
            Top = locationPt.Y;
            Left = locationPt.X;
            this.DimensionLineText.Focus();
            this.DimensionLineText.SelectAll();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }

            if (e.Key == Key.Return)
            {
                // Raising Click sends Return through the same handler as a mouse click on OK.
                this.OkButton.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
        }
    }
}
