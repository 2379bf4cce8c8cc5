namespace NormeRex.ExcelAddins.SetupRegistryManager
{
	/// <summary>
	/// Общие константы установки Excel Add-in
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Versions of Excel (Office 2007 to 2016 and later) whose start-up keys are managed
		/// </summary>
		public static readonly string[] SupportedOfficeVersions = { "12.0", "14.0", "15.0", "16.0" };

		public static readonly string[] PromptToCloseProcesses = { "EXCEL" };

		public static readonly string[] PromptToCloseDisplayNames = { "Microsoft Excel" };
	}
}
