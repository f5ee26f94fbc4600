/*
 * Holds what the restoration dialog binds to: localized captions read from the resources on each
 * get, the list of restoration files, and the selected file. It contains no logic, and the
 * dialog's code fills and edits the list.
 */
using RalroTia.Windows.Controls.ProjectExplorer.Properties;
using System.Collections.ObjectModel;
using System.IO;

namespace RalroTia.Windows.Controls.ProjectExplorer.Restoration
{
    internal class RestorationViewModel
    {
        /// <summary>
        /// Observable, so additions, removals and Clear made by the dialog update the bound list
        /// view.
        /// </summary>
        ObservableCollection<FileInfo> _restorationFiles = new ObservableCollection<FileInfo>();

        public RestorationViewModel()
        {
        }

        public string Title { get => Resources.RestorationDialogTitle; }

        public string RestoreDescription { get => Resources.Restore; }
        public string DeleteDescription { get => Resources.Delete; }
        public string DeleteAllDescription { get => Resources.DeleteAll; }
        public string CloseDescription { get => Resources.Close; }

        public ObservableCollection<FileInfo> RestorationFiles
        {
            get { return _restorationFiles; }
            set { _restorationFiles = value; }
        }
        public FileInfo CurrentItem { get; set; }
    }
}
