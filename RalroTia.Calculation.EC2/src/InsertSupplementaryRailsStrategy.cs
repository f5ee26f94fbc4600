/*
 * Adds secondary rails beside edge and corner columns where the gap between a subcategory 1
 * secondary rail and its neighbouring main rail grows too large. Insert sets the ring limits, then
 * finds the nearest main rail for each such rail. GetniSecondaryRail fills the shared maxDistance
 * list with per-ring gaps and finds the first ring over its limit. Insert derives the rail count
 * and anchor distances from these and passes them to a shape-specific method. That method places
 * subcategory 2 rails between the two rails, attaches the distances as a token, appends the rails
 * and sorts the list.
 */
using SellaVia.Math;

using RalroTia.Contracts;

using System;
using System.Collections.Generic;
using System.Linq;

namespace RalroTia.Calculation.EC2
{
  internal class InsertSupplementaryRailsStrategy
  {
    /// <summary>
    /// Ring limits, set by Insert before GetniSecondaryRail reads them. maxDistance holds the
    /// per-ring gaps of the latest pair; GetniSecondaryRail writes it and Insert reads it back.
    /// </summary>
    double maxDistanceSt3 = 0;
    double maxDistanceStn = 0;
    List<double> maxDistance = new List<double>();

    public InsertSupplementaryRailsStrategy()
    {
    }

    public void Insert(ArrangementStrategy_Model model, EC2ArrangementModel arrangementModel, IList<IPositionAndDirection> positionAndDirections, int ns_MainRail, double d, List<double> si)
    {
      if (model.GeometryModel.EdgeType != EColumnLocation.Edge && model.GeometryModel.EdgeType != EColumnLocation.Corner)
        return;

      // emptyRails is a separate copy, so rails added to positionAndDirections inside the loop do
      // not disturb its enumeration.
      List<IPositionAndDirection> emptyRails = positionAndDirections.Where(n => n.IsTypeOf == EPositionAndDirection.SecondaryRail && n.SubCategory == 1).ToList();
      if (emptyRails.Count() == 0) return;

      // For d = 100 this gives 150 for the first three rings and 200 beyond.
      maxDistanceSt3 = 1.50 * model.d;
      maxDistanceStn = 2.0 * model.d;

      maxDistance.Clear();
      foreach (IPositionAndDirection secondaryRail in emptyRails)
      {
        IPositionAndDirection nextMainRail = NextMainRail(secondaryRail, positionAndDirections);
        if (nextMainRail != null)
        {
          int ni = GetniSecondaryRail(model, secondaryRail, nextMainRail, ns_MainRail, si);
          // A negative ni means every ring is within its limit, so nothing is inserted for this
          // rail.
          if (ni >= 0)
          {
            int count_SecondaryRail = ns_MainRail - ni;
            // The distance list needs at least two rails; e.g. ns_MainRail = 4 and ni = 3 give 1,
            // which is raised to 2 while ni is lowered to 2.
            if (count_SecondaryRail < 2)
            {
              count_SecondaryRail = 2;
              ni = Math.Max(0, ni - 1);
            }

            // The inserted count is how many limits fit into the largest gaps. With limits 150 and
            // 200, a gap of 320 at the third ring gives nst3 = 2, a gap of 450 at the last ring
            // gives nstn = 2, and the larger value is used. Reaching here needs ni ≥ 0, so
            // maxDistance has at least one entry.
            int nst3 = MathPlus.RoundDown<int>(maxDistance[Math.Min(2, maxDistance.Count - 1)] / maxDistanceSt3);
            int nstn = ns_MainRail < 4 ? 0 : MathPlus.RoundDown<int>(maxDistance[ns_MainRail - 1] / maxDistanceStn);

            int count_SecondaryRail_with_Anchor = Math.Max(nst3, nstn);

            // With ni = 2, sr = 250, sr0 = 100 and count_SecondaryRail = 2 the list is {500, 100,
            // 250}: ni·sr, then sr0, then count_SecondaryRail − 1 copies of sr. It stays null when
            // count_SecondaryRail_with_Anchor is zero.
            List<double> SecondaryRailAnchorDistances = count_SecondaryRail_with_Anchor <= 0
              ? null 
              : new List<double> { ni * arrangementModel.sr, arrangementModel.sr0 };

            if (count_SecondaryRail_with_Anchor > 0)
              for (int j = 1; j < count_SecondaryRail; j++)
                SecondaryRailAnchorDistances.Add(arrangementModel.sr);


            switch (model.GeometryModel.ColumnType)
            {
              case EColumnShape.Rectangular:
                InsertSecondaryRails_Rectangular(model, positionAndDirections, secondaryRail, nextMainRail, count_SecondaryRail_with_Anchor, SecondaryRailAnchorDistances);
                break;
              case EColumnShape.Circular:
                InsertSecondaryRails_Circular(model, positionAndDirections, secondaryRail, nextMainRail, count_SecondaryRail_with_Anchor, SecondaryRailAnchorDistances);
                break;
              case EColumnShape.Oval:
                InsertSecondaryRails_Oval(model, positionAndDirections, secondaryRail, nextMainRail, count_SecondaryRail_with_Anchor, SecondaryRailAnchorDistances);
                break;
              // An unhandled column shape ends the whole call, so later rails in emptyRails are
              // not processed.
              default:
                return;
            }
          }
        }
      }
    }

    /// <summary>
    /// Looks at the cyclic neighbours of rail. If both are main rails, the one whose direction
    /// makes the smaller angle with rail's direction wins, with the previous rail winning a tie.
    /// Returns null when neither neighbour is a main rail.
    /// </summary>
    private IPositionAndDirection NextMainRail(IPositionAndDirection rail, IList<IPositionAndDirection> positionAndDirections)
    {
      // iterator on rails
      int indexCurrent = positionAndDirections.IndexOf(rail);

      // temp variable
      int indexPrevious = (indexCurrent - 1 + positionAndDirections.Count) % positionAndDirections.Count;
      int indexNext = (indexCurrent + 1) % positionAndDirections.Count;

      IPositionAndDirection Rail_toprevious = positionAndDirections[indexPrevious];
      IPositionAndDirection Rail_tonext = positionAndDirections[indexNext];

      IPositionAndDirection nearstMainRail = null;

      // two main rails near satellitte rail
      if (Rail_toprevious.IsTypeOf == EPositionAndDirection.MainRail && Rail_tonext.IsTypeOf == EPositionAndDirection.MainRail)
      {
        // calculate angle between 3-rail
        double angle_PreviousRail = VectorGeo.GetAngleBetweenTwoVectors(rail.Direction, Rail_toprevious.Direction);
        double angle_nextRail = VectorGeo.GetAngleBetweenTwoVectors(rail.Direction, Rail_tonext.Direction);

        // jump to rail with less angle
        nearstMainRail = angle_PreviousRail <= angle_nextRail ? Rail_toprevious : Rail_tonext;
      }
      // one is main rail
      else if (Rail_toprevious.IsTypeOf == EPositionAndDirection.MainRail)
        nearstMainRail = Rail_toprevious;
      else if (Rail_tonext.IsTypeOf == EPositionAndDirection.MainRail)
        nearstMainRail = Rail_tonext;

      return nearstMainRail;
    }

    /// <summary>
    /// Fills the shared maxDistance list with one gap per ring. Returns the first ring index whose
    /// gap exceeds its limit by more than 1e-3, or -1 if none does; e.g. with limit 150 and gaps
    /// {120, 140, 160}, it returns 2.
    /// </summary>
    private int GetniSecondaryRail(ArrangementStrategy_Model model, IPositionAndDirection rail1, IPositionAndDirection rail2, int ns_MainRail, List<double> si)
    {
      maxDistance.Clear();
      for (int i = 0; i < ns_MainRail; i++)
      {
        double autu = Calculation_Distance(rail1, rail2, si[i]);
        maxDistance.Add(autu);
      }

      int ni = -1;
      for (int i = 0; i < ns_MainRail; i++)
      {
        // This local shadows the field, so this.maxDistance below refers to the gap list.
        double maxDistance = i < 3 ? maxDistanceSt3 : maxDistanceStn;
        if (this.maxDistance[i] - maxDistance > 1e-3)
        {
          ni = i;
          break;
        }
      }

      return ni;
    }

    /// <summary>
    /// Measures the distance between the points at radius ri along each rail from its position;
    /// gives 0 if either rail is null.
    /// </summary>
    private double Calculation_Distance(IPositionAndDirection rail1, IPositionAndDirection rail2, double ri)
    {
      if (rail1 == null || rail2 == null) return 0;

      Vector2D position_rail1 = new Vector2D(ri, 0);
      position_rail1.Rotate(rail1.Direction.Angle);
      position_rail1 = position_rail1 + rail1.Position;

      Vector2D position_rail2 = new Vector2D(ri, 0);
      position_rail2.Rotate(rail2.Direction.Angle);
      position_rail2 = position_rail2 + rail2.Position;

      return VectorGeo.Distance(position_rail1, position_rail2);
    }

    /// <summary>
    /// Places the new rails evenly along the segment from the main rail to the secondary rail.
    /// Their directions turn in equal angle steps between the two rail lines, which meet at
    /// sectionPoint. Each line runs from a rail's position to a point 1000 along its direction, and
    /// no rails are added if the lines give no intersection.
    /// </summary>
    private void InsertSecondaryRails_Rectangular(ArrangementStrategy_Model model, IList<IPositionAndDirection> positionAndDirections, IPositionAndDirection secondaryRail, IPositionAndDirection mainRail, int count_SecondaryRail, List<double> secondaryRailAnchorDistances)
    {
      if (!(model.GeometryModel is IColumnRectangleModel column_model))
        return;

      Vector2D _sec_PointA = new Vector2D(secondaryRail.Position);
      Vector2D _sec_PointB = _sec_PointA + secondaryRail.Direction * 1000;

      Vector2D m_PointA = new Vector2D(mainRail.Position);
      Vector2D m_PointB = m_PointA + mainRail.Direction * 1000;

      Vector2D sectionPoint = VectorGeo.IntersectionLineLine(_sec_PointA, _sec_PointB, m_PointA, m_PointB);
      if (sectionPoint == null) return;

      double angle_beta1 = VectorGeo.GetAngleBetweenTwoVectors(_sec_PointA - sectionPoint, m_PointA - sectionPoint);
      Vector2D v_subtraction = secondaryRail.Position - mainRail.Position;
      // For a segment of length 300 and two new rails the spacing is 100, so the rails sit at 100
      // and 200 from the main rail.
      double distance = Math.Max(0, v_subtraction.Length / (count_SecondaryRail + 1));
      // The angle between the rails is split into count + 1 equal steps, so the new directions
      // fall strictly between the two rail directions.
      double alpha = angle_beta1 / (count_SecondaryRail + 1);

      Vector2D v_Separation = m_PointB - sectionPoint;

      // Calculation position and direction of new rails
      for (int i = 1; i <= count_SecondaryRail; i++)
      {
        Vector2D v_dist = new Vector2D(v_subtraction);
        v_dist.Normalize();
        v_dist *= distance * i;

        Vector2D nestedpoint = mainRail.Position + v_dist;

        Vector2D v_direction = new Vector2D(1, 0);
        Vector2D v_direction_temp = new Vector2D(v_Separation);
        v_direction_temp.Rotate(alpha * i);

        // The side test decides whether rotating by +alpha·i leads toward the secondary rail;
        // otherwise the direction is rotated the other way.
        if (VectorGeo.PointOnPlane2D(v_direction_temp + sectionPoint, sectionPoint, _sec_PointB, m_PointB))
          v_direction.Rotate(v_Separation.Direction.Angle + alpha * i);
        else
          v_direction.Rotate(v_Separation.Direction.Angle - alpha * i);

        // New rails get subcategory 2, and each one gets its own copy of the anchor distances in a
        // token.
        IPositionAndDirection rail_Nested = model.ArrangementService.Get_PositionAndDirection(nestedpoint, v_direction, EPositionAndDirection.SecondaryRail, 2);

        SecondaryRailAnchorDistancesToken secondaryRailAnchorDistancesToken = new SecondaryRailAnchorDistancesToken();
        secondaryRailAnchorDistancesToken.SecondaryRailAnchorDistances.AddRange(secondaryRailAnchorDistances);

        rail_Nested.Tokens.Add(secondaryRailAnchorDistancesToken);

        // The sort below casts the list, so positionAndDirections must be a
        // List<IPositionAndDirection>. Sorting after appending means the next rail's neighbour
        // lookup uses the sorted order.
        positionAndDirections.Add(rail_Nested);
      }

      ((List<IPositionAndDirection>)positionAndDirections).Sort();
    }

    /// <summary>
    /// Works like the rectangular case, but each position is the main rail position rotated about
    /// the origin by ±alpha·i. Each direction points at one of count_SecondaryRail points spread
    /// evenly between two targets, each lying sum further along its rail, where sum is the total
    /// anchor distance.
    /// </summary>
    private void InsertSecondaryRails_Circular(ArrangementStrategy_Model model, IList<IPositionAndDirection> positionAndDirections,
      IPositionAndDirection secondaryRail, IPositionAndDirection mainRail, int count_SecondaryRail, List<double> secondaryRailAnchorDistances)
    {
      if (!(model.GeometryModel is IColumnCircleModel column_model))
        return;

      Vector2D _sec_PointA = new Vector2D(secondaryRail.Position);
      Vector2D _sec_PointB = _sec_PointA + secondaryRail.Direction * 1000;

      Vector2D m_PointA = new Vector2D(mainRail.Position);
      Vector2D m_PointB = m_PointA + mainRail.Direction * 1000;

      Vector2D sectionPoint = VectorGeo.IntersectionLineLine(_sec_PointA, _sec_PointB, m_PointA, m_PointB);
      if (sectionPoint == null) return;

      double angle_beta1 = VectorGeo.GetAngleBetweenTwoVectors(_sec_PointA - sectionPoint, m_PointA - sectionPoint);

      double sum = secondaryRailAnchorDistances.Sum();
      Vector2D _mainRail_new_position = mainRail.Position + mainRail.Direction * sum;
      Vector2D _rail_new_position = secondaryRail.Position + secondaryRail.Direction * sum;
      List<Vector2D> pairs = VectorGeo.EvenDistributionBetWeenVectors(_mainRail_new_position, _rail_new_position, count_SecondaryRail);

      double alpha = angle_beta1 / (count_SecondaryRail + 1);
      Vector2D v_Separation = m_PointB - sectionPoint;
      Vector2D origin = new Vector2D();

      // Calculation position and direction of new rails
      for (int i = 1; i <= count_SecondaryRail; i++)
      {

        Vector2D nestedpoint = new Vector2D(mainRail.Position);

        Vector2D v_direction = new Vector2D(1, 0);

        Vector2D v_direction_temp = new Vector2D(v_Separation);
        v_direction_temp.Rotate(alpha * i);

        // Both branches aim at the same target point; only the rotation sign applied to the
        // position differs.
        if (VectorGeo.PointOnPlane2D(v_direction_temp + sectionPoint, sectionPoint, _sec_PointB, m_PointB))
        {
          nestedpoint.RotateAt(alpha * i, origin);
          v_direction.Rotate((pairs[i - 1] - nestedpoint).AngleMod360);
        }
        else
        {
          nestedpoint.RotateAt(-alpha * i, origin);
          v_direction.Rotate((pairs[i - 1] - nestedpoint).AngleMod360);
        }

        IPositionAndDirection rail_Nested = model.ArrangementService.Get_PositionAndDirection(nestedpoint, v_direction, EPositionAndDirection.SecondaryRail, 2);

        SecondaryRailAnchorDistancesToken secondaryRailAnchorDistancesToken = new SecondaryRailAnchorDistancesToken();
        secondaryRailAnchorDistancesToken.SecondaryRailAnchorDistances.AddRange(secondaryRailAnchorDistances);

        rail_Nested.Tokens.Add(secondaryRailAnchorDistancesToken);

        positionAndDirections.Add(rail_Nested);
      }

      ((List<IPositionAndDirection>)positionAndDirections).Sort();
    }

    /// <summary>
    /// Uses the same scheme as the circular case, but positions rotate about the point where the
    /// main rail line crosses the column's long axis.
    /// </summary>
    private void InsertSecondaryRails_Oval(ArrangementStrategy_Model model, IList<IPositionAndDirection> positionAndDirections, IPositionAndDirection secondaryRail, IPositionAndDirection mainRail, int count_SecondaryRail, List<double> secondaryRailAnchorDistances)
    {
      if (!(model.GeometryModel is IColumnOvalModel column_model))
        return;

      Vector2D _sec_PointA = new Vector2D(secondaryRail.Position);
      Vector2D _sec_PointB = _sec_PointA + secondaryRail.Direction * 1000;

      Vector2D m_PointA = new Vector2D(mainRail.Position);
      Vector2D m_PointB = m_PointA + mainRail.Direction * 1000;

      Vector2D sectionPoint = VectorGeo.IntersectionLineLine(_sec_PointA, _sec_PointB, m_PointA, m_PointB);
      if (sectionPoint == null) return;

      double angle_beta1 = VectorGeo.GetAngleBetweenTwoVectors(_sec_PointA - sectionPoint, m_PointA - sectionPoint);

      double sum = secondaryRailAnchorDistances.Sum();
      Vector2D _mainRail_new_position = mainRail.Position + mainRail.Direction * sum;
      Vector2D _rail_new_position = secondaryRail.Position + secondaryRail.Direction * sum;
      List<Vector2D> pairs = VectorGeo.EvenDistributionBetWeenVectors(_mainRail_new_position, _rail_new_position, count_SecondaryRail);

      double alpha = angle_beta1 / (count_SecondaryRail + 1);
      Vector2D v_Separation = m_PointB - sectionPoint;

      // The axis runs from −L/2 to +L/2 on x, with L the larger bounds side, and is turned by 90
      // when x < y; e.g. bounds of 600 × 400 give −300 to 300.
      double fa = -Math.Max(column_model.ColumnBounds.Width, column_model.ColumnBounds.Height) / 2;
      double fb = +Math.Max(column_model.ColumnBounds.Width, column_model.ColumnBounds.Height) / 2;
      Vector2D v_para_1 = new Vector2D(fa, 0);
      Vector2D v_para_2 = new Vector2D(fb, 0);

      if (column_model.x < column_model.y)
      {
        v_para_1.Rotate(90);
        v_para_2.Rotate(90);
      }

      Vector2D sectionPoint_para = VectorGeo.IntersectionLineLine(v_para_1, v_para_2, m_PointA, m_PointB);
      // If the main rail line does not cross that axis, no rails are added.
      if (sectionPoint_para == null) return;

      // Calculation position and direction of new rails
      for (int i = 1; i <= count_SecondaryRail; i++)
      {

        Vector2D nestedpoint = new Vector2D(mainRail.Position);

        Vector2D v_direction = new Vector2D(1, 0);

        Vector2D v_direction_temp = new Vector2D(v_Separation);
        v_direction_temp.Rotate(alpha * i);

        if (VectorGeo.PointOnPlane2D(v_direction_temp + sectionPoint, sectionPoint, _sec_PointB, m_PointB))
        {
          nestedpoint.RotateAt(alpha * i, sectionPoint_para);
          v_direction.Rotate((pairs[i - 1] - nestedpoint).AngleMod360);
        }
        else
        {
          nestedpoint.RotateAt(-alpha * i, sectionPoint_para);
          v_direction.Rotate((pairs[i - 1] - nestedpoint).AngleMod360);
        }

        IPositionAndDirection rail_Nested = model.ArrangementService.Get_PositionAndDirection(nestedpoint, v_direction, EPositionAndDirection.SecondaryRail, 2);

        SecondaryRailAnchorDistancesToken secondaryRailAnchorDistancesToken = new SecondaryRailAnchorDistancesToken();
        secondaryRailAnchorDistancesToken.SecondaryRailAnchorDistances.AddRange(secondaryRailAnchorDistances);

        rail_Nested.Tokens.Add(secondaryRailAnchorDistancesToken);

        positionAndDirections.Add(rail_Nested);
      }

      ((List<IPositionAndDirection>)positionAndDirections).Sort();
    }
  }
}
