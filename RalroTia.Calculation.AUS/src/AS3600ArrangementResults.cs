/*
 * Holds the results for one arrangement: the row with the highest utilization, the criterion that
 * set the maximum stud spacing, and the results of each row.
 */
using System.Collections.Generic;
using RalroTia.Contracts.Results;
using RalroTia.Contracts;
using FentaVan;

namespace RalroTia.Calculation.AUS
{
    internal class AS3600ArrangementResults : IAS3600ArrangementResults
    {
        public int MaxUtilizationRow { get; set; }

        public EAS3600MaxStudSpacing MaxStudSpacingCriterion { get; set; }

        public List<IAS3600ArrangementRowOfAnchorsResults> RowResults { get; } = new List<IAS3600ArrangementRowOfAnchorsResults>();
    }
}
