/*
 * Result summary for one kind of rail. Counts, reference and marking can be set only within the
 * assembly, while the length, height, diameter and distance quantities are created once and filled
 * in place.
 */
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;

namespace RalroTia.Calculation.AUS
{
    class StudResults : IRailResults
    {
        public int RailCount { get; internal set; }
        public int StudCount { get; internal set; }
        public string SystemReference { get; internal set; }
        public string Marking { get; internal set; }

        public Linear RailLength { get; } = Linear.Create();

        public Linear StudHeight { get; } = Linear.Create();

        public Linear StudDiameter { get; } = Linear.Create();

        public Linear StudDistance { get; } = Linear.Create();

    }
}
