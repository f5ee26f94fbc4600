/*
 * How the load increase factor is obtained; ILoading.LoadIncreaseFactorInput holds one.
 */
namespace RalroTia.Contracts
{
    public enum ELoadIncreaseFactor
    {
        Calculated,
        Default,
        Input,
    }
}
