namespace RalroTia.PartsList
{
	/// <summary>
	/// Result of the wizard
	/// </summary>
	public enum EWizardResult
	{
		/// <summary>
		/// Canceled is the first member, so it is the default value.
		/// </summary>
		Canceled,
		Print,
		ExcelExport
	}
}
