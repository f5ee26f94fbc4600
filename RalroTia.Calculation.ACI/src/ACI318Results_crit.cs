using System;
using SellaVia.Measurement;
using RalroTia.Contracts.Results;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// Results for one perimeter; every nested object is created with the instance, except
    /// ShearstressResults.
    /// </summary>
    internal class ACI318Results_crit : IACI318Results_crit
    {
        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> b0.
        /// </summary>
        /// <value>The Measurement result b0.</value>
        public Linear b0 { get; } = Linear.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="Surface"/> Ac.
        /// </summary>
        /// <value>The Measurement result Ac.</value>
        public Surface Ac { get; } = Surface.Create();

        /// <summary>
        /// Gets the Default_AxisProperties <see cref="IACI318Results_DefaultAxisProperties"/>
        /// </summary>
        /// <value>The given Default_AxisProperties.</value>
        public IACI318Results_DefaultAxisProperties DefaultAxisProperties { get; } = new ACI318Results_DefaultAxisProperties();

        /// <summary>
        /// Gets the Main_AxisProperties <see cref="IACI318Results_MainAxisProperties"/>
        /// </summary>
        /// <value>The given Main_AxisProperties.</value>
        public IACI318Results_MainAxisProperties MainAxisProperties { get; } = new ACI318Results_MainAxisProperties();

        /// <summary>
        /// Gets the given <see cref="PointMoment"/> Mux.
        /// </summary>
        /// <value>The given result Mux.</value>
        public PointMoment Mux { get; } = PointMoment.Create();

        /// <summary>
        /// Gets the given <see cref="PointMoment"/> Muy.
        /// </summary>
        /// <value>The given result Muy.</value>
        public PointMoment Muy { get; } = PointMoment.Create();

        /// <summary>
        /// Gets or sets the Gamma_vX_LaTeXFormula.
        /// </summary>
        /// <value>Gamma_vX_LaTeXFormula.</value>
        public string Gamma_vX_LaTeXFormula { get; set; } = String.Empty;
        /// <summary>
        /// Gets or sets the Gamma_vY_LaTeXFormula.
        /// </summary>
        /// <value>Gamma_vY_LaTeXFormula.</value>
        public string Gamma_vY_LaTeXFormula { get; set; } = String.Empty;
        /// <summary>
        /// Gets or sets the Gamma_vX.
        /// </summary>
        /// <value>Gamma_vX.</value>
        public double Gamma_vX { get; set; }
        /// <summary>
        /// Gets or sets the Gamma_vY.
        /// </summary>
        /// <value>Gamma_vY.</value>
        public double Gamma_vY { get; set; }

        /// <summary>
        /// Gets the Measurement result <see cref="PointMoment"/> Mu1.
        /// </summary>
        /// <value>The given result Mu1.</value>
        public PointMoment Mu1 { get; } = PointMoment.Create();

        /// <summary>
        /// Gets the Measurement result <see cref="PointMoment"/> Mu2.
        /// </summary>
        /// <value>The given result Mu2.</value>
        public PointMoment Mu2 { get; } = PointMoment.Create();
       
        /// <summary>
        /// Gets the Measurement result Linear lx for moment load bearing.
        /// </summary>
        /// <value>The measurement result Linear lx.</value>
        public Linear lx { get; } = Linear.Create();

        /// <summary>
        /// Gets the Measurement result Linear ly for moment  load bearing.
        /// </summary>
        /// <value>The measurement result Linear ly</value>
        public Linear ly { get; } = Linear.Create();
        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> xvu_max.
        /// </summary>
        /// <value>The Measurement result xvu_max.</value>
        public Linear xvu_max { get; } = Linear.Create();
        /// <summary>
        /// Gets the Measurement result <see cref="Linear"/> yvu_max.
        /// </summary>
        /// <value>The Measurement result yvu_max.</value>
        public Linear yvu_max { get; } = Linear.Create();
        /// <summary>
        /// Gets the Measurement result <see cref="Distributedload"/> vu.
        /// </summary>
        /// <value>The Measurement result vu.</value>
        public Distributedload vu { get; } = Distributedload.Create();
        /// <summary>
        /// Gets the results after calculation <see cref="IACI318ShearstressResults"/> ShearstressResults.
        /// </summary>
        /// <value>The Measurement result Shearstress Results.</value>
        public IACI318ShearstressResults ShearstressResults { get; set; } = null;
    }
}
