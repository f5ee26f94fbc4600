/*
 * Creates its own Graphic2DViewModel as DataContext, which Graphic2DService later reads back to
 * wire up.
 */
using System.Windows.Controls;

namespace RalroTia.Graphic2D
{
    public partial class Graphic2DControl : UserControl
    {
        public Graphic2DControl()
        {
            DataContext = new Graphic2DViewModel();
            InitializeComponent();
        }
    }
}
