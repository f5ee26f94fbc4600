using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// One axis of the coordinate system symbol: its lines and its label.
    /// </summary>
    internal class AxxisGeometry : IAxxisGeometry
    {
        public List<IPolyline> Lines { get; } = new List<IPolyline>();

        public string Text { get; set; }

        public Vector2D TestInsertPoint { get; set; }
    }
}
