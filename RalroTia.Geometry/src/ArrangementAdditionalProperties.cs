using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Rail rules for the arrangement; the geometry model strategy sets IsFutherRailsAllowed and
    /// the geometry service UseOldArrangement.
    /// </summary>
    [Serializable]
    internal class ArrangementAdditionalProperties : IArrangementAdditionalProperties
    {
        public bool IsFutherRailsAllowed { get; set; }

        public bool IsRailsToEdgeAllowed { get; set; }

        public bool UseOldArrangement { get; set; }
    }
}
