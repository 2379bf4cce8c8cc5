namespace NormeRex.ExcelAddins.OpenKeyManager
{
	/// <summary>
	/// Перечисление для выбора типа установки
	/// </summary>
	internal enum SetupType
	{
		/// <summary>
		/// Default when no recognised switch is given; setup then does nothing.
		/// </summary>
		None,
		Install,
		Uninstall
	}
}
