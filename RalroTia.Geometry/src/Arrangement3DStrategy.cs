using System.Linq;
using SellaVia.Math;
using SellaVia.Measurement;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Builds the 3D rails and anchors of an arrangement, in millimetres, on the slab that
    /// GeometryService draws from z = 0 up to its full thickness.
    /// </summary>
    internal class Arrangement3DStrategy
    {
        /// <summary>
        /// Width of the flat steel of a rail, as the arrangement strategies take it (bL).
        /// </summary>
        internal const double RailWidth = 20;

        /// <summary>
        /// Thickness of the flat steel; only drawn.
        /// </summary>
        internal const double SheetThickness = 5;

        /// <summary>
        /// An anchor head is this many times the shaft diameter.
        /// </summary>
        internal const double HeadFactor = 3;

        /// <summary>
        /// Rails placed at the bottom lie on the bottom cover with their anchors pointing up; rails
        /// at the top hang from the top cover. Rails with the same anchor diameter and height share
        /// one anchor geometry.
        /// </summary>
        public IArrangement3DGeometry Create(IArrangement arrangement, IPosition position)
        {
            if (arrangement == null)
            {
                return null;
            }

            var thickness = position.Slab.Thickness;
            double slabHeight = thickness.IsConstant ? thickness.Constant[Linear.mm] : System.Math.Max(thickness.Thickness1[Linear.mm], thickness.Thickness2[Linear.mm]);
            double co = position.Slab.TopConcreteCover[Linear.mm];
            double cu = position.Slab.BottomConcreteCover[Linear.mm];
            bool isTop = position.RalroTia.RailPlacing == ERailPlacing.Top;

            var geometry = new Arrangement3DGeometry();
            foreach (IRail rail in arrangement.Rails)
            {
                var rail3D = new Rail3DGeometry
                {
                    SheetContour1 = CreateSheetContour(rail),
                    SheetThickness = SheetThickness,
                    SheetOffsetZ = isTop ? slabHeight - co - SheetThickness : cu,
                    AnchorPositions = rail.AnchorPositions.Select(n => new Vector2D(n)).ToList(),
                    IsTypeOf = rail.IsTypeOf,
                    // Anchor3D hangs each anchor down from this height.
                    AnchorOffsetZ = isTop ? slabHeight - co : cu + rail.AnchorHeight
                };

                int index = geometry.AnchorGeometries.FindIndex(n => n.AnchorDiameter == rail.AnchorDiameter && n.AnchorHeight == rail.AnchorHeight);
                if (index < 0)
                {
                    geometry.AnchorGeometries.Add(new AnchorGeometry
                    {
                        AnchorDiameter = rail.AnchorDiameter,
                        AnchorHeaderDiameter = HeadFactor * rail.AnchorDiameter,
                        AnchorHeight = rail.AnchorHeight
                    });
                    index = geometry.AnchorGeometries.Count - 1;
                }
                rail3D.AnchorGeometries.Add(index);
                geometry.Rails.Add(rail3D);
            }
            return geometry;
        }

        /// <summary>
        /// Outline of the flat steel in plan: RailWidth wide, from the rail's start to its end.
        /// </summary>
        internal static Polygon CreateSheetContour(IRail rail)
        {
            Vector2D side = (rail.EndPoint - rail.StartPoint).Normal * (RailWidth / 2);
            var contour = new Polygon();
            contour.Points.Add(rail.StartPoint + side);
            contour.Points.Add(rail.EndPoint + side);
            contour.Points.Add(rail.EndPoint - side);
            contour.Points.Add(rail.StartPoint - side);
            return contour;
        }
    }
}
