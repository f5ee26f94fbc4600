using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Slab thicknesses in millimetres; Thickness2, Direction and DistanceToColumnFace apply only
    /// when IsConstant is false.
    /// </summary>
    [Serializable]
    internal class SlabModel : ISlabModel
    {
        public bool IsConstant { get; set; }

        public double Thickness1 { get; set; }

        public double Thickness2 { get; set; }

        public double DistanceToColumnFace { get; set; }

        public ESlabThicknessSplitDirection Direction { get; set; }

        public IValidationSlabModel Validation { get; } = new ValidationSlabModel();
    }
}
