/*
 * Runs the punching-shear check for an AUS column. It computes the unreinforced capacity, then
 * reduces it separately for each moment direction. It stops early on errors or when neither
 * direction needs reinforcement. Otherwise it checks the maximum capacity and the outer-perimeter
 * capacities before FindArrangement searches for a stud layout.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Linq;

namespace RalroTia.Calculation.AUS
{
    internal class CalculationStrategy_AUS : CalculationStrategy_Arrangement
    {
        public CalculationStrategy_AUS(IServiceProvider container)
            : base(container)
        {
        }


        public override void Calculation()
        {
            // Bh is the longer column side over the shorter, so it is at least 1.
            Bh = Math.Max(m_GeometryModel.ColumnBounds.Width / m_GeometryModel.ColumnBounds.Height, (m_GeometryModel.ColumnBounds.Height / m_GeometryModel.ColumnBounds.Width));
            // Example: Bh = 1 gives 0.51·√fc′, capped at 0.34·√fc′; Bh = 4 gives 0.255·√fc′.
            fcv = Math.Min((0.17 * (1 + 2 / Bh) * Math.Sqrt(fc_)), 0.34 * Math.Sqrt(fc_));
            Vu0 = (u05 * d) * (fcv + 0.3 * sigmaCd);
            Phi_x_Vu0 = Phi * Vu0;

            Check_IsShearreinforcement_necessary_X();
            // NoMinimumShearReinforcementRequired is not treated as a stop, so the Y check still
            // runs after it.
            if (ErrorID != EErrorID.None && ErrorID != EErrorID.NoMinimumShearReinforcementRequired)
                return;

            Check_IsShearreinforcement_necessary_Y();
            if (ErrorID != EErrorID.None && ErrorID != EErrorID.NoMinimumShearReinforcementRequired)
                return;

            if (shearreinforcement_necessary_x == false && shearreinforcement_necessary_y == false)
                return;


            Calculation_Vu_min();
            Calculation_Vu_max();

            // Exceeding the maximum capacity cannot be cured by any stud layout, so the search is
            // never started.
            if (VEd > Phi_x_Vu_max)
            {
                ErrorID = EErrorID.AS3600_V_GT_PhiVu_max;
                return;
            }

            Calculation_u_out();
            if (ErrorID != EErrorID.None)
                return;

            if ((VEd > Phi_x_Vu_outx) || (VEd > Phi_x_Vu_outy))
            {
                ErrorID = EErrorID.AS3600_VEd_GT_Phi_x_Vu0_out;
                return;
            }

            FindArrangement();


        }

        private void Check_IsShearreinforcement_necessary_X()
        {
            // Mx is paired with ay and My with ax; with a zero moment the capacity equals Vu0.
            Vu_x = Vu0 / (1 + (u05 * Mx) / (8 * VEd * ay * d));
            Phi_x_Vu_x = Phi * Vu_x;

            shearreinforcement_necessary_x = (Phi_x_Vu_x < VEd) ? true : false;
        }

        private void Check_IsShearreinforcement_necessary_Y()
        {
            Vu_y = Vu0 / (1 + (u05 * My) / (8 * VEd * ax * d));
            Phi_x_Vu_y = Phi * Vu_y;

            shearreinforcement_necessary_y = (Phi_x_Vu_y < VEd) ? true : false;
        }
    }
}
