/*
 * Draws the default column section: a vertical contour at the column's right face spanning one to
 * two slab heights below zero, plus a help line down the axis.
 */
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
  internal class ColumnDefaultSectionStrategy : ColumnBaseSectionStrategy
  {
    public ColumnDefaultSectionStrategy(IGeometryModel geometryModel)
      : base(geometryModel)
    {
    }

    protected override IColumnSectionGeometry CreateGeometry()
    {
      var geometry = new ColumnSectionGeometry();
      var columnWidthHalf = m_GeometryModel.ColumnBounds.Width / 2;
      var decisiveSlabHeight = DecisiveSlabHeight;

      var contourLine = new Polyline();
      // With DecisiveSlabHeight 250 the contour runs from y -250 to -500 at x = Width/2.
      contourLine.Points.Add(new Vector2D(columnWidthHalf, -decisiveSlabHeight));
      contourLine.Points.Add(new Vector2D(columnWidthHalf, -2 * decisiveSlabHeight));
      geometry.Contour.Add(contourLine);

      var helpLine = new Polyline();
      helpLine.Points.Add(new Vector2D());
      helpLine.Points.Add(new Vector2D(0 , -2 * decisiveSlabHeight));
      geometry.HelpLines.Add(helpLine);

      return geometry;
    }
  }
}
