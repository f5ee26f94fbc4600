/*
 * Mutable result container for one AS3600 punching shear check, filled by a calculation and read
 * back through IAS3600Results. Most quantity properties are get-only and created once with a
 * Create call, so callers set values on the existing instance rather than replacing it. References
 * such as the arrangement, rail results, outer perimeter and tangent lengths are assigned directly
 * and stay null until set. The overall shear reinforcement flag is derived from the two
 * directional flags.
 */
using FentaVan;
using FentaVan.Extensions;
using SellaVia.Measurement;
using SellaVia.Math;
using RalroTia.Validation;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;
using System.Collections.Generic;

namespace RalroTia.Calculation.AUS
{
    internal class AS3600Results : IAS3600Results
    {
        public AS3600Results()
        {
        }

        /// <summary>
        /// Unlike the validation state list, this list starts null and must be assigned before
        /// anything is added.
        /// </summary>
        public List<IOpeningTangentLength> OpeningTangentLengths { get; set; }

        public bool IsSuccessful { get; set; }

        public string DesignCode { get; set; }

        public EErrorID ErrorID { get; set; }

        /// <summary>
        /// True when either direction needs reinforcement; it has no setter and is worked out on
        /// each read, so set the x and y flags instead.
        /// </summary>
        public bool IsShearreinforcement_necessary { get { return IsShearreinforcement_necessary_x || IsShearreinforcement_necessary_y; } }

        public bool IsShearreinforcement_necessary_x { get; set; }

        public bool IsShearreinforcement_necessary_y { get; set; }

        /// <summary>
        /// Created with the object and get-only, so callers add validation states to this list
        /// instead of replacing it.
        /// </summary>
        public List<IValidationState> ValidationStates { get; } = new List<IValidationState>();

        public Linear req_SlabSize { get; } = Linear.Create();

        public Linear d { get; } = Linear.Create();

        public Linear u1 { get; } = Linear.Create();

        public IPerimeter u_out { get; set; }

        public Pointload VStar { get; } = Pointload.Create();

        public Pointload Vu0 { get; } = Pointload.Create();

        public Pointload Vu0_out { get; } = Pointload.Create();

        public Pointload Phi_x_Vu0 { get; } = Pointload.Create();

        public Pointload Vu_x { get; } = Pointload.Create();

        public Pointload Phi_x_Vu_x { get; } = Pointload.Create();

        public Pointload Vu_y { get; } = Pointload.Create();

        public Pointload Phi_x_Vu_y { get; } = Pointload.Create();

        public Pointload Phi_x_Vu { get; } = Pointload.Create();

        public Pointload Vu_outx { get; } = Pointload.Create();

        public Pointload Phi_x_Vu_outx { get; } = Pointload.Create();

        public Pointload Vu_outy { get; } = Pointload.Create();

        public Pointload Phi_x_Vu_outy { get; } = Pointload.Create();

        public Pointload Phi_x_Vu_out { get; } = Pointload.Create();

        public Pointload Phi_x_Vu_max { get; } = Pointload.Create();

        public Pointload Vu_max { get; } = Pointload.Create();

        public Pointload Vu_max_x { get; } = Pointload.Create();

        public Pointload Vu_max_y { get; } = Pointload.Create();

        public PointMoment MStar_v_col_x { get; } = PointMoment.Create();

        public PointMoment MStar_v_col_y { get; } = PointMoment.Create();

        public PointMoment MStar_v_x { get; } = PointMoment.Create();

        public PointMoment MStar_v_y { get; } = PointMoment.Create();

        public Linear ax { get; } = Linear.Create();

        public Linear ay { get; } = Linear.Create();

        public IArrangement Arrangement { get; set; }

        public IAS3600ArrangementResults ArrangementResults { get; set; }

        /// <summary>
        /// Starts null; a list must be assigned before rail results can be added.
        /// </summary>
        public List<IRailResults> MainRails { get; set; }

        public int SolutionFoundAtPeripheralLine { get; set; }

        public Linear u_out_prov { get; } = Linear.Create();

        public Distributedload fcv { get; } = Distributedload.Create();

        public Distributedload fsyf { get; } = Distributedload.Create();

        public Pointload Vu_min_x { get; } = Pointload.Create();

        public Pointload Vu_min_y { get; } = Pointload.Create();

        public Pointload Vu_min { get; } = Pointload.Create();

        public Linear delta_ex { get; } = Linear.Create();

        public Linear delta_ey { get; } = Linear.Create();

        public double Bh { get; set; }
    }
}
