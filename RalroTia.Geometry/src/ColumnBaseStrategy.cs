using System;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    using System.Windows.Media;
    using RalroTia.Contracts;

    /// <summary>
    /// Base for the column shape strategies. A subclass builds the outline and dimension lines in
    /// local coordinates, and Create then mirrors the dimension lines toward the slab edges.
    /// </summary>
    abstract class ColumnBaseStrategy
    {
        protected IGeometryModel m_GeometryModel;

        public ColumnBaseStrategy(IGeometryModel geometryModel)
        {
            this.m_GeometryModel = geometryModel;
        }

        public IColumnPlanGeometry Create()
        {
            // The cast gives null for any other IColumnPlanGeometry implementation, and
            // TransformDimLines then skips the mirroring.
            ColumnPlanGeometry geo = this.CreateGeometry() as ColumnPlanGeometry;
            this.TransformDimLines(geo);
            return geo;
        }

        protected abstract IColumnPlanGeometry CreateGeometry();


        /// <summary>
        /// Offset that pushes an edge-distance dimension line clear of the column when the edge
        /// distance r is negative.
        /// </summary>
        protected double dimLineHeight = 213.75;

        protected void TransformDimLines(ColumnPlanGeometry geo)
        {
            // With no slab edge there is nothing to mirror toward, so the geometry stays as built.
            if(geo == null || (m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY == null))
            {  return; }
            // An edge at the Y side flips X unless its direction is Negative. An edge at the X side
            // flips Y unless its direction is Positive. A missing edge never flips its axis.
            int x = m_GeometryModel.EdgeY == null || m_GeometryModel.EdgeY.Direction == EMathDirection.Negative ? 1 : -1;
            int y = m_GeometryModel.EdgeX == null || m_GeometryModel.EdgeX.Direction == EMathDirection.Positive ? 1 : -1;
            Matrix matrix = new Matrix(x, 0, 0, y, 0, 0);
            foreach(DimensionLine item in geo.DimensionLines)
            {
                matrix.TransformVector2D(item.Start);
                matrix.TransformVector2D(item.End);
                // When exactly one axis is flipped (x=1, y=-1 or x=-1, y=1), the mirror reverses
                // orientation. Swapping the ends keeps each dimension text on the same side of its
                // line.
                if(Math.Abs(x - y) > 0.0001)
                {
                    item.Swap();
                }
            }
        }
    }
}
