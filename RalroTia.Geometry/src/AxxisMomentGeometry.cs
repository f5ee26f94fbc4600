using System.Collections.Generic;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Moment arrow about one axis: its lines, its label and the label's index.
    /// </summary>
    internal class AxxisMomentGeometry : IAxxisMomentGeometry
    {
        public List<IPolyline> Lines { get; } = new List<IPolyline>();

        public string Text { get; set; }

        public string IndexText { get; set; }

        public Vector2D TestInsertPoint { get; set; }
    }
}
