/*
 * Code-behind for the summary page, which takes its SummaryPageViewModel from DataContext and
 * keeps the side start number box to digit-only typed input.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FentaVanApp.Helpers;
using RalroTia.PartsList.ViewModel;

namespace RalroTia.PartsList.Pages
{
    /// <summary>
    /// Interaction logic for SummaryPage.xaml
    /// </summary>
    public partial class SummaryPage : UserControl
    {
        private SummaryPageViewModel viewModel;

        public SummaryPage()
        {
            InitializeComponent();
        }

        public void init()
        {
            viewModel = this.DataContext as SummaryPageViewModel;
            // The view model's OnLoaded runs only if init was called before the control raised
            // Loaded.
            this.Loaded += viewModel.OnLoaded;
        }

        private void SideStartNumberTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            bool isValid = true;
            foreach (char input in e.Text)
            {
                // One non-digit rejects the whole chunk: "12a" gives false, so none of the three
                // characters are entered, while empty text leaves isValid true.
                isValid &= Char.IsDigit(input);
            }
            e.Handled = !isValid;
        }
    }
}
