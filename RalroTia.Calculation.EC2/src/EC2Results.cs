/*
 * Result container for one calculation. Measured values are created once and exposed get-only, so
 * producers fill them in place instead of replacing them.
 */
using System.Collections.Generic;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Validation;

namespace RalroTia.Calculation.EC2
{
    class EC2Results : IEC2Results
    {
        #region IEC2Results Implementation

        public Linear u0 { get; } = Linear.Create();
        public Linear u1 { get; } = Linear.Create();
        public Linear u_out_req { get; } = Linear.Create();
        public Linear u_out_prov { get; } = Linear.Create();
        public Distributedload vEd0 { get; } = Distributedload.Create();
        public Distributedload vEd1 { get; } = Distributedload.Create();
        public Distributedload vRdc { get; } = Distributedload.Create();
        public Distributedload vRd_max { get; } = Distributedload.Create();
        public Distributedload vRdc_max { get; } = Distributedload.Create();
        public Linear ls_req { get; } = Linear.Create();
        public Linear req_SlabSize { get; } = Linear.Create();

        public Linear d { get; } = Linear.Create();
        public Distributedload fyk { get; } = Distributedload.Create();
        public Distributedload fck { get; } = Distributedload.Create();

        public Distributedload vRd_cs { get; } = Distributedload.Create();

        public Pointload beta_x_VEd_VEd0_EQ_VRd0max { get; } = Pointload.Create();
        public Linear d_VEd0_EQ_VRd0max { get; } = Linear.Create();

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string Concrete_VEd_EQ_VRdmax { get; set; } = string.Empty;
        public Distributedload SigmaCp_VEd_EQ_VRdmax { get; } = Distributedload.Create();

        public Pointload beta_x_VEd_VEd_EQ_VRdmax { get; } = Pointload.Create();

        /// <summary>
        /// Starts empty, so states can be added without a null check.
        /// </summary>
        public List<IValidationState> ValidationStates { get; } = new List<IValidationState>();

        #endregion

        #region ICommonCalculationResults Implementation

        public EC2Results()
        {
        }

        public bool IsSuccessful { get; set; }
        /// <summary>
        /// Only code in this assembly can set this flag.
        /// </summary>
        public bool IsShearreinforcement_necessary { get; internal set; }
        public EErrorID ErrorID { get; set; }
        public IArrangement Arrangement { get; set; }
        public IPerimeter u_out { get; set; }
        /// <summary>
        /// The rail lists and OpeningTangentLengths have no initializer and stay null until
        /// assigned.
        /// </summary>
        public List<IRailResults> MainRails { get; set; }
        public List<IRailResults> SecondaryRails { get; set; }
        public List<IRailResults> ConstructiveRails { get; set; }

        public string DesignCode { get; set; }

        public double Roh_L { get; set; }

        public IEC2PlasticShearStessDistributionResults PlasticShearStessDistribution { get; set; }

        public List<IOpeningTangentLength> OpeningTangentLengths { get; set; }

        public double RohL_VEd_EQ_VRdmax { get; set; }

        #endregion
    }
}
