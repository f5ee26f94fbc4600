namespace RalroTia.Contracts
{
    /// <summary>
    /// Whether effective height is typed directly with the reinforcement ratio or derived from
    /// layers. The values index Reinforcement's array of inputs, so their order is fixed.
    /// </summary>
    public enum EReinforcementInput
    {
        RatioHeight = 0,
        Layers = 1
    }
}
