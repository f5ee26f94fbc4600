namespace FentaVan.IO
{
    /// <summary>
    /// Opens, saves and names the current document for the application commands (New, Open, Save,
    /// Save As, the window's close). The service shows the file dialogs and the unsaved-changes
    /// question; the program registers it with its window.
    /// </summary>
    public interface ILoadSaveService
    {
        /// <summary>
        /// Path of the current document; empty for a new document that has not been saved yet.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Asks whether unsaved changes are to be saved first (and saves them when so chosen).
        /// Returns false when the user cancels, so that the action that asked does not go ahead.
        /// </summary>
        bool SecurityQuestion();

        /// <summary>
        /// Asks for a file to open and loads it.
        /// </summary>
        void Load();

        /// <summary>
        /// Loads the given file (for example one named on the command line).
        /// </summary>
        void Load(string fileName);

        /// <summary>
        /// Saves under <see cref="FileName"/>, or asks for a name first when there is none.
        /// </summary>
        void Save();

        /// <summary>
        /// Asks for a file name and saves under it.
        /// </summary>
        void SaveAs();
    }
}
