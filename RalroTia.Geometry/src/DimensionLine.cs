/*
 * Describes a 2D dimension line between two points, with a measured distance, an editable flag and
 * a free Tag. The ID is fixed at construction, and Swap exchanges the endpoints.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System;

namespace RalroTia.Geometry
{
    internal class DimensionLine : IDimensionLineGeometry
    {
        public DimensionLine(EIdentifier id)
        {
            this.ID = id;
        }

        public EIdentifier ID { get; private set; }
        public Vector2D Start { get; set; }
        public Vector2D End { get; set; }
        public double Distance { get; set; }
        public Boolean IsEditable { get; set; }

        /// <summary>
        /// Copies coordinates between the existing Start and End objects rather than exchanging the
        /// references, so anything holding those vectors sees the swap.
        /// </summary>
        public void Swap()
        {
            var x = this.Start.X;
            var y = this.Start.Y;

            this.Start.X = this.End.X;
            this.Start.Y = this.End.Y;
            this.End.X = x;
            this.End.Y = y;
        }

        public object Tag { get; set; }
    }
}
