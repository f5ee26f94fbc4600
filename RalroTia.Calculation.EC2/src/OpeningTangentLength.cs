/*
 * Holds two tangent lengths as plain settable values, with no checks.
 */
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2
{
    class OpeningTangentLength : IOpeningTangentLength
    {
        public OpeningTangentLength()
        {

        }
        public double LengthOutTangent1 { get; set; }

        public double LengthOutTangent2 { get; set; }

    }
}
