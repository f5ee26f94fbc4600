using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Location and edges used for the perimeter outside the arrangement.
    /// </summary>
    [Serializable]
    internal class InnerPerimeterAdditionalProperties : IInnerPerimeterAdditionalProperties
    {
        public EColumnLocation EdgeType { get; set; }

        public IEdgeModel EdgeX { get; set; }

        public IEdgeModel EdgeY { get; set; }
    }
}
