namespace RalroTia.Contracts
{
    /// <summary>
    /// Which document is sent to print.
    /// </summary>
    public enum EPrintSubject
    {
        Result,
        PartList
    }
}
