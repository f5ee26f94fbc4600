using System.Collections.Generic;
using SellaVia.Measurement;
using RalroTia.Contracts.Results;

namespace RalroTia.Calculation.ACI
{
    /// <summary>
    /// The point list starts empty and cannot be replaced; Section stays null until assigned.
    /// </summary>
    internal class ACI318ShearstressSectionResults : IACI318ShearstressSectionResults
    {
        /// <summary>
        /// Gets the <see cref="List{IACI318ShearstressPointResults}"/> list of ShearstressPoints.
        /// </summary>
        /// <value>The List of <see cref="IACI318ShearstressPointResults"/> ShearstressPoints</value>
        public List<IACI318ShearstressPointResults> ShearstressPoints { get; } = new List<IACI318ShearstressPointResults>();

        public ACI318ShearstressSectionResults()
        {
        }

        /// <summary>
        /// Gets the <see cref="RalroTia.Contracts.ISection"/> Section for ShearstressPoints.
        /// </summary>
        /// <value>The <see cref="RalroTia.Contracts.ISection"/> Section</value>
        public Contracts.ISection Section { get; set; }
    }
}
