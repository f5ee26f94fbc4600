/*
 * How a reinforcement layer is entered: by bar spacing or by bars per metre.
 */
namespace RalroTia.Contracts
{
    public enum EReinforcementLayerInputMode
    {
        Spacing,
        NumberOfBarsPerMeter
    }
}
