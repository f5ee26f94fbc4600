namespace RalroTia.Contracts
{
    /// <summary>
    /// Marks a straight corridor, along which a rail is moved (translated) rather than turned.
    /// </summary>
    public interface ITranslateCorridor : ICorridor
    {
    }
}
