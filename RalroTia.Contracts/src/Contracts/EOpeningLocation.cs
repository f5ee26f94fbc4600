/*
 * Location of an opening: inside, outside or partly outside.
 */
namespace RalroTia.Contracts
{
    public enum EOpeningLocation
    {
        Inside,
        Outside,
        PartlyOutside
    }
}
