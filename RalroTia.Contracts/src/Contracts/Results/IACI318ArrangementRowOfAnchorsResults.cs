namespace RalroTia.Contracts.Results
{
    /// <summary>
    /// Results of one row of anchors of an ACI 318 arrangement.
    /// </summary>
    public interface IACI318ArrangementRowOfAnchorsResults
    {
    }
}
