namespace SellaVia.WPF.Controlls
{
    /// <summary>
    /// The host's command that switches the user interface language. Controls subscribe to
    /// <see cref="Executed"/> to show their texts in the new language.
    /// </summary>
    public interface ILanguageChangeCommand
    {
        /// <summary>
        /// Raised after the language was switched.
        /// </summary>
        event LanguageChangeEventHandler Executed;
    }
}
