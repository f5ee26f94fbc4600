/*
 * A token carrying the anchor distance list that each inserted secondary rail is given.
 */
using RalroTia.Contracts;

using System.Collections.Generic;

namespace RalroTia.Calculation.EC2
{
  internal class SecondaryRailAnchorDistancesToken: ISecondaryRailAnchorDistancesToken
  {
    public List<double> SecondaryRailAnchorDistances { get; } = new List<double>();
  }
}
