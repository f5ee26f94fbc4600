/*
 * Computation model of one opening: shape, index, centre, dx and dy, two tangent ILineSections
 * with a length for each, the distance to the column, an EOpeningType and the linked IOpening.
 */
using SellaVia.Math;

namespace RalroTia.Contracts
{
	public interface IOpeningModel
    {
        EOpeningShape Shape { get; }

        int Index { get; }

        Vector2D Center { get; }

        double dx { get; }

        double dy { get; }

        ILineSection Tangent1 { get; set; }

        ILineSection Tangent2 { get; set; }

        double LengthOutTangent1 { get; set; }

        double LengthOutTangent2 { get; set; }

        double DistanceToColumn { get; set; }

        EOpeningType OpeningType { get; set; }

        IOpening Opening { get; set; }

        IValidationOpeningModel Validation { get; }
    }
}
