/*
 * Builds at most one non-editable rail-distance dimension line for an oval column's plan. Create
 * reads the oval's orientation from the column bounds and hands off to one helper. That helper
 * filters rails by position and direction, sorts them, and measures from the first main rail, or
 * the first rail if there is none, to the next rail in sort order.
 */
using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
  internal class ArrangementPlanDimensionLinesStrategy_OvalInternal : ArrangementPlanDimensionLinesStrategy_Base
  {
    public ArrangementPlanDimensionLinesStrategy_OvalInternal(IGeometryModel model, IArrangement arrangement)
    : base(model, arrangement)
    {
    }

    public override List<IDimensionLineGeometry> Create()
    {
      var dimensionLines = new List<IDimensionLineGeometry>();

      // Each branch needs a side difference above 0.1, so a near-round column such as 100 by
      // 100.05 matches neither and returns an empty list.
      if (m_Model.ColumnBounds.Width - m_Model.ColumnBounds.Height > 0.1) // Horisontal oval.
        Create_Top(dimensionLines);
      else if (m_Model.ColumnBounds.Height - m_Model.ColumnBounds.Width > 0.1) // Vertical oval.
        Create_Left(dimensionLines);

      return dimensionLines;
    }

    private void Create_Top(List<IDimensionLineGeometry> dimensionLines)
    {
      var topLimit = m_Model.ColumnBounds.Bottom - 1;
      // Keeps rails with Y greater than Bottom minus 1 whose direction is within 1 degree of 90,
      // ordered left to right.
      var rails = m_Arrangement.Rails
                  .Where(n => n.Position.Y > topLimit && System.Math.Abs(n.Direction.AngleMod360 - 90) < 1)
                  .OrderBy(n => n.Position.X);

      // Fewer than two matching rails leaves nothing to measure.
      if (rails.Count() < 2) return;

      var firstLeftRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
      if (firstLeftRail == null) firstLeftRail = rails.First();

      if (rails.Count() > 1)
      {
        // Takes the rail right after the chosen one in X order; if the chosen rail is last, no
        // line is added.
        var firstRightRail = rails.SkipWhile(x => x != firstLeftRail).Skip(1).FirstOrDefault();
        if (firstRightRail == null) return;

        var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
        dimensionLine.Start = new Vector2D(firstRightRail.Position.X, m_Model.ColumnBounds.Bottom);
        dimensionLine.End = new Vector2D(firstLeftRail.Position.X, m_Model.ColumnBounds.Bottom);
        // The offset is 0 when the chosen rail lies right of the bounds' left edge, otherwise 200.
        dimensionLine.Distance = firstLeftRail.Position.X > m_Model.ColumnBounds.Left ? 0 : 200;
        dimensionLines.Add(dimensionLine);
      }
    }

    private void Create_Left(List<IDimensionLineGeometry> dimensionLines)
    {
      var leftLimit = m_Model.ColumnBounds.Left + 1;
      // Mirrors Create_Top: keeps rails with X below Left plus 1 whose direction is within 1
      // degree of 180, ordered by Y.
      var rails = m_Arrangement.Rails
                  .Where(n => n.Position.X < leftLimit && System.Math.Abs(n.Direction.AngleMod360 - 180) < 1)
                  .OrderBy(n => n.Position.Y);

      if (rails.Count() < 2) return;

      var firstBottomRail = rails.FirstOrDefault(n => n.IsTypeOf == EPositionAndDirection.MainRail);
      if (firstBottomRail == null) firstBottomRail = rails.First();

      if (rails.Count() > 1)
      {
        var firstTopRail = rails.SkipWhile(x => x != firstBottomRail).Skip(1).FirstOrDefault();
        if (firstTopRail == null) return;

        var dimensionLine = new DimensionLine(EIdentifier.RailDistance) { IsEditable = false };
        dimensionLine.Start = new Vector2D(m_Model.ColumnBounds.Left, firstTopRail.Position.Y);
        dimensionLine.End = new Vector2D(m_Model.ColumnBounds.Left, firstBottomRail.Position.Y);
        // The offset is 0 when the chosen rail's Y exceeds the bounds' Y, otherwise 200.
        dimensionLine.Distance = firstBottomRail.Position.Y > m_Model.ColumnBounds.Y ? 0 : 200;
        dimensionLines.Add(dimensionLine);
      }
    }
  }
}
