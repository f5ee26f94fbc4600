/*
 * Runs the ACI punching check in order: critical shear vu, then phi·vc. Only when reinforcement is
 * needed does it check the vmax limit and the outer perimeter before searching a stud arrangement.
 * Each step stops early once an ErrorID is set.
 */
using System;
using RalroTia.Services;
using RalroTia.Contracts;

namespace RalroTia.Calculation.ACI
{
	internal class CalculationStrategy_ACI : CalculationStrategy_Arrangement
	{
		public CalculationStrategy_ACI(IServiceProvider container) : base(container)
		{
		}

		/// <summary>
		/// Berechnung typenabhängig.
		/// </summary>
		public override void Calculation()
		{
			vu = Calculation_vu_crit();

			if (ErrorID != EErrorID.None)
			{
				return;
			}

			vc = Calculate_vc();
			vn = phi * vc;

			shearreinforcement_necessary = vu > vn;

			if (shearreinforcement_necessary == false)
			{
				return;
			}

			vmax = Calculate_vmax();
			if (vu > phi * vmax)
			{
				ErrorID = EErrorID.ACI318_vu_GT_vmax;
				return;
			}

			Calculation_u_out();
			if (ErrorID != EErrorID.None)
			{
				return;
			}
			if (vu_out > phi * vc_out)
			{
				ErrorID = EErrorID.ACI318_vu_out_GT_Phi_x_vc_out; 
				return;
			}

			FindArrangement();
		}
	}
}
