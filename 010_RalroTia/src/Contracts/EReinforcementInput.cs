namespace RalroTia.Contracts
{
    /// <summary>
    /// Whether effective height is typed directly or derived from layers.
    /// </summary>
    public enum EReinforcementInput
    {
        EffectiveHeight,
        DirectionLayers
    }
}
