using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// A free slab edge: distance r from the column face, angle and the side it lies on.
    /// </summary>
    [Serializable]
    internal class EdgeModel : IEdgeModel
    {
        public double r { get; set; }

        public double Angle { get; set; }

        public EMathDirection Direction { get; set; }
    }
}
