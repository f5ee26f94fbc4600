using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.AUS
{
    internal abstract class CalculationStrategy_Arrangement : CalculationStrategy_Base
    {
        public CalculationStrategy_Arrangement(IServiceProvider container)
            : base(container)
        {
        }

        /// <summary>
        /// Tries the minimum layout first, then the cheapest layout among stud sizes whose maximum
        /// layout passes. Sets ErrorID when no layout is found.
        /// </summary>
        protected void FindArrangement()
        {
            // The factory reads this flag. The early returns leave it true, and only the
            // full-search path resets it.
            m_GeometryModel.ArrangementAdditionalProperties.IsRailsToEdgeAllowed = true;

            if (Check_Minimum_Arrangement_sufficient() == true)
            {
                Calculation_u_out(Arrangement);
                return;
            }
            //not sufficient => choose suitable diameters
            var maxMinStudHeight = anchorDiameters.Where(n => studProperties[n].MinRailHeight <= railHeight).LastOrDefault();
            // LastOrDefault yields 0 when no stud fits the rail height. The method then sets an
            // error and returns.
            if (maxMinStudHeight <= 0)
            {
                ErrorID = EErrorID.AS3600_NoAnchordiameterAvailable;
                return;
            }

            // The largest fitting stud size is tested first. If even its densest layout fails, no
            // size can pass.
            if (Check_Maximum_Arrangement_sufficient(maxMinStudHeight) == false)
            {
                ErrorID = EErrorID.AS3600_Arrangement_not_found;
                return;
            }

            var studSizes = anchorDiameters.Where(n => studProperties[n].MinRailHeight <= railHeight).ToList(); //e.g 16, 20, 24 
            studSizes = studSizes.Where(n => Check_Maximum_Arrangement_sufficient(n)).ToList();



            var arrangement = FindOptimalArrangement(studSizes);



            Arrangement = arrangement;

            if (Arrangement == null)
            {
                ErrorID = EErrorID.AS3600_Arrangement_not_found;
                return;
            }

            FindArrangement_Final();

            m_GeometryModel.ArrangementAdditionalProperties.IsRailsToEdgeAllowed = false;
        }

        private void FindArrangement_Final()
        {
            //check resule and calculate uout
            var rail_ = Arrangement.Rails.First();
            // Stud spacing is measured between the first two anchors and rounded to 5 decimals to
            // avoid floating-point noise in comparisons.
            var lmin = Math.Round(SellaVia.Math.VectorGeo.Distance(rail_.AnchorPositions[0], rail_.AnchorPositions[1]), 5);
            //check maximum stud distance and row distances
            Check_Arrangement_sufficient(Arrangement, lmin);
            Calculation_u_out(Arrangement);
        }

        private bool Check_Minimum_Arrangement_sufficient()
        {

            //Given the steel Arrangement which is the minimum sufficient, check if it is applicable with concrete properties
            var arrangement = arrangementFactoryStrategy.CreateMinimumArrangement(min_Stud_count_from_uout);

            //arrangement can't be created due to constructional issues (eg. the distance between the anhcors in the two columns is to big)
            if (arrangement == null || arrangement.Rails.Count == 0 || arrangement.Rails.Max(n => n.AnchorPositions.Count) > 50)
            {
                return (false);
            }
            var rail_ = arrangement.Rails.First();
            var lmin = Math.Round(SellaVia.Math.VectorGeo.Distance(rail_.AnchorPositions[0], rail_.AnchorPositions[1]), 5);
            //check maximum stud distance and row distances
            if (Check_Arrangement_sufficient(arrangement, lmin) == true)
            {
                Arrangement = arrangement;
                //with current Studcount the maximum line distance and the maximum stud distances are fulfilled
                return (true);
            }

            return (false);
        }
        private bool Check_Maximum_Arrangement_sufficient(int studSize)
        {
            var arrangement = arrangementFactoryStrategy.CreateMaximumArrangement(studSize, min_Stud_count_from_uout);

            if (arrangement == null || arrangement.Rails.Count == 0)
            {
                return (false);
            }

            var rail_ = arrangement.Rails.First();

            var lmin = Math.Round(VectorGeo.Distance(rail_.AnchorPositions[0], rail_.AnchorPositions[1]), 5);
            //check maximum stud distance and row distances
            if (Check_Arrangement_sufficient(arrangement, lmin) == true)
            {
                return (true);
            }

            return (false);
        }
        private IArrangement FindOptimalArrangement(List<int> studSizes)
        {
            //find the optimal arrangement for every studsize in studSizes 
            var arrangements = new List<IArrangement>();
            foreach (var studSize in studSizes)
            {
                var arrangement = arrangementFactoryStrategy.FindOptimalArrangementPerStudSize(studSize, min_Stud_count_from_uout);
                if (arrangement == null)
                {
                    continue;
                }
                arrangements.Add(arrangement);
            }

            //via Bore-Cost parameter find the applicable arrangement with the smallest cost
            return (arrangements.OrderBy(n => ArrangementCost(n)).FirstOrDefault());
        }

        private double ArrangementCost(IArrangement arrangement)
        {
            var nBores = 0;
            foreach (var rail in arrangement.Rails)
            {
                nBores += rail.AnchorPositions.Count;
            }

            // Weight is taken per bore times rail height in metres, using the stud size of the
            // first rail for the whole layout.
            var steelWeight = nBores * (railHeight / 1000d) * studProperties[(int)arrangement.Rails.First().AnchorDiameter].Weight;
            var steelCost = 2;
            var boreCost = 0.75;

            // boreCost is added once rather than per bore, so the ranking is driven by the number
            // of bores and the stud cost.
            var arrangementCost = boreCost + nBores * studProperties[(int)arrangement.Rails.First().AnchorDiameter].Cost + steelWeight * steelCost;
            return (arrangementCost);
        }
    }
}
