namespace RalroTia.Contracts
{
    /// <summary>
    /// Sign of a rotation or direction used by arcs and edges. On an edge model it gives the side of
    /// the column the slab edge lies on: EdgeX (the edge parallel to X) Positive above (+Y),
    /// Negative below; EdgeY (parallel to Y) Positive right (+X), Negative left.
    /// </summary>
    public enum EMathDirection
    {
        Positive,
        Negative
    }
}
