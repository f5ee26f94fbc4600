/*
 * The two tangent lengths an IOpeningModel also carries, read-only here.
 */
namespace RalroTia.Contracts
{
    public  interface IOpeningTangentLength
    {
        double LengthOutTangent1 { get; }

        double LengthOutTangent2 { get; }
    }
}
