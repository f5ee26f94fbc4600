using System.Collections.Generic;
using System.ComponentModel;
using SellaVia.Math;
using SellaVia.Measurement;

namespace RalroTia.Contracts.Results
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public interface IACI318ArrangementResults
    {
        /// <summary>
        /// Die Reihe, welches für den Erfolg der Berechnung ausschlaggebend sind.
        /// </summary>
        int MaxUtilizationRow { get; }

        /// <summary>
        /// One entry per anchor row; MaxUtilizationRow picks out the governing row.
        /// </summary>
        List<IACI318ArrangementRowOfAnchorsResults> RowResults { get; }

    }
}
