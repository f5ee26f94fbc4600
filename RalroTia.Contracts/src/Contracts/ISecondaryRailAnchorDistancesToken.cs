/*
 * A position-and-direction token that also carries a list of secondary rail anchor distances.
 */
using System.Collections.Generic;

namespace RalroTia.Contracts
{
    public interface ISecondaryRailAnchorDistancesToken : IPositionAndDirectionToken
    {
        List<double> SecondaryRailAnchorDistances { get; }
    }
}
