/*
 * AS 3600 arrangement results: the per-row results, the index of the governing row and the
 * criterion that set the maximum stud spacing.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IAS3600ArrangementResults
    {
        int MaxUtilizationRow { get; }
        List<IAS3600ArrangementRowOfAnchorsResults> RowResults { get; }
        EAS3600MaxStudSpacing MaxStudSpacingCriterion { get; }
    }
}
