namespace RalroTia.Contracts
{
    /// <summary>
    /// Whether DXF output is written as one run or several.
    /// </summary>
    public enum EDXFRunOutput
    {
        Single,
        Multiple,
    }
}
