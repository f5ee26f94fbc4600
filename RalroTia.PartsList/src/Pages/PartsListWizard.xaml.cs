/*
 * Runs a wizard dialog whose pages come from the PartsListWizardViewModel found in DataContext.
 * Init must be called once that DataContext is set, because it attaches the Finished handler and
 * shows the first page. Back and Next ask the view model to move, then put its current
 * ContentElement into mainBorder. Finished closes the dialog with a true result, and Cancel closes
 * it with false.
 */
using FentaVanApp.Helpers;
using RalroTia.Contracts;
using RalroTia.PartsList.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalroTia.PartsList.Pages
{
    /// <summary>
    /// Interaction logic for PartsListWizard.xaml
    /// </summary>
    public partial class PartsListWizard : Window
    {
        private PartsListWizardViewModel vm;

        public PartsListWizard(object parameter)
        {
            InitializeComponent();
        }

        public void Init()
        {
            // If DataContext is not a PartsListWizardViewModel, vm is null and the next line
            // throws.
            vm = this.DataContext as PartsListWizardViewModel;
            vm.Finished += vm_Finished;
            this.SetContentElement();
        }

        void vm_Finished(object sender, EventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void SetContentElement()
        {
            this.mainBorder.Child = vm.ContentElement;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            vm.Back();
            // The element is read again after each move, so the border shows whichever page the
            // view model now exposes.
            this.SetContentElement();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            vm.Next();
            this.SetContentElement();
        }
    }
}
