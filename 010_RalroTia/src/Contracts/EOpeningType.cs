namespace RalroTia.Contracts
{
    /// <summary>
    /// Kind of opening, as stored on an opening model.
    /// </summary>
    public enum EOpeningType
    {
        Default,
        Contructive,
        Virtual
    }
}
