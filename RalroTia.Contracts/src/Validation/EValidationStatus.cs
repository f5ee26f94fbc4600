namespace RalroTia.Validation
{
    /// <summary>
    /// defines the different types of status to be used for validation errors.
    /// </summary>
    public enum EValidationStatus
    {
        /// <summary>
        /// Defines the Error.
        /// </summary>
        Error = 0,

        /// <summary>
        /// Defines the Warning.
        /// </summary>
        Warning = 1,

        /// <summary>
        /// Defines the Hint.
        /// </summary>
        Hint = 2
    }
}
