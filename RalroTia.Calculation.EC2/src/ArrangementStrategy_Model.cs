/*
 * Holds the inputs for a stud-rail arrangement strategy: spacing factors and a minimum anchor
 * count, each with a default, the perimeter and arrangement services and geometry it queries, and
 * the section values (d, fck, vRdc, vEd1, u1 and an optional fixed stud diameter) it calculates
 * with.
 */
using RalroTia.Services;
using RalroTia.Contracts;
using SellaVia.Measurement;
using SellaVia.Math;

namespace RalroTia.Calculation.EC2
{
    class ArrangementStrategy_Model
    {
        public double sr0_Factor { get; set; } = 0.5;
        public double sr_Factor { get; set; } = 0.75;
        public int minimumAnchorCount { get; set; } = 3;

        public IPerimeterService PerimeterService { get; set; }
        public IArrangementService ArrangementService { get; set; }
        public IGeometryModel GeometryModel { get; set; }


        public double d { get; set; }
        public double u_out_req { get; set; }
        public double fck { get; set; }
        public double vRdc { get; set; }
        public double vEd1 { get; set; }
        public double u1 { get; set; }

        public double RalrotiaStudDiameter { get; set; }

    }
}
