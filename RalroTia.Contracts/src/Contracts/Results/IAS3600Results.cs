/*
 * Collects the AS 3600 calculation results for one position, alongside the common calculation
 * results and IsSuccessful from IResults. Loads and capacities are point loads with separate x and
 * y values and Phi_x_ counterparts, and moments are point moments. Three flags tell whether shear
 * reinforcement is needed overall, in x and in y.
 */
using SellaVia.Math;
using SellaVia.Measurement;
using System.ComponentModel;
using System.Collections.Generic;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IAS3600Results : ICommonCalculationResults, IResults
    {
        string DesignCode { get; }
        EErrorID ErrorID { get; }

        Linear d { get; }        
        Linear u1 { get; }
        Pointload VStar { get; }
        Pointload Vu0 { get; }
        Pointload Vu0_out { get; }
        Pointload Phi_x_Vu0 { get; }
        Pointload Vu_x { get; }
        Pointload Phi_x_Vu_x { get; }
        Pointload Vu_y { get; }        
        Pointload Phi_x_Vu { get; }        
        Pointload Phi_x_Vu_y { get; }        
        Pointload Vu_outx { get; }
        Pointload Phi_x_Vu_outx { get; }
        Pointload Vu_outy { get; }
        Pointload Phi_x_Vu_outy { get; }
        Pointload Phi_x_Vu_out { get; }
        Pointload Phi_x_Vu_max { get; }
        Pointload Vu_max { get; }
        Pointload Vu_max_x { get; }
        Pointload Vu_max_y { get; }
        PointMoment MStar_v_col_x { get; }
        PointMoment MStar_v_col_y { get; }
        PointMoment MStar_v_x { get; }
        PointMoment MStar_v_y { get; }
        bool IsShearreinforcement_necessary { get; }        
        bool IsShearreinforcement_necessary_x { get; }          
        bool IsShearreinforcement_necessary_y { get; }          
        Linear ax { get; }
        Linear ay { get; }

        IPerimeter u_out { get; }
        Linear u_out_prov { get; }

        /// <summary>
        /// Main rail results in the same IRailResults shape that the ACI 318 results use.
        /// </summary>
        List<IRailResults> MainRails { get; }
        /// <summary>
        /// An int naming the peripheral line at which the solution was found.
        /// </summary>
        int SolutionFoundAtPeripheralLine { get; }

        /// <summary>
        /// Per-row arrangement results, including the governing row and the maximum stud spacing
        /// criterion.
        /// </summary>
        IAS3600ArrangementResults ArrangementResults { get; }
        double Bh { get; }

        // Benötigte Werte aus AS3600
        
        Distributedload fcv { get; }
        Distributedload fsyf { get; }

        Pointload Vu_min_x { get; }

        Pointload Vu_min_y { get; }

        Pointload Vu_min { get; }

        Linear delta_ex { get; }

        Linear delta_ey { get; }
    }
}
