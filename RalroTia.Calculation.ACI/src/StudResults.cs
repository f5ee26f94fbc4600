using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// Outputs for one rail type; the lengths are created up front, and the counts and text can be
    /// set only inside this assembly.
    /// </summary>
    internal class StudResults : IRailResults
    {
        /// <summary>Gets the rail length.</summary>
        /// <value>The length.</value>
        public Linear RailLength { get; } = Linear.Create();

        /// <summary>Gets the stud height.</summary>
        /// <value>The height.</value>
        public Linear StudHeight { get; } = Linear.Create();

        /// <summary>Gets the diameter.</summary>
        /// <value>The diameter.</value>
        public Linear StudDiameter { get; } = Linear.Create();

        /// <summary>Gets the stud distance.</summary>
        /// <value>The distance.</value>
        public Linear StudDistance { get; } = Linear.Create();

        /// <summary>Gets the count rails per column side.</summary>
        /// <value>The Column rails per side.</value>
        public int RailCount { get; internal set; }

        /// <summary>Gets the count studs per rail.</summary>
        /// <value>The studs per rail.</value>
        public int StudCount { get; internal set; }

        /// <summary>
        /// System name.
        /// </summary>
        public string SystemReference { get; internal set; }

        /// <summary>
        /// Description marking of rail.
        /// </summary>
        public string Marking { get; internal set; }
    }
}
