namespace FentaVan.IO
{
    /// <summary>
    /// The application's side of loading and saving: the load/save service asks it whether there
    /// are unsaved changes and has it read or write the file named by
    /// <see cref="ILoadSaveService.FileName"/>.
    /// </summary>
    public interface ILoadSaveDocument
    {
        /// <summary>
        /// True when the document has changes that are not saved.
        /// </summary>
        bool DataChanged();

        /// <summary>
        /// Loads the current file; returns whether that succeeded.
        /// </summary>
        bool LoadFile();

        /// <summary>
        /// Saves to the current file; returns whether that succeeded.
        /// </summary>
        bool SaveFile();
    }
}
