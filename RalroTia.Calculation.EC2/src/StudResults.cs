/*
 * Holds the counts, measured sizes and labels for one group of rails. Only this assembly can set
 * the counts and strings, and the measurements are get-only objects that are filled in place.
 */
using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Calculation.EC2
{
    class StudResults : IRailResults
    {
        public StudResults()
        {
        }

        public int RailCount { get; internal set; }
        public int StudCount { get; internal set; }
        public Linear RailLength { get; } = Linear.Create();
        public Linear StudHeight { get; } = Linear.Create();
        public Linear StudDiameter { get; } = Linear.Create();
        public Linear StudDistance { get; } = Linear.Create();
        public string SystemReference { get; internal set; }
        public string Marking { get; internal set; }
    }
}
