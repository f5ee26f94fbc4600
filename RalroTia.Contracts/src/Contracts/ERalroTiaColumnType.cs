/*
 * The two column treatments IGeometryModel.LargeAndElongatedColumns can select.
 */
namespace RalroTia.Contracts
{
    public enum ERalroTiaColumnType
    {
        BestPractice,
        Ec2
    }
}
