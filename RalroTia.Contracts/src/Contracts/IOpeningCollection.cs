namespace RalroTia.Contracts
{
    /// <summary>
    /// The openings of one shape in a slab.
    /// </summary>
    public interface IOpeningCollection<T> : IElementCollection<T>
    {
    }

    /// <summary>
    /// The reinforcement layers of a slab.
    /// </summary>
    public interface IReinforcementLayerCollection : IElementCollection<IReinforcementLayer>
    {
    }
}
