/*
 * Runs many single cruciform variants and picks one of them. Run rejects edge and later column
 * locations. For each item of the arrangement matrix it then builds two
 * ArrangementStrategy_Cruciform_Single variants, one with each flag value, and runs each one at
 * once. Variants with no error and at least one anchor are ranked by anchor area plus a rail
 * penalty. If none qualify, one combined error is reported.
 */
using RalroTia.Calculation.EC2.MatrixProviders;
using RalroTia.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2
{
    internal class ArrangementStrategy_Cruciform_OneOfMany : ArrangementStrategy_OneOfMany_Base
    {
        public ArrangementStrategy_Cruciform_OneOfMany(ArrangementStrategy_Model model, EArrangementType arrangementType)
            : base(model, arrangementType)
        {

        }
        public override void Run()
        {
            var columnLocationCode = m_model.GeometryModel.EdgeTypeForArrangement;
            // This check relies on enum order: Edge and every later location are rejected.
            if(columnLocationCode >= EColumnLocation.Edge)
            {
                ErrorID = EErrorID.Another;
                return;
            }
            List<ArrangementStrategy_Cruciform_Single> cruciformArrangements;

            var provider = new ArrangementMatrixProviderSwitch();
            var arrangementMatrix = provider.GetMatrix(m_model, ArrangementType).ToList();

            cruciformArrangements = new List<ArrangementStrategy_Cruciform_Single>();
            foreach (var item in arrangementMatrix)
            {
                var arrangement = new ArrangementStrategy_Cruciform_Single(m_model, ArrangementType, item, true);
                cruciformArrangements.Add(arrangement);
                // Every variant, failed or not, stays in ArrangementVariants, so the error summary
                // and the fallback below can see them all.
                ArrangementVariants.Add(arrangement);
                arrangement.Run();

                arrangement = new ArrangementStrategy_Cruciform_Single(m_model, ArrangementType, item, false);
                cruciformArrangements.Add(arrangement);
                ArrangementVariants.Add(arrangement);
                arrangement.Run();
            }

            // A variant with no error but no anchors does not count as fulfilled.
            var fullFilledArrangements = ArrangementVariants.Where(n => n.ErrorID == EErrorID.None && n.AnchorCount > 0).ToList();

            if (fullFilledArrangements.Count == 0)
            {
                //Get Combinations of all Errors
                List<EErrorID> errorCodes = ArrangementVariants.Where(n => n.ErrorID != EErrorID.None).Select(n => n.ErrorID).Distinct().ToList();
                // Stud length errors take precedence, undercut before exceeded; any other mix
                // becomes Another.
                if(errorCodes.Any(n=>n==EErrorID.MinimumAnchorlengthUndercut))
                {
                    ErrorID = EErrorID.MinimumAnchorlengthUndercut;
                    return;
                }
                if(errorCodes.Any(n => n == EErrorID.MaximumAnchorlengthExceeded))
                {
                    ErrorID = EErrorID.MaximumAnchorlengthExceeded;
                    return;
                }
                ErrorID = EErrorID.Another;
                return;
            }
            // Each rail costs as much as 100 of anchor area. For example, 1600 with 4 rails scores
            // 2000, while 1300 with 6 rails scores 1900 and wins. On equal scores OrderBy keeps
            // the variant that ran first.
            MostEconomicalArrangementStrategy = (ArrangementStrategy_Base)fullFilledArrangements.OrderBy(m => m.AnchorAreaTotal + m.RailCount * 100).FirstOrDefault();

            if (MostEconomicalArrangementStrategy == null)
            {
                MostEconomicalArrangementStrategy = (ArrangementStrategy_Base)ArrangementVariants.FirstOrDefault();

            }

        }
    }
}
