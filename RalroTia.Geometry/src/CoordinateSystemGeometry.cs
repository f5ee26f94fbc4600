using System.Collections.Generic;
using System.Linq;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Coordinate system symbol: the two axes and the moment arrows about them, created empty for
    /// CoordinateSystemStrategy to fill.
    /// </summary>
    internal class CoordinateSystemGeometry : ICoordinateSystemGeometry
    {
        public IAxxisGeometry XAxxis { get; } = new AxxisGeometry();

        public IAxxisMomentGeometry Mx { get; } = new AxxisMomentGeometry();

        public IAxxisGeometry YAxxis { get; } = new AxxisGeometry();

        public IAxxisMomentGeometry My { get; } = new AxxisMomentGeometry();

        /// <summary>
        /// Moves every line point and label point of the symbol by dx, dy.
        /// </summary>
        public void Translate(double dx, double dy)
        {
            var lines = XAxxis.Lines.Concat(Mx.Lines).Concat(YAxxis.Lines).Concat(My.Lines);
            var points = lines.SelectMany(n => n.Points)
                .Concat(new[] { XAxxis.TestInsertPoint, Mx.TestInsertPoint, YAxxis.TestInsertPoint, My.TestInsertPoint });
            foreach (Vector2D point in points.Where(n => n != null))
            {
                point.Translate(dx, dy);
            }
        }
    }
}
