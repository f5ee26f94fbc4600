/// <summary>
/// Sealed and internal, so it cannot be derived from or caught by type outside this assembly.
/// </summary>
internal sealed class OperationException : System.Exception {
	/// <summary>
	/// Initializes a new instance of the OperationException class with
	/// the specified error message.
	/// </summary>
	/// <param name="message">The message that describes the error.</param>
	public OperationException(string message)
		: base(message) {
	}
}
