/*
 * Collects the ACI 318 calculation results for one position, on top of the common calculation
 * results and the IsSuccessful flag from IResults. Forces, stresses, moments and lengths are typed
 * measurement values and factors are plain doubles. Per-rail results, the u_out perimeter and the
 * two sub-result sets are nested objects that a property grid can expand.
 */
using RalroTia.Contracts.Results;
using System.Collections.Generic;
using System.ComponentModel;
using SellaVia.Math;
using SellaVia.Measurement;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IACI318Results : ICommonCalculationResults, IResults
    {
        string DesignCode { get; }
        EErrorID ErrorID { get; }

        Linear d { get; }        
        Linear b0 { get; }
        Linear ax { get; }
        Linear ay { get; }


        bool IsShearreinforcement_necessary { get; }

        
        /// <summary>
        /// Results for the main rails, each giving rail and stud counts, stud dimensions and
        /// marking strings.
        /// </summary>
        List<IRailResults> MainRails { get; }

        IPerimeter u_out { get; }


        Linear u_out_prov { get; }


        Pointload Vu { get; }
        Distributedload vu { get; }
        Distributedload phi_x_vc { get; }
        Distributedload vc { get; }
        Distributedload vc_017 { get; }
        Distributedload vc_0083 { get; }
        Distributedload vc_033 { get; }
        Distributedload vc_029 { get; }


        bool IsCalculationWithPreCompression { get; }


        Distributedload vcs { get; }
        Distributedload vs { get; }
        Distributedload vcs_025 { get; }
        Distributedload vcs_017 { get; }
        Distributedload vcs_0083 { get; }

        Distributedload phi_x_vcMax { get; }
        Distributedload vMax { get; }

        Distributedload vu_out { get; }        
        Distributedload vc_out { get; }
        Distributedload phi_x_vc_out { get; }
                
        Distributedload phi_x_vc_Add_vs { get; }

        PointMoment Ms_x { get; }
        PointMoment Ms_y { get; }

        // Erhöhungsfaktor Alpha
        double Alpha_s { get; }

        double Beta { get; }

        double lambda { get; }

        //      Lambda_S-Faktor von ACI318
        double lambda_s { get; }

        Surface Av { get; } // Querkraftbewehrung (innen)        

        Linear s { get; } // Mindestbügelabstand (innen)        

        Linear min_Av_Div_s { get; }
        Linear Av_Div_s { get; }


        double vmax_Factor { get; }

        /// <summary>
        /// Results_out is typed as IACI318Results_out, which extends IACI318Results_crit, so both
        /// sub-results share the base members and the outer one adds its own.
        /// </summary>
        IACI318Results_crit Results_crit { get; }
        IACI318Results_out Results_out { get; }
    }
}
