/*
 * Searches for a stud rail arrangement through arrangementFactoryStrategy. It first tries a 2x2
 * minimum layout with the first listed diameter. If that fails, it confirms that the last diameter
 * fitting the rail height can reach a sufficient maximum layout. Then, for every fitting diameter
 * that passes the maximum check, it finds an optimal layout and keeps the cheapest. A success is
 * stored in Arrangement and a failure sets ErrorID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FentaVan.Extensions;
using SellaVia.Math;
using RalroTia.Services;
using RalroTia.Contracts;

namespace RalroTia.Calculation.ACI
{
	internal abstract class CalculationStrategy_Arrangement : CalculationStrategy_Base
	{
		public CalculationStrategy_Arrangement(IServiceProvider container) : base(container)
		{
		}

		#region FindArrangement

		/// <summary>
		/// Berechnung für eine Anordnung
		/// </summary>
		protected void FindArrangement()
		{
			// CreateArrangement reads this flag to compute the edge anchor limits. It is set back
			// to false only at the end of a full successful search.
			m_GeometryModel.ArrangementAdditionalProperties.IsRailsToEdgeAllowed = true;

			if (Check_Minimum_Arrangement_sufficient())
			{
				// The check has already stored the minimum layout in Arrangement.
				Calculation_u_out(Arrangement);
				return;
			}

			// LastOrDefault returns 0 when no diameter's MinRailHeight fits, hence the <= 0 test.
			var maxsize = anchorDiameters.Where(n => studProperties[n].MinRailHeight <= railHeight).LastOrDefault();
			if (maxsize <= 0)
			{
				ErrorID = EErrorID.ACI318_NoAnchordiameterAvailable;
				return;
			}
			// If the maximum layout fails at this size, no smaller size is tried.
			if (!Check_Maximum_Arrangement_sufficient(maxsize))
			{
				ErrorID = EErrorID.ACI318_Arrangement_not_found;
				return;
			}

			var studSizeCondidates = anchorDiameters.Where(n => studProperties[n].MinRailHeight <= railHeight).ToList();
			// This builds a maximum layout again for each size, including maxsize.
			studSizeCondidates = studSizeCondidates.Where(n => Check_Maximum_Arrangement_sufficient(n)).ToList();

			IArrangement arrangement = FindOptimalArrangement(studSizeCondidates);
			Arrangement = arrangement;
			if (Arrangement == null)
			{
				ErrorID = EErrorID.ACI318_Arrangement_not_found;
				return;
			}

			FindArrangement_Final();
			m_GeometryModel.ArrangementAdditionalProperties.IsRailsToEdgeAllowed = false;
		}

		private void FindArrangement_Final()
		{
			var rail = Arrangement.Rails.First();
			// The span between the first two anchors is rounded to 5 decimals and passed to the
			// check as the spacing.
			var spanLength = Math.Round(VectorGeo.Distance(rail.AnchorPositions[0], rail.AnchorPositions[1]), 5);
			// The return value is not used here.
			Check_Arrangement_sufficient(Arrangement, spanLength);
			Calculation_u_out(Arrangement);
		}

		/// <summary>
		///  Berechnung für Anordnung die minimum sein sollen.
		/// </summary>
		/// <returns></returns>
		private bool Check_Minimum_Arrangement_sufficient()
		{
			IArrangement arrangement = arrangementFactoryStrategy.CreateMinimumArrangement(min_Stud_count_from_uout);
			// A rail with more than 12 anchors is rejected, the same limit as the "< 13" test in
			// the optimal search.
			if (arrangement == null || arrangement.Rails.Count == 0 || arrangement.Rails.Max(n => n.AnchorPositions.Count) > 12)
			{
				return false;
			}
			var rail = arrangement.Rails.First();
			double spanLength = Math.Round(VectorGeo.Distance(rail.AnchorPositions[0], rail.AnchorPositions[1]), 5);
			if (Check_Arrangement_sufficient(arrangement, spanLength))
			{
				Arrangement = arrangement;
				return true;
			}
			return false;
		}


		/// <summary>
		///  Berechnung für größe Anordnungen
		/// </summary>
		/// <returns></returns>
		private bool Check_Maximum_Arrangement_sufficient(int studSize)
		{
			// Unlike the minimum check, this applies no anchor-count limit per rail.
			IArrangement arrangement = arrangementFactoryStrategy.CreateMaximumArrangement(studSize, min_Stud_count_from_uout);
			if (arrangement == null || arrangement.Rails.Count == 0)
			{
				return false;
			}
			var rail = arrangement.Rails.First();
			double spanLength = Math.Round(VectorGeo.Distance(rail.AnchorPositions[0], rail.AnchorPositions[1]), 5);
			if (Check_Arrangement_sufficient(arrangement, spanLength))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Berechnung für die beste Anordnung
		/// </summary>
		/// <param name="studSizes"></param>
		/// <returns></returns>
		private IArrangement FindOptimalArrangement(List<int> studSizes)
		{
			var arrangements = new List<IArrangement>();
			foreach (var studSize in studSizes)
			{
				var arrangement = arrangementFactoryStrategy.FindOptimalArrangementPerStudSize(studSize, min_Stud_count_from_uout);
				if (arrangement != null)
				{
					arrangements.Add(arrangement);
				}
			}
			// OrderBy is stable, so on a cost tie the earlier stud size wins. It yields null when
			// no size produced a layout.
			return arrangements.OrderBy(n => ArrangementCost(n)).FirstOrDefault();
		}

		private double ArrangementCost(IArrangement arrangement)
		{
			double studCount = 0;
			foreach (var rail in arrangement.Rails)
			{
				studCount += rail.AnchorPositions.Count;
			}
			// The first rail's diameter is taken as the diameter for the whole layout.
			var anchorDiameter = (int)arrangement.Rails.First().AnchorDiameter;
			// Example: 40 studs, railHeight 195 and Weight 0.5 give 40·0.195·0.5 = 3.9.
			var railWeight = studCount * (railHeight / 1000.0) * studProperties[anchorDiameter].Weight;

			double railweightWeighting = 2;
			double railUnitWage = studProperties[anchorDiameter].Cost;
			double arrangementweightWeighting = 0.75;
			// The constant 0.75 does not change the ordering. Example: 40 studs at Cost 1.5 with
			// railWeight 3.9 gives 0.75 + 60 + 7.8 = 68.55.
			return arrangementweightWeighting + studCount * railUnitWage + railWeight * railweightWeighting;
		}

		#endregion
	}
}
