namespace RalroTia.Contracts
{
    /// <summary>
    /// Sub-category of a main rail position; Default is the plain main rail (sub-category 0).
    /// </summary>
    public enum EMainrail_category
    {
        Default = 0
    }
}
