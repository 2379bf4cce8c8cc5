namespace NormeRex.ExcelAddins.OpenKeyManager
{
	/// <summary>
	/// Информация о параметрах запуска приложения
	/// </summary>
	internal class LaunchParameters
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="setupType">Ключ установки приложения</param>
		public LaunchParameters(SetupType setupType)
		{
			// Set once here; the setup type cannot change after parsing.
			SetupType = setupType;
		}
		/// <summary>
		/// Ключ установки приложения
		/// </summary>
		public SetupType SetupType { get; }
	}
}
