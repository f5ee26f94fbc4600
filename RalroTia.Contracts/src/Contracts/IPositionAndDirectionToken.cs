namespace RalroTia.Contracts
{
    /// <summary>
    /// Extra information that an arrangement step attaches to a rail position.
    /// </summary>
    public interface IPositionAndDirectionToken
    {
    }
}
