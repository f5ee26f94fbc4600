namespace RalroTia.Contracts
{
    /// <summary>
    /// Sign of a rotation or direction used by arcs and edges.
    /// </summary>
    public enum EMathDirection
    {
        Positive,
        Negative
    }
}
