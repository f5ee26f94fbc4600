/*
 * Shows restoration files in a list view bound to a RestorationViewModel. Changing the selection
 * updates the view model's current item, which Load returns through RestoreFile with a true
 * result. Delete removes one file, Delete All removes every listed file from disk and empties the
 * list, and Close ends with no result. The collection is filled before it becomes the DataContext.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace RalroTia.Windows.Controls.ProjectExplorer.Restoration
{
    /// <summary>
    /// Interaction logic for RestorationDialog.xaml
    /// </summary>
    public partial class RestorationDialog : Window
    {
        RestorationViewModel _viewModel;

        public FileInfo RestoreFile { get; private set; }

        public RestorationDialog(List<FileInfo> restorationFiles)
        {
            InitializeComponent();

            _viewModel = new RestorationViewModel();

            foreach (FileInfo fileInfo in restorationFiles)
            {
                _viewModel.RestorationFiles.Add(fileInfo);
            }

            DataContext = _viewModel;
        }

        /// <summary>
        /// Deletes the current item's file on disk, then removes the selected entry from the list;
        /// selection changes keep these two the same. Index 0 is then selected again.
        /// </summary>
        private void bnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.CurrentItem != null)
            {
                _viewModel.CurrentItem.Delete();
            }

            if (lvRestorationFiles != null && lvRestorationFiles.SelectedItem != null)
            {
                _viewModel.RestorationFiles.Remove(lvRestorationFiles.SelectedItem as FileInfo);
            }

            if (lvRestorationFiles.Items.Count > -1)
            {
                lvRestorationFiles.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Every file is deleted before the collection is cleared, because removing entries inside
        /// the foreach would break the enumeration.
        /// </summary>
        private void bnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (FileInfo fileInfo in _viewModel.RestorationFiles)
            {
                fileInfo.Delete();
            }

            _viewModel.RestorationFiles.Clear();
        }

        /// <summary>
        /// Closes with no result, so the caller's ShowDialog() == true check fails and no file is
        /// returned.
        /// </summary>
        private void bnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = null;
            this.Close();
        }

        /// <summary>
        /// Returns the current item, which is null when nothing is selected, and the true result is
        /// what makes the caller read RestoreFile.
        /// </summary>
        private void bnLoad_Click(object sender, RoutedEventArgs e)
        {
            RestoreFile = _viewModel.CurrentItem;
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Keeps CurrentItem in step with the list view; no selection gives null.
        /// </summary>
        private void lvRestorationFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _viewModel.CurrentItem = lvRestorationFiles.SelectedItem as FileInfo;
        }
    }
}
