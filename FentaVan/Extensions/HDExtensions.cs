namespace FentaVan.Extensions
{
    /// <summary>
    /// Holder for helpers of the HD family. The tree only names this class in a using alias
    /// (<c>using HExtension = FentaVan.Extensions.HDExtensions;</c>) and calls no member of it.
    /// </summary>
    public static class HDExtensions
    {
    }
}
