/*
 * Removes secondary rails that sit between two neighbouring default main rails when those main
 * rails are already close enough together. Remove starts at the first default main rail and walks
 * the list cyclically, pairing each default main rail with the next one. For each pair it checks
 * the gap between the two rails at every ring radius in si. Qualifying secondary rails are
 * collected first and removed only after the scan, so indices stay valid while iterating.
 * RailIsAllowedToDeleted reads the fixed-rail list that Remove stores, so Remove must set it
 * before any check.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2
{
  internal class DeleteUnnecessaryRailsStrategy
  {

    public DeleteUnnecessaryRailsStrategy()
    {

    }

    /// <summary>
    /// Set on each Remove call; rails matching an entry here are never deleted.
    /// </summary>
    private IList<IPositionAndDirection> PositionAndDirectionFixSecondaryRails { get; set; }


    public void Remove(IList<IPositionAndDirection> positionAndDirections, int ns_MainRail, double d, List<double> si, IList<IPositionAndDirection> positionAndDirectionFixSecondaryRails)
    {
      // With fewer than two rails there is no pair of main rails to compare.
      if (positionAndDirections == null || positionAndDirections.Count < 2)
        return;

      PositionAndDirectionFixSecondaryRails = positionAndDirectionFixSecondaryRails;

      List<IPositionAndDirection> deleteRails = new List<IPositionAndDirection>();

      // calculate maxDistance for equality at equality distance between rails
      double maxDistanceSt3 = 1.50 * d;
      // Ring limits: for d = 100, the first three rings allow a gap of 150 and later rings a gap
      // of 200.
      double maxDistanceStn = 2.0 * d;

      // first Main Rail
      IPositionAndDirection first_Mainrail = positionAndDirections.Where(n =>
           n.IsTypeOf == EPositionAndDirection.MainRail
        && n.SubCategory == (int)EMainrail_category.Default)
        .FirstOrDefault();

      if (first_Mainrail == null) return;

      // iterator on first main rail
      int indexCurrent = positionAndDirections.IndexOf(first_Mainrail);

      // temp variable
      int indexNext = indexCurrent;

      // Count steps bring indexNext back to the start, so the last main rail is also paired with
      // the first. indexCurrent moves only when a default main rail is found, so other rails in
      // between are stepped over.
      for (int i = 1; i <= positionAndDirections.Count; i++)
      {
        indexNext = (indexNext + 1) % positionAndDirections.Count;

        if (positionAndDirections[indexCurrent].IsTypeOf == EPositionAndDirection.MainRail && positionAndDirections[indexCurrent].SubCategory == (int)EMainrail_category.Default
          && positionAndDirections[indexNext].IsTypeOf == EPositionAndDirection.MainRail && positionAndDirections[indexNext].SubCategory == (int)EMainrail_category.Default)
        {

          bool IsPossibleToDelete = true;

          // Requires si to hold at least ns_MainRail radii. A single ring whose points on the two
          // main rails are farther apart than its limit keeps every rail between them.
          for (int index = 0; index < ns_MainRail; index++)
          {
            double ri = si[index];

            double maxDistance = index < 3 ? maxDistanceSt3 : maxDistanceStn;

            Vector2D position_rail1 = new Vector2D(ri, 0);
            position_rail1.Rotate(positionAndDirections[indexCurrent].Direction.Angle);
            position_rail1 = position_rail1 + positionAndDirections[indexCurrent].Position;

            Vector2D position_rail2 = new Vector2D(ri, 0);
            position_rail2.Rotate(positionAndDirections[indexNext].Direction.Angle);
            position_rail2 = position_rail2 + positionAndDirections[indexNext].Position;

            if (VectorGeo.Distance(position_rail1, position_rail2) > maxDistance)
            {
              IsPossibleToDelete = false;
              break;
            }
          }

          if (IsPossibleToDelete)
          {
            // The scan below runs cyclically from just after the first main rail up to the second,
            // so it also covers the wrap-around pair.
            int index_rail1 = positionAndDirections.IndexOf(positionAndDirections[indexCurrent]);
            int index_rail2 = positionAndDirections.IndexOf(positionAndDirections[indexNext]);

            // iterator on rails between main rails
            for (int j = (index_rail1 + 1) % positionAndDirections.Count; j != index_rail2; j = (j + 1) % positionAndDirections.Count)
            {
              // Only subcategory 0 secondary rails that match no fixed rail are removable.
              if (positionAndDirections[j].IsTypeOf == EPositionAndDirection.SecondaryRail
                && positionAndDirections[j].SubCategory == 0
                && RailIsAllowedToDeleted(positionAndDirections[j]))
                deleteRails.Add(positionAndDirections[j]);
            }

          }

          indexCurrent = indexNext;
        }

      }

      // Pass: delete

      foreach (IPositionAndDirection item in deleteRails)
      {
        positionAndDirections.Remove(item);
      }
    }

    /// <summary>
    /// Returns false when a fixed rail lies within 0.001 of this rail in both direction angle and
    /// position; a null or empty fixed list allows every deletion.
    /// </summary>
    private bool RailIsAllowedToDeleted(IPositionAndDirection positionAndDirection)
    {
      if (PositionAndDirectionFixSecondaryRails == null || PositionAndDirectionFixSecondaryRails.Count == 0)
        return true;

      foreach (IPositionAndDirection rail in PositionAndDirectionFixSecondaryRails)
      {
        if (Math.Abs(rail.Direction.Angle - positionAndDirection.Direction.Angle) < 0.001
            && VectorGeo.Distance(rail.Position, positionAndDirection.Position) < 0.001)
          return false;
      }

      return true;
    }
  }
}
