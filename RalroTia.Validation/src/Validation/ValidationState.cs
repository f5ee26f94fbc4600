namespace RalroTia.Validation
{
    using RalroTia.Contracts;

    /// <summary>
    /// State for validation.
    /// </summary>
    internal sealed class ValidationState : IValidationState
    {
        /// <summary>
        /// The state
        /// </summary>
        public readonly EValidationStatus m_state;

        /// <summary>
        /// The error identifier.
        /// </summary>
        public readonly int? m_errorId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationState"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="errorId">The error identifier.</param>
        public ValidationState(EValidationStatus state, int errorId)
        {
            this.m_state = state;
            // The identifier is stored as a nullable but the constructor always sets it, so
            // ErrorId is never null from this class; 0 is the default for no specific identifier.
            this.m_errorId = errorId;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public EValidationStatus State
        {
            get
            {
                return this.m_state;
            }
        }

        /// <summary>
        /// Gets the error identifier.
        /// </summary>
        /// <value>
        /// The error identifier.
        /// </value>
        public int? ErrorId
        {
            get
            {
                return this.m_errorId;
            }
        }
    }
}
