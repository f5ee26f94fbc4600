/*
 * A base validation result with a success flag, extended for slabs by the column-to-slab location
 * and for openings by a tangents error and a location.
 */
namespace RalroTia.Contracts
{
    public interface IValidationModel
    {
        bool IsSuccessful { get;  }
    }

    public interface IValidationSlabModel : IValidationModel
    {
        EColumnToSlabLocation LocationColumnToSlab { get; set; }
    }

    public interface IValidationOpeningModel : IValidationModel
    {
        // Fehlerfall des Lochs
        bool HasTangentsError { get; set; }
        EOpeningLocation LocationToSlab { get; set; }
    }


}
