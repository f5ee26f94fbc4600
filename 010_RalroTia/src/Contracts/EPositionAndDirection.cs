namespace RalroTia.Contracts
{
    /// <summary>
    /// Role of a placed stud rail position, or a gap point between rails.
    /// </summary>
    public enum EPositionAndDirection
    {
        MainRail,
        SecondaryRail,
        GapPoint,
        ConstructiveRail
    }
}
