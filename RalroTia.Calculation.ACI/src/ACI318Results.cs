using System.Collections.Generic;
using SellaVia.Measurement;
using SellaVia.Math;
using RalroTia.Contracts;
using RalroTia.Contracts.Results;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// Result container for one check; every measurement property is created up front and exposed
    /// get-only, so consumers fill in values and never replace the objects.
    /// </summary>
    internal class ACI318Results : IACI318Results
    {
        #region IOpeningResults member


        /// <summary>
        /// Auto-property with no initial value; stays null until the calculation assigns it.
        /// </summary>
        public List<IOpeningTangentLength> OpeningTangentLengths
        {
            get; set;
        }
        /// <summary>
        /// Gets the <see cref="IArrangement"/>
        /// </summary>
        /// <value>
        /// The Arrangement.
        /// </value>
        public IArrangement Arrangement
        {
            get; set;
        }

        /// <summary>
        /// Gets the MainRails.
        /// </summary>
        /// <value>The main bars.</value>
        public List<IRailResults> MainRails
        {
            // Auto-property with no initial value; null until assigned, unlike the measurement
            // properties below.
            get; set;
        }

        /// <summary>
        /// Gets the Perimeter u_out.
        /// </summary>
        /// <value>The u out.</value>
        public IPerimeter u_out
        {
            // Null until the calculation assigns an outer perimeter.
            get; set;
        }

        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> d.
        /// </summary>
        /// <value>The Meas. result d.</value>
        public Linear d { get; } = Linear.Create();

        /// <summary>Gets the results after calculation <see cref="Linear" /> b0.</summary>
        /// <value>The Measurement result b0.</value>
        public Linear b0 { get; } = Linear.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> req_SlabSize.
        /// </summary>
        /// <value>The Measurement result req_SlabSize.</value>
        public Linear req_SlabSize { get; } = Linear.Create();

        /// <summary>
        /// Gets the is shearreinforcement_necessary.
        /// </summary>
        /// <value>The is shearreinforcement_necessary.</value>
        public bool IsShearreinforcement_necessary
        {
            // Defaults to false until the calculation sets it.
            get; set;
        }

        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> ax.
        /// </summary>
        /// <value>The Measurement result ax.</value>
        public Linear ax { get; } = Linear.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> ay.
        /// </summary>
        /// <value>The Measurement result ay.</value>
        public Linear ay { get; } = Linear.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> u_out_prov.
        /// </summary>
        /// <value>The Measurement result u_out_prov.</value>
        public Linear u_out_prov { get; } = Linear.Create();

        /// <summary>Gets the results after calculation <see cref="Pointload" /> Vu.</summary>
        /// <value>The Measurement result Vu.</value>
        public Pointload Vu { get; } = Pointload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="PointMoment"/> Ms_x
        /// </summary>
        /// <value>The Meas. result Ms_x.</value>
        public PointMoment Ms_x { get; } = PointMoment.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="PointMoment"/> Ms_y
        /// </summary>
        /// <value>The Meas. result Ms_y.</value>
        public PointMoment Ms_y { get; } = PointMoment.Create();

        /// <summary>Gets the results after calculation <see cref="Distributedload" /> vu.</summary>
        /// <value>The Measurement result vu.</value>
        public Distributedload vu { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vc.
        /// </summary>
        /// <value>The Measurement result vc.</value>
        public Distributedload vc { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vcs.
        /// </summary>
        /// <value>The Measurement result vcs.</value>
        public Distributedload vcs { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vs.
        /// </summary>
        /// <value>The Measurement result vs.</value>
        public Distributedload vs { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> phi_x_vc.
        /// </summary>
        /// <value>The meas result phi_x_vc.</value>
        public Distributedload phi_x_vc { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vMax.
        /// </summary>
        /// <value>The meas result vMax.</value>
        public Distributedload vMax { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> phi_x_vcMax.
        /// </summary>
        /// <value>The meas result phi_x_vcMax.</value>
        public Distributedload phi_x_vcMax { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vu_out.
        /// </summary>
        /// <value>The Measurement result vu out.</value>
        public Distributedload vu_out { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vc_out.
        /// </summary>
        /// <value>The Measurement result vc out.</value>
        public Distributedload vc_out { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> phi_x_vc_out.
        /// </summary>
        /// <value>The Measurement result phi_x_vc out.</value>
        public Distributedload phi_x_vc_out { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> phi_x_vc_Add_vs.
        /// </summary>
        /// <value>The Measurement result phi_x_vc_Add_vs.</value>
        public Distributedload phi_x_vc_Add_vs { get; } = Distributedload.Create();

        /// <summary>Gets the results after calculation <see cref="Surface" /> Av.</summary>
        /// <value>The Measurement result Av.</value>
        public Surface Av { get; } = Surface.Create();

        /// <summary>Gets the results after calculation <see cref="Linear" /> s.</summary>
        /// <value>The Measurement result s.</value>
        public Linear s { get; } = Linear.Create();

        /// <summary>Gets the results after calculation <see cref="Linear" /> min_Av_Div_s.</summary>
        /// <value>The Measurement result min_Av_Div_s.</value>
        public Linear min_Av_Div_s { get; } = Linear.Create();

        /// <summary>Gets the results after calculation <see cref="Linear" /> Av_Div_s.</summary>
        /// <value>The Measurement result  real Av_Div_s.</value>
        public Linear Av_Div_s { get; } = Linear.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vc_017.
        /// </summary>
        /// <value>The Measurement result vc.</value>
        public Distributedload vc_017 { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vc_0083.
        /// </summary>
        /// <value>The Measurement result vc.</value>
        public Distributedload vc_0083 { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vc_033.
        /// </summary>
        /// <value>The Measurement result vc.</value>
        public Distributedload vc_033 { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vc_029.
        /// </summary>
        /// <value>The Measurement result vc.</value>
        public Distributedload vc_029 { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vcs_025.
        /// </summary>
        /// <value>The Measurement result vc.</value>
        public Distributedload vcs_025 { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vcs_017.
        /// </summary>
        /// <value>The Measurement result vc.</value>
        public Distributedload vcs_017 { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vcs_0083.
        /// </summary>
        /// <value>The Measurement result vc.</value>
        public Distributedload vcs_0083 { get; } = Distributedload.Create();

        /// <summary>
        /// Gets the Results_crit <see cref="IACI318Results_crit"/>
        /// </summary>
        /// <value>The given results_crit.</value>
        public IACI318Results_crit Results_crit { get; } = new ACI318Results_crit();

        /// <summary>
        /// Gets the Results_out <see cref="IACI318Results_out"/>
        /// </summary>
        /// <value>The given results_out.</value>
        public IACI318Results_out Results_out { get; } = new ACI318Results_out();

        /// <summary>
        /// Gets or sets the coefficient Alpha_s.
        /// </summary>
        /// <value>The coefficient Alpha_s.</value>
        public double Alpha_s { get; set; }

        /// <summary>
        /// Gets or sets the beta.
        /// </summary>
        /// <value>The beta.</value>
        public double Beta { get; set; }
        /// <summary>
        /// The plain double factors default to 0 until set, so reading them before the calculation
        /// gives zero, not a neutral factor of 1.
        /// </summary>
        public double lambda { get; set; }
        public double lambda_s { get; set; }
        public double vmax_Factor { get; set; }
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public bool IsCalculationWithPreCompression { get; set; }
        #endregion

        #region IValidationResults member
        /// <summary>
        /// Checks if IsSuccessful.
        /// </summary>
        /// <value>The IsSuccessful.</value>
        public bool IsSuccessful { get; set; }

        /// <summary>
        /// Gets the <see cref="Validation.IValidationState"/> list.
        /// </summary>
        /// <value>The validation states.</value>
        public List<Validation.IValidationState> ValidationStates { get; } = new List<Validation.IValidationState>();
        #endregion

        #region ICalculationResults member
        /// <summary>
        /// Gets the type of the calculated design code <see cref="Contracts.EDesignCode"/>.
        /// </summary>
        /// <value>The calculated design code type.</value>
        public string DesignCode { get; set; }

        /// <summary>
        /// The calculation errorID. <see cref="EErrorID"/>
        /// </summary>
        public EErrorID ErrorID { get; set; }
        #endregion
    }
}
