using System.Windows;
using FentaVan.Extensions;
using Microsoft.Win32;

namespace FentaVan.IO
{
    /// <summary>
    /// Loads and saves the application's document through its <see cref="ILoadSaveDocument"/>:
    /// the open and save dialogs offer the application's file filter, and the unsaved-changes
    /// question is asked only when the document reports changes.
    /// </summary>
    public class LoadSaveService : ILoadSaveService
    {
        private readonly ILoadSaveDocument m_document;
        private readonly string m_filter;

        /// <param name="filter">File filter of the dialogs, for example "Project (*.prj)|*.prj".</param>
        public LoadSaveService(ILoadSaveDocument document, string filter)
        {
            m_document = document.ThrowIfNull(nameof(document));
            m_filter = filter;
            FileName = string.Empty;
        }

        public string FileName { get; set; }

        /// <summary>
        /// Yes saves first (a save that does not happen cancels), No goes on without saving.
        /// </summary>
        public bool SecurityQuestion()
        {
            if (!m_document.DataChanged())
            {
                return true;
            }

            return Ask();
        }

        private bool Ask()
        {
            switch (MessageBox.Show("Do you want to save the changes?", "Unsaved changes", MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    return SaveOrAsk();
                case MessageBoxResult.No:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Unsaved changes are asked about before another file replaces them.
        /// </summary>
        public void Load()
        {
            if (!SecurityQuestion())
            {
                return;
            }

            var dialog = new OpenFileDialog { Filter = m_filter };
            if (dialog.ShowDialog() == true)
            {
                Load(dialog.FileName);
            }
        }

        /// <summary>
        /// A file that does not load leaves the name of the current one.
        /// </summary>
        public void Load(string fileName)
        {
            string current = FileName;
            FileName = fileName;
            if (!m_document.LoadFile())
            {
                FileName = current;
            }
        }

        public void Save()
        {
            SaveOrAsk();
        }

        public void SaveAs()
        {
            AskAndSave();
        }

        private bool SaveOrAsk()
        {
            if (string.IsNullOrEmpty(FileName))
            {
                return AskAndSave();
            }

            return m_document.SaveFile();
        }

        private bool AskAndSave()
        {
            var dialog = new SaveFileDialog { Filter = m_filter, FileName = FileName };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }

            FileName = dialog.FileName;
            return m_document.SaveFile();
        }
    }
}
