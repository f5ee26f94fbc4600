using System;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Section along +X through the column axis: slab top at y = 0, slab bottom at -h with the
    /// thinner thickness governing, the column below, and one rail of the calculated arrangement.
    /// A null model gives an empty section.
    /// </summary>
    internal class SectionGeometry : ISectionGeometry, ISectionResultGraphicGeometry
    {
        private readonly IGeometryModel m_Model;
        private readonly IServiceProvider m_ServiceProvider;
        private readonly ERailPlacing m_RailPlacing;

        public SectionGeometry(IGeometryModel model, IServiceProvider serviceProvider, ERailPlacing railPlacing)
        {
            m_Model = model;
            m_ServiceProvider = serviceProvider;
            m_RailPlacing = railPlacing;
        }

        public IColumnSectionGeometry Column { get; private set; }

        public ISlabSectionGeometry Slab { get; private set; }

        public IArrangementSectionGeometry Arrangement { get; private set; }

        public void Create()
        {
            if (m_Model == null)
            {
                return;
            }

            Column = new ColumnDefaultSectionStrategy(m_Model) { DecisiveSlabHeight = m_Model.h }.Create();
            Slab = new SlabDefaultSectionStrategy(m_Model) { dm_x_6 = 6 * m_Model.dm, DecisiveSlabHeight = m_Model.h }.Create();

            var arrangement = PlanGeometry.GetArrangement(m_ServiceProvider);
            if (arrangement != null && arrangement.Rails.Count > 0)
            {
                Arrangement = CreateArrangement(arrangement);
            }
        }

        /// <summary>
        /// Shows the rail whose direction is nearest to +X, its positions measured along its own
        /// direction from the column axis. Placed at the bottom, the flat steel lies on the bottom
        /// cover and the anchors reach AnchorHeight up from it; placed at the top, it hangs from the
        /// top cover and the anchors reach down, as in Arrangement3DStrategy.
        /// </summary>
        private IArrangementSectionGeometry CreateArrangement(IArrangement arrangement)
        {
            IRail rail = arrangement.Rails.OrderBy(n => Math.Min(n.Direction.AngleMod360, 360 - n.Direction.AngleMod360)).First();
            UnitVector2D direction = rail.Direction;
            Func<Vector2D, double> along = p => p.X * direction.X + p.Y * direction.Y;

            var geometry = new ArrangementSectionGeometry();
            double sign = m_RailPlacing == ERailPlacing.Top ? -1 : 1;
            double bottom = m_RailPlacing == ERailPlacing.Top ? -m_Model.co : -m_Model.h + m_Model.cu;
            double start = along(rail.StartPoint);
            double end = along(rail.EndPoint);
            var sheet = new Polygon();
            sheet.Points.Add(new Vector2D(start, bottom));
            sheet.Points.Add(new Vector2D(end, bottom));
            sheet.Points.Add(new Vector2D(end, bottom + sign * Arrangement3DStrategy.SheetThickness));
            sheet.Points.Add(new Vector2D(start, bottom + sign * Arrangement3DStrategy.SheetThickness));
            geometry.SheetContour = sheet;

            double radius = rail.AnchorDiameter / 2;
            double headRadius = Arrangement3DStrategy.HeadFactor * radius;
            double top = bottom + sign * rail.AnchorHeight;
            double previous = m_Model.ColumnBounds.Width / 2;
            foreach (Vector2D position in rail.AnchorPositions)
            {
                double x = along(position);
                var anchor = new AnchorSectionGeometry();
                var contour = new Polygon();
                contour.Points.Add(new Vector2D(x - radius, bottom));
                contour.Points.Add(new Vector2D(x + radius, bottom));
                contour.Points.Add(new Vector2D(x + radius, top));
                contour.Points.Add(new Vector2D(x - radius, top));
                anchor.Contour = contour;
                var head = new Polyline();
                head.Points.Add(new Vector2D(x - headRadius, top));
                head.Points.Add(new Vector2D(x + headRadius, top));
                anchor.Lines.Add(head);
                geometry.Anchors.Add(anchor);

                // A chain of anchor distances from the column face along the slab bottom.
                var distance = new DimensionLine(EIdentifier.AnchorDistance) { IsEditable = false, Distance = 100 };
                distance.Start = new Vector2D(previous, -m_Model.h);
                distance.End = new Vector2D(x, -m_Model.h);
                geometry.DimensionLines.Add(distance);
                previous = x;
            }

            var height = new DimensionLine(EIdentifier.AnchorHeight) { IsEditable = false, Distance = 100 };
            height.Start = new Vector2D(previous, bottom);
            height.End = new Vector2D(previous, top);
            geometry.DimensionLines.Add(height);
            return geometry;
        }
    }
}
