/*
 * Where a column sits relative to the slab: inside, outside or partly outside.
 */
namespace RalroTia.Contracts
{
    public enum EColumnToSlabLocation
    {
        Inside,
        Outside,
        PartlyOutside
    }
}
