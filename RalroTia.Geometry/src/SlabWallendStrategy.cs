/*
 * Builds a rectangular slab outline for a wall end by setting the four edge distances and chaining
 * the inherited bottom, right, top and left edge builders into one polygon, without mirroring.
 */
using System.Collections.Generic;
using System.Linq;
using RalroTia.Geometry;
using RalroTia.Contracts;
using SellaVia.Math;

namespace RalroTia.Geometry
{
    /// <summary>
    /// This is a wallend  -> topView can be created as rectangle
    /// </summary>
    internal class SlabWallendStrategy : SlabRectangleStrategy
    {
        public SlabWallendStrategy(IGeometryModel geometryModel) : base(geometryModel)
        {
        }

        protected override ISlabPlanGeometry CreateGeometry()
        {
            var slab = new SlabPlanGeometry();

            // Each side takes the edge's r only when the edge points toward it; for example, an
            // EdgeY with Negative direction sets only the left distance, and every other side
            // falls back to m_dm_x_6.
            edgeDistanceLeft = m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Negative ? m_GeometryModel.EdgeY.r : m_dm_x_6;
            edgeDistanceRight = m_GeometryModel.EdgeY != null && m_GeometryModel.EdgeY.Direction == EMathDirection.Positive ? m_GeometryModel.EdgeY.r : m_dm_x_6;
            edgeDistanceTop = m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Positive ? m_GeometryModel.EdgeX.r : m_dm_x_6;
            edgeDistanceBottom = m_GeometryModel.EdgeX != null && m_GeometryModel.EdgeX.Direction == EMathDirection.Negative ? m_GeometryModel.EdgeX.r : m_dm_x_6;

            Polygon c = new Polygon();
            var re = getEdgePointsBottom().Concat(getEdgePointsRight());
            re = re.Concat(getEdgePointsTop());

            re = re.Concat(getEdgePointsLeft());
            c.Points.AddRange(re.ToList());
            slab.Contour = c;

            return slab;
        }
    }
}
