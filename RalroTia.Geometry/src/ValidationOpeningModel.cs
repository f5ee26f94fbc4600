using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// An opening is valid while its tangents could be built and it lies inside the slab.
    /// </summary>
    [Serializable]
    internal class ValidationOpeningModel : IValidationOpeningModel
    {
        public bool HasTangentsError { get; set; }

        public EOpeningLocation LocationToSlab { get; set; }

        public bool IsSuccessful => !HasTangentsError && LocationToSlab == EOpeningLocation.Inside;
    }
}
