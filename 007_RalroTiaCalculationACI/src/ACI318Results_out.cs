namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// Adds no members; the outer perimeter results reuse the full critical-section layout.
    /// </summary>
    internal class ACI318Results_out : ACI318Results_crit, Contracts.Results.IACI318Results_out
    {
    }
}
