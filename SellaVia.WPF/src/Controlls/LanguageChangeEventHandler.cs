using System.Globalization;

namespace SellaVia.WPF.Controlls
{
    /// <summary>
    /// Handler of <see cref="ILanguageChangeCommand.Executed"/>: the user interface language changed
    /// from <paramref name="oldCulture"/> to <paramref name="newCulture"/>.
    /// </summary>
    public delegate void LanguageChangeEventHandler(object sender, CultureInfo newCulture, CultureInfo oldCulture);
}
