/*
 * Holds one row of the summed parts table: a number, a description, footnotes and a running total.
 * It is created from the first single-position row with its description. Each later matching row
 * is folded in through Add, which adds that row's CombinationsPerPositionTotal to the total.
 */
using System.Collections.Generic;
using RalroTia.Services;
using RalroTia.Contracts;

namespace RalroTia.PartsList.PartsList
{
    /// <summary>
    /// Table in Partslist that shows all the rails that are needed.
    /// </summary>
    public class PartsListSumOfPositions : IPartsListSumOfPositions
    {

        private int _CombinationsSumTotal;
        private string _Description;
        private int _No;

        public int CombinationsSumTotal
        {
            get { return _CombinationsSumTotal; }
        }
        public string Description
        {
            get { return _Description; }
        }
        public int No
        {
            get { return _No; }
        }

        public List<EPartslistFootnotes> Footnotes { get; set; }

        public PartsListSumOfPositions(int no, IPartsListSinglePositions singlePosition)
        {
            _No = no;
            _Description = singlePosition.Description;
            // The total starts from the first row's count multiplied by its position count.
            _CombinationsSumTotal = singlePosition.CombinationsPerPositionTotal;
            Footnotes = singlePosition.Footnotes;
        }

        public void Add(IPartsListSinglePositions singlePosition)
        {
            _CombinationsSumTotal += singlePosition.CombinationsPerPositionTotal;
        }

        /// <summary>
        /// A single-position row counts as equal when its Description matches. Any other object
        /// falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is IPartsListSinglePositions)
            {
                return ((IPartsListSinglePositions)obj).Description.Equals(_Description);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
