/*
 * Base for column section builders: callers set DecisiveSlabHeight, then Create casts the
 * subclass's CreateGeometry result to ColumnSectionGeometry, giving null for other types.
 */
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
  internal abstract class ColumnBaseSectionStrategy
  {
    protected IGeometryModel m_GeometryModel;
    protected abstract IColumnSectionGeometry CreateGeometry();
    public ColumnBaseSectionStrategy(IGeometryModel geometryModel)
    {
      m_GeometryModel = geometryModel;
    }

    public double DecisiveSlabHeight { get; set; }

    public IColumnSectionGeometry Create()
    {
      return CreateGeometry() as ColumnSectionGeometry;
    }
  }
}
