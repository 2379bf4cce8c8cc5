namespace NormeRex.ExcelAddins.SetupRegistryManager
{
	/// <summary>
	/// Параметры сеанса установки, которые использует RegistryManager
	/// </summary>
	public interface ISessionParameters
	{
		string[] SupportedOfficeVersions { get; }

		string Xll32BitName { get; }

		string Xll64BitName { get; }

		string InstallFolder { get; }

		string Xll32BitPath { get; }

		string Xll64BitPath { get; }

		string ProductName { get; }

		string[] PromptToCloseProcesses { get; }

		string[] PromptToCloseDisplayNames { get; }

		void Log(string message);
	}
}
