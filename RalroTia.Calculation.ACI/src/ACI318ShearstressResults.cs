using System.Collections.Generic;
using SellaVia.Measurement;
using RalroTia.Contracts.Results;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// The section list starts empty and cannot be replaced, only filled.
    /// </summary>
    internal class ACI318ShearstressResults : IACI318ShearstressResults
    {
        /// <summary>
        /// Gets the <see cref="List{IACI318ShearstressSectionResults}"/> list of ShearstressSections.
        /// </summary>
        /// <value>The List of <see cref="IACI318ShearstressSectionResults"/> ShearstressSections.</value>
        public List<IACI318ShearstressSectionResults> ShearstressSections { get; } = new List<IACI318ShearstressSectionResults>();

        public ACI318ShearstressResults()
        {
        }

        /// <summary>
        /// Null until a maximum point is assigned.
        /// </summary>
        public IACI318ShearstressPointResults MaxPoint { get; set; }
    }
}
