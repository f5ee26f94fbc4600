namespace RalroTia.Contracts
{
    /// <summary>
    /// The AS 3600 rule that limits the stud spacing of an arrangement.
    /// </summary>
    public enum EAS3600MaxStudSpacing
    {
        ThreeQuartetToHeight,
        SevenTenThsOfHeadHeight,
        Requirement_0_min_first,
        Requirement_0_min_second,
        Maximum_Limit_500,
        BS8110
    }
}
