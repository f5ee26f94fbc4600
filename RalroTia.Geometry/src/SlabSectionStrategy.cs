/*
 * Builds a slab cross-section next to a column face. The base class keeps the geometry model, the
 * m_dm_x_6 extent and DecisiveSlabHeight, which callers set before Create; both default to 0. The
 * default strategy draws a line at y 0 and the underside at −DecisiveSlabHeight out to the slab
 * end, plus stacked dimension lines for covers, effective height and slab height.
 */
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
  internal abstract class SlabBaseSectionStrategy
  {
    protected IGeometryModel m_GeometryModel;

    protected double m_dm_x_6;

    protected abstract ISlabSectionGeometry CreateGeometry();

    /// <summary>
    /// Horizontal gap between dimension-line columns: covers sit at the slab end, effective height
    /// one gap further out, slab height two gaps further.
    /// </summary>
    protected double dimLineHeight = 213.75;
    public SlabBaseSectionStrategy(IGeometryModel geometryModel)
    {
      m_GeometryModel = geometryModel;
    }

    public double dm_x_6
    {
      get { return m_dm_x_6; }
      set { m_dm_x_6 = value; }
    }

    public double DecisiveSlabHeight { get; set; }

    /// <summary>
    /// The as-cast gives null if CreateGeometry returns another ISlabSectionGeometry type.
    /// </summary>
    public ISlabSectionGeometry Create()
    {
      return CreateGeometry() as SlabSectionGeometry;
    }
  }

  internal class SlabDefaultSectionStrategy : SlabBaseSectionStrategy
  {
    public SlabDefaultSectionStrategy(IGeometryModel geometryModel)
      : base(geometryModel)
    { }

    protected override ISlabSectionGeometry CreateGeometry()
    {
      var geometry = new SlabSectionGeometry();
      var columnWidthHalf = m_GeometryModel.ColumnBounds.Width / 2;
      var decisiveSlabHeight = DecisiveSlabHeight;

      var axisLine = new Polyline();
      axisLine.Points.Add(new Vector2D());
      axisLine.Points.Add(new Vector2D(columnWidthHalf + m_dm_x_6, 0));
      geometry.Contour.Add(axisLine);

      var contourLine = new Polyline();
      // Underside runs from the column face x = Width/2 out to Width/2 + m_dm_x_6.
      contourLine.Points.Add(new Vector2D(columnWidthHalf, -decisiveSlabHeight));
      contourLine.Points.Add(new Vector2D(columnWidthHalf + m_dm_x_6, -decisiveSlabHeight));
      geometry.Contour.Add(contourLine);

      var dimLine = new DimensionLine(EIdentifier.SlabTopConcreteCover);
      // Top cover spans from −co up to the top at y 0; the bottom cover below spans from the
      // underside up by cu.
      dimLine.Start = new Vector2D(columnWidthHalf + m_dm_x_6, -m_GeometryModel.co);
      dimLine.End = new Vector2D(columnWidthHalf + m_dm_x_6, 0);
      dimLine.Distance = 100;
      dimLine.IsEditable = true;
      geometry.DimensionLines.Add(dimLine);

      dimLine = new DimensionLine(EIdentifier.SlabBottomConcreteCover);
      dimLine.Start = new Vector2D(columnWidthHalf + m_dm_x_6, -decisiveSlabHeight);
      dimLine.End = new Vector2D(columnWidthHalf + m_dm_x_6, -decisiveSlabHeight + m_GeometryModel.cu);
      dimLine.Distance = 100;
      dimLine.IsEditable = true;
      geometry.DimensionLines.Add(dimLine);

      dimLine = new DimensionLine(EIdentifier.EffectiveHeight);
      dimLine.Start = new Vector2D(dimLineHeight + columnWidthHalf + m_dm_x_6, -decisiveSlabHeight);
      dimLine.End = new Vector2D(dimLineHeight + columnWidthHalf + m_dm_x_6, -decisiveSlabHeight + m_GeometryModel.dm);
      dimLine.Distance = 100;
      // Effective height dm measured up from the underside; editable only when the slab is
      // constant.
      dimLine.IsEditable = m_GeometryModel.Slab.IsConstant;
      geometry.DimensionLines.Add(dimLine);

      dimLine = new DimensionLine(EIdentifier.SlabHeight);
      dimLine.Start = new Vector2D(2 * dimLineHeight + columnWidthHalf + m_dm_x_6, -decisiveSlabHeight);
      dimLine.End = new Vector2D(2 * dimLineHeight + columnWidthHalf + m_dm_x_6, 0);
      dimLine.Distance = 100;
      dimLine.IsEditable = true;
      geometry.DimensionLines.Add(dimLine);

      return geometry;
    }
  }
}
