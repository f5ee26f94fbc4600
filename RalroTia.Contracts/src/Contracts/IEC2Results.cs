/*
 * Read-only EC2 results built on ICommonCalculationResults. Lengths, distributed loads and point
 * loads carry unit-typed measurement values, and the rail results are split into main, secondary
 * and constructive lists. Failures are reported through ErrorID.
 */
using SellaVia.Measurement;
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface IEC2Results : ICommonCalculationResults, IResults
    {
        string DesignCode { get; }

        /// <summary>
        /// EErrorID.None has the value 0, so default(EErrorID) reads as no error code.
        /// </summary>
        EErrorID ErrorID { get; }

        Linear d { get; }

        Linear u0 { get; }

        Linear u1 { get; }

        Linear u_out_req { get; }

        Linear u_out_prov { get; }

        Distributedload vEd0 { get; }

        Distributedload vRdc { get; }

        Distributedload vRd_max { get; }

        Distributedload vRdc_max { get; }

        Distributedload vEd1 { get; }

        bool IsShearreinforcement_necessary { get; }

        Linear ls_req { get; }

        IPerimeter u_out { get; }

        List<IRailResults> MainRails { get; }

        List<IRailResults> SecondaryRails { get; }

        List<IRailResults> ConstructiveRails { get; }

        double Roh_L { get; }

        Distributedload fyk { get; }

        Distributedload fck { get; }

        Distributedload vRd_cs { get; }

        IEC2PlasticShearStessDistributionResults PlasticShearStessDistribution { get; }

        /// <summary>
        /// These six members each hold a value named for an equality case, and their types differ:
        /// Pointload, Linear, double, string and Distributedload.
        /// </summary>
        Pointload beta_x_VEd_VEd0_EQ_VRd0max { get; }

        Linear d_VEd0_EQ_VRd0max { get; }

        double RohL_VEd_EQ_VRdmax { get; }

        string Concrete_VEd_EQ_VRdmax { get; }

        Distributedload SigmaCp_VEd_EQ_VRdmax { get; }

        Pointload beta_x_VEd_VEd_EQ_VRdmax { get; }
    }
}
