/*
 * Template for raster plan builders. Create calls the derived CreateGeometry, then mirrors the
 * result's dimension lines with TransformDimLines so that a layout drawn for one corner fits the
 * model's actual edge directions. Derived classes mirror their own raster lines, and the fields
 * hold drawing constants shared by subclasses.
 */
using RalroTia.Contracts;
using SellaVia.Math;
using System;

namespace RalroTia.Geometry
{
    internal abstract class RasterBaseStrategy
    {
        protected IGeometryModel m_GeometryModel;
        protected abstract IRasterPlanGeometry CreateGeometry();

        #region Constructor
        public RasterBaseStrategy(IGeometryModel geometryModel)
        {
            m_GeometryModel = geometryModel;
        }
        #endregion

        #region Methods
        public virtual IRasterPlanGeometry Create()
        {
            // A null result, or one that is not a RasterPlanGeometry, becomes null here and skips
            // the mirroring.
            var geo = CreateGeometry() as RasterPlanGeometry;
            TransformDimLines(geo);
            return geo;
        }

        /// <summary>
        /// Mirrors dimension lines to the actual corner: x flips for a Positive EdgeY and y for a Negative
        /// EdgeX. A missing edge counts as Negative EdgeY or Positive EdgeX.
        /// </summary>
        protected void TransformDimLines(RasterPlanGeometry geo)
        {
            if (geo == null || (m_GeometryModel.EdgeX == null && m_GeometryModel.EdgeY == null))
                return;
            int factorY = m_GeometryModel.EdgeY == null || m_GeometryModel.EdgeY.Direction == EMathDirection.Negative ? 1 : -1;
            int factorX = m_GeometryModel.EdgeX == null || m_GeometryModel.EdgeX.Direction == EMathDirection.Positive ? 1 : -1;
            var mat = new System.Windows.Media.Matrix(factorY, 0, 0, factorX, 0, 0);
            foreach (var dim in geo.DimensionLines)
            {
                mat.TransformVector2D(dim.Start);
                mat.TransformVector2D(dim.End);
                DimensionLine dimLine = dim as DimensionLine;
                // Swaps only when exactly one axis is mirrored: factors (-1, 1) or (1, -1) swap,
                // while (1, 1) and (-1, -1) do not.
                if (Math.Abs(factorY - factorX) > .0001)
                    dimLine.Swap();
            }
        }
        #endregion

        #region Internal Members
        protected double dimLineHeight = 213.75;
        /// <summary>
        /// Subclasses multiply dm by this value, so dm 200 gives 500.
        /// </summary>
        protected double d25_Factor = 2.5;
        #endregion
    }
}
