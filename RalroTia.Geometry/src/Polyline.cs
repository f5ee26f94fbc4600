/*
 * Holds an ordered point list that is created empty and can be edited but not replaced.
 */
using SellaVia.Math;
using RalroTia.Contracts;
using System.Collections.Generic;

namespace RalroTia.Geometry
{
    internal class Polyline : IPolyline
    {
        public Polyline()
        {

        }

        public List<Vector2D> Points { get; } = new List<Vector2D>();
    }
}
