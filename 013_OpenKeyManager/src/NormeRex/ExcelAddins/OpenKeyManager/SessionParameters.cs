using NormeRex.ExcelAddins.SetupRegistryManager;

namespace NormeRex.ExcelAddins.OpenKeyManager
{
	/// <summary>
	/// Класс, предоставляющий информацию о параметрах сеанса
	/// </summary>
	class SessionParameters : ISessionParameters
	{
		#region Constants

		//Допустимые имена подпроцессов Excel (для их закрытия при удалении приложения, например)
		public string[] SupportedOfficeVersions => Constants.SupportedOfficeVersions;

		//Имя xll с 32-х битной версией библиотеки функций Excel Add-In (только имя файла)
		public string Xll32BitName => @"NormeRex.ExcelAddins.MyCurveFits-AddIn-packed.xll";

		//Имя xll с 64-х битной версией библиотеки функций Excel Add-In (только имя файла)
		public string Xll64BitName => @"NormeRex.ExcelAddins.MyCurveFits-AddIn64-packed.xll";

		#endregion

		#region Unique

		//Папка размещения xll, создаётся в ходе установки либо выбирается из информации, записанной 
		//в ключах реестра (при вызове функций перевода в некэшируемые и восстановления версии)
		public string InstallFolder => RegistryManager.GetExcelAddinRegistryValue("InstallLocation");

		//Полный путь размещения 32-х битной версии библиотеки функций Excel Add-In
		public string Xll32BitPath => InstallFolder + Xll32BitName;

		//Полный путь размещения 64-х битной версии библиотеки функций Excel Add-In
		public string Xll64BitPath => InstallFolder + Xll64BitName;

		//Название подукта (без версии)
		public string ProductName => "MyCurveFit Excel Add-in";

		//Наименования процессов, которые Excel Add-In предлагает закрыть при установке, замене
		//или удалении
		public string[] PromptToCloseProcesses => Constants.PromptToCloseProcesses;

		//Отображаемые имена процессов, которые Excel Add-In предлагает закрыть при установке, 
		//замене или удалении
		public string[] PromptToCloseDisplayNames => Constants.PromptToCloseDisplayNames;

		#endregion

		/// <summary>
		/// Required by ISessionParameters, but this helper writes no log, so any message passed
		/// here is discarded. InstallFolder is read from the registry on every access. The xll
		/// paths join it to the file name with no separator, so the stored folder must already end
		/// with one.
		/// </summary>
		public void Log(string message)
		{
			//Нет логирования для OpenKeyManager
		}
	}
}
