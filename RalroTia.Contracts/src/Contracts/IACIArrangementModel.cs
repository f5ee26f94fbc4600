namespace RalroTia.Contracts
{
    /// <summary>
    /// Arrangement data for the ACI 318 calculation.
    /// </summary>
    public interface IACIArrangementModel : IArrangementModel
    {
    }
}
