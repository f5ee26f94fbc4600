namespace RalroTia.Contracts
{
    /// <summary>
    /// Results of a load-increase factor calculation.
    /// </summary>
    public interface ILoadIncreaseResults
    {
    }
}
