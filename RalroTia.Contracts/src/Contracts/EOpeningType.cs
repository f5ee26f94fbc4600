namespace RalroTia.Contracts
{
    /// <summary>
    /// Kind of opening, as stored on an opening model.
    /// </summary>
    public enum EOpeningType
    {
        Default,
        Contructive,
        Virtual,
        /// <summary>
        /// Near enough to the column to cut the control perimeter; a new opening model starts so.
        /// </summary>
        Critical,
        /// <summary>
        /// Far enough from the column to be left out; it gets no tangents.
        /// </summary>
        Noncritical
    }
}
