using System;
using RalroTia.Contracts;

namespace RalroTia.Geometry
{
    /// <summary>
    /// Written by the validation; the column counts as placed correctly while it lies inside the
    /// slab.
    /// </summary>
    [Serializable]
    internal class ValidationSlabModel : IValidationSlabModel
    {
        public EColumnToSlabLocation LocationColumnToSlab { get; set; }

        public bool IsSuccessful => LocationColumnToSlab == EColumnToSlabLocation.Inside;
    }
}
