namespace RalroTia.Contracts
{
    /// <summary>
    /// Which document is sent to print.
    /// </summary>
    public enum EPrintSubject
    {
        /// <summary>
        /// The results report of the current position.
        /// </summary>
        PrintingResults,
        /// <summary>
        /// The parts list.
        /// </summary>
        PrintingPartsList
    }
}
