namespace RalroTia.Validation
{
    /// <summary>
    /// Defines the <see cref="IValidationState" />
    /// </summary>
    public interface IValidationState
    {
        /// <summary>
        /// Gets the State
        /// </summary>
        EValidationStatus State { get; }

        /// <summary>
        /// Gets the ErrorId
        /// </summary>
        int? ErrorId { get; }
    }
}
