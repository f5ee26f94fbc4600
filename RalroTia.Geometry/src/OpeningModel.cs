using System;
using SellaVia.Math;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Opening in column coordinates, in millimetres: dx is the width or the diameter, dy the
    /// height of a rectangle. A new opening is critical until its distance to the column is known.
    /// </summary>
    [Serializable]
    internal class OpeningModel : IOpeningModel
    {
        public OpeningModel(EOpeningShape shape, int index)
        {
            Shape = shape;
            Index = index;
            OpeningType = EOpeningType.Critical;
        }

        public EOpeningShape Shape { get; private set; }

        public int Index { get; private set; }

        public Vector2D Center { get; set; } = new Vector2D();

        public double dx { get; set; }

        public double dy { get; set; }

        public ILineSection Tangent1 { get; set; }

        public ILineSection Tangent2 { get; set; }

        public double LengthOutTangent1 { get; set; }

        public double LengthOutTangent2 { get; set; }

        public double DistanceToColumn { get; set; }

        public EOpeningType OpeningType { get; set; }

        public IOpening Opening { get; set; }

        public IValidationOpeningModel Validation { get; } = new ValidationOpeningModel();
    }
}
