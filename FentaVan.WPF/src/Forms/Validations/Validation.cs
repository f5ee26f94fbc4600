namespace FentaVan.Forms.Validations
{
    /// <summary>
    /// Validation of form input. The tree only names it (an alias in RalroTia.Windows.ViewModels's ColumnViewModel), so it
    /// has no members yet.
    /// </summary>
    public class Validation
    {
    }
}
