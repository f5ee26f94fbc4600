/*
 * Regions a position can belong to; IGeometryModel.Region holds one.
 */
namespace RalroTia.Contracts
{
    public enum ERegion
    {
        Australia,
        UnitedKingdom
    }
}
