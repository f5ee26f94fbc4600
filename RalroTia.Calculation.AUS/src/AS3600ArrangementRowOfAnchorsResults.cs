/*
 * Holds per-row results of a rectangular anchor arrangement. It pairs x and y values for stud
 * counts, factors, distances, stud areas and shear capacities, alongside one capacity with no axis
 * suffix.
 */
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using SellaVia.Measurement;

namespace RalroTia.Calculation.AUS
{
    internal class AS3600ArrangementRowOfAnchorsResults : IAS3600ArrangementRowOfAnchorsResults
    {
        /// <summary>
        /// Quantity properties are get-only and created once per instance, so their references
        /// never change; only AnchorRow, Perimeter, the stud counts and kx/ky can be reassigned.
        /// </summary>
        public Linear AnchorColumnDistance { get; } = Linear.Create();

        public int AnchorRow
        {
            get; set;
        }

        public IPerimeter Perimeter
        {
            get; set;
        }

        public Linear uLength { get; } = Linear.Create();

        public Pointload Vu0 { get; } = Pointload.Create();

        public int studs_Count_x { get; set; }
        public int studs_Count_y { get; set; }

        public double kx { get; set; }

        public double ky { get; set; }

        public Linear ax { get; } = Linear.Create();
        public Linear ay { get; } = Linear.Create();

        public Surface Area_Studs_x { get; } = Surface.Create();
        public Surface Area_Studs_y { get; } = Surface.Create();

        public Pointload Vu_x { get; } = Pointload.Create();

        public Pointload Vu_y { get; } = Pointload.Create();

        public Pointload Phi_x_Vu_x { get; } = Pointload.Create();

        public Pointload Phi_x_Vu_y { get; } = Pointload.Create();

        public Pointload Phi_x_Vu { get; } = Pointload.Create();

    }
}
