/*
 * Pairs one section with its list of shear-stress point results.
 */
using System.Collections.Generic;

namespace RalroTia.Contracts.Results
{
    public interface IACI318ShearstressSectionResults
    {
        ISection Section { get; }

        List<IACI318ShearstressPointResults> ShearstressPoints { get; }
    }
}
