/*
 * Tries every arrangement matrix supplied for the model and arrangement type, runs two radial
 * single-arrangement variants per matrix, and records all of them in ArrangementVariants. Among
 * the variants with no error and at least one anchor, the one with the lowest combined anchor area
 * and rail penalty becomes MostEconomicalArrangementStrategy. If no variant qualifies, ErrorID is
 * set from the variants' errors instead.
 */
using RalroTia.Calculation.EC2.MatrixProviders;
using RalroTia.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2
{
    internal class ArrangementStrategy_Radial_OneOfMany : ArrangementStrategy_OneOfMany_Base
    {
        #region Constructors

        public ArrangementStrategy_Radial_OneOfMany(ArrangementStrategy_Model model, EArrangementType arrangementType) : base(model, arrangementType)
        { }

        #endregion Constructors

        #region Methods

        public override void Run()
        {
            ArrangementMatrixProviderSwitch _matrixProvider = new ArrangementMatrixProviderSwitch();
            List<int[,]> _list_matrixArrangements_1 = _matrixProvider.GetMatrix(m_model, ArrangementType).ToList();
            List<ArrangementStrategy_Radial_Single> _list_arrangementStrategy_base = new List<ArrangementStrategy_Radial_Single>();
            foreach (int[,] _matrix in _list_matrixArrangements_1)
            {
                // Each matrix yields two variants, one built with -1 and one with 1 as the final
                // argument. Both are run at once, so their ErrorID and anchor figures are ready
                // for the selection below.
                var _strategy_1 = new ArrangementStrategy_Radial_Single(m_model, ArrangementType, _matrix, -1);
                _list_arrangementStrategy_base.Add(_strategy_1);
                ArrangementVariants.Add(_strategy_1);
                _strategy_1.Run();

                var _strategy_2 = new ArrangementStrategy_Radial_Single(m_model, ArrangementType, _matrix, 1);
                _list_arrangementStrategy_base.Add(_strategy_2);
                ArrangementVariants.Add(_strategy_2);
                _strategy_2.Run();
            }

            // A variant with no anchors is never chosen, even if it reports None.
            var _validVariants = ArrangementVariants.Where(n => n.ErrorID == EErrorID.None && n.AnchorCount > 0).ToList();
            if (!_validVariants.Any())
            {
                var _errorID_array = ArrangementVariants.Where(n => n.ErrorID != EErrorID.None).Select(n => n.ErrorID).Distinct().ToList();
                // Errors are ranked: UnableToFitAnchorsInside wins over
                // UnableToFitAnchorsWithSpacing, whatever the number of variants that reported
                // each.
                if (_errorID_array.Any(n => n == EErrorID.UnableToFitAnchorsInside))
                {
                    ErrorID = EErrorID.UnableToFitAnchorsInside;
                    return;
                }
                else if (_errorID_array.Any(n => n == EErrorID.UnableToFitAnchorsWithSpacing))
                {
                    ErrorID = EErrorID.UnableToFitAnchorsWithSpacing;
                    return;
                }
                else
                {
                    // Also reached when every variant reported None but none placed an anchor.
                    ErrorID = EErrorID.UnableToFitSomeAnchorsInside;
                    return;
                }
            }

            // Each rail costs 100 area units. A variant with area 500 and 2 rails scores 700 and
            // beats one with area 650 and 1 rail, which scores 750.
            MostEconomicalArrangementStrategy = (ArrangementStrategy_Base)_validVariants.OrderBy(m => (m.AnchorAreaTotal + m.RailCount * 100)).FirstOrDefault();
            if (MostEconomicalArrangementStrategy is null)
                MostEconomicalArrangementStrategy = (ArrangementStrategy_Base)ArrangementVariants.FirstOrDefault();

            return;
        }

        #endregion Methods
    }
}
