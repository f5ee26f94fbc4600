/*
 * Runs the shear check for the UK setup, reading inputs from and writing every result into fields
 * of CalculationStrategy_Base. It works in a fixed order: it caps the reinforcement ratio, tests
 * the stress at perimeter u0 against vRd_max, then tests the stress at u1 against vRdc and
 * vRdc_max. When a limit is exceeded it works out the input value that would just meet it, sets
 * ErrorID and returns. When all limits pass and reinforcement is needed, it derives the required
 * outer perimeter and calls FindArrangement.
 */
using System;
using System.Linq;
using FentaVan.Extentions.System;
using SellaVia.Math;
using RalroTia.Contracts;
using RalroTia.Validation;

namespace RalroTia.Calculation.EC2
{
    /// <summary>
    /// Describes the calculation strategy for the end user defined case  <see cref="EPredefinedSetup.UK"/>.
    /// </summary>
    internal class CalculationStrategy_UK : CalculationStrategy_Base
    {
        public CalculationStrategy_UK(IServiceProvider container) : base(container)
        {
        }

        public override void Calculation()
        {
            // A roh above 0.02 is capped, so roh = 0.025 gives roh1 = 0.02; roh1 is set even when
            // the early return below is taken.
            roh1 = Math.Min(0.02, roh);
            if (ErrorID == EErrorID.NoMinimumShearReinforcementRequired)
                return;

            vEd0 = beta * VEd / (u0 * d);
            var fct = 0.6 * (1 - fck / 250);
            vRd_max = m_ValueProviderService.NationalAnnexParametersEc2.VRdMaxFactor * fct * fcd;
            if (vEd0 > vRd_max)
            {
                // Solving beta·VEd/(u0·d) = vRd_max for d gives the depth that just meets the
                // limit, rounded up to a whole number.
                d_VEd0_EQ_VRd0max = (beta * VEd / (u0 * m_ValueProviderService.NationalAnnexParametersEc2.VRdMaxFactor * fct * fcd)).RoundUp<int>();
                // This is the largest beta·VEd the section can take at u0, rounded down to a
                // multiple of 1000, so 123456.7 becomes 123000.
                beta_x_VEd_VEd0_EQ_VRd0max = (((m_ValueProviderService.NationalAnnexParametersEc2.VRdMaxFactor * fct * fcd * u0 * d) / 1000).RoundDown<int>()) * 1000;
                ErrorID = EErrorID.EC2_vEd0_GT_vRd_max;
                return;
            }
            vEd1 = beta * VEd / (u1 * d);

            // d = 200 gives 1 + 1 = 2 and d = 800 gives 1.5; any d below 200 is capped at 2.
            kappa = System.Math.Min(2.0, 1 + System.Math.Sqrt(200.0 / d));
            CRdc = m_ValueProviderService.NationalAnnexParametersEc2.CrdCFactor / gammaC;
            vRdc_min = m_ValueProviderService.NationalAnnexParametersEc2.VMinFactor * System.Math.Pow(kappa, 1.5) * System.Math.Sqrt(fck);
            vRdc = CRdc * kappa * System.Math.Pow(100.0 * roh1 * fck, (1.0 / 3.0)) + m_ValueProviderService.NationalAnnexParametersEc2.K1Factor * sigmaCd;
            // Overwrite VRdc to the minimum!
            vRdc = Math.Max(vRdc, vRdc_min + m_ValueProviderService.NationalAnnexParametersEc2.K1Factor * sigmaCd);
            vRdc_max = m_ValueProviderService.NationalAnnexParametersEc2.KmaxVRdcFactor * vRdc;
            shearreinforcement_necessary = vEd1 > vRdc;
            if (!shearreinforcement_necessary) return;
            if (vEd1 > vRdc_max)
            {
                // Each value below inverts twice the unraised term CRdc·kappa·(100·roh1·fck)^(1/3)
                // + K1Factor·sigmaCd against vEd1. Here 100·ρ solves (100·ρ·fck)^(1/3) = (vEd1 −
                // 2·K1Factor·sigmaCd)/(2·CRdc·kappa) and is rounded up to two decimals.
                RohL_VEd_EQ_VRdmax = (System.Math.Pow((vEd1 - 2.0 * m_ValueProviderService.NationalAnnexParametersEc2.K1Factor * sigmaCd) / (2.0 * CRdc * kappa), 3.0) / fck).RoundUp<double>(2);
                // The same cube, divided by 100·roh1 instead of fck, gives the fck needed, rounded
                // up to an integer.
                var req_fck = (System.Math.Pow((vEd1 - 2.0 * m_ValueProviderService.NationalAnnexParametersEc2.K1Factor * sigmaCd) / (2.0 * CRdc * kappa), 3.0) / (100.0 * roh1)).RoundUp<int>();
                Concrete_VEd_EQ_VRdmax = GetConcreteNameFor_fck_req(req_fck);
                SigmaCp_VEd_EQ_VRdmax = ((vEd1 - 2.0 * (CRdc * kappa * System.Math.Pow(100.0 * roh1 * fck, (1.0 / 3.0)))) / (2.0 * m_ValueProviderService.NationalAnnexParametersEc2.K1Factor)).RoundUp<int>();
                beta_x_VEd_VEd_EQ_VRdmax = (((2.0 * u1 * d * (CRdc * kappa * System.Math.Pow(100.0 * roh1 * fck, (1.0 / 3.0)) + m_ValueProviderService.NationalAnnexParametersEc2.K1Factor * sigmaCd)) / 1000.0).RoundDown<int>()) * 1000;
                ErrorID = EErrorID.EC2_vEd1_GT_vRdc_max;
                return;
            }
            // This is the perimeter length at which the stress drops to vRdc.
            u_out_req = beta * VEd / (vRdc * d);

            FindArrangement();
        }

        private string GetConcreteNameFor_fck_req(double req_fck)
        {
            switch (m_GeometryModel.Region)
            {
                case ERegion.Australia:
                    // Australia shows the plain strength, e.g. 31.2 becomes "32 MPa".
                    return $"{req_fck.RoundUp<int>()} MPa";

                case ERegion.UnitedKingdom:
                    // The smallest class whose first strength is at least req_fck is chosen, so 26
                    // gives "C28/35". Values above 50, and any other region, fall through to "-".
                    if (req_fck <= 20) return "C20/25";
                    if (req_fck <= 25) return "C25/30";
                    if (req_fck <= 28) return "C28/35";
                    if (req_fck <= 30) return "C30/37";
                    if (req_fck <= 32) return "C32/40";
                    if (req_fck <= 35) return "C35/45";
                    if (req_fck <= 40) return "C40/50";
                    if (req_fck <= 45) return "C45/55";
                    if (req_fck <= 50) return "C50/60";
                    break;
            }
            return "-";
        }
    }
}
