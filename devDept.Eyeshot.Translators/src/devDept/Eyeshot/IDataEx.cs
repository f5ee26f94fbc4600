namespace devDept.Eyeshot
{
	/// <summary>
	/// Implemented by entities whose geometry comes from an external reference.
	/// </summary>
	public interface IDataEx
	{
		/// <summary>Name of XRef serving Entity geometry.</summary>
		string XRefName { get; }
	}
}
