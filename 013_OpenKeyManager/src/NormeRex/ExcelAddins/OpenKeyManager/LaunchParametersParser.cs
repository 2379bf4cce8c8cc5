using System.Collections.Generic;
using System.Linq;

namespace NormeRex.ExcelAddins.OpenKeyManager
{
	/// <summary>
	/// Класс, предоставляющий функции для разбора параметров запуска приложения
	/// </summary>
	internal static class LaunchParametersParser
	{
		/// <summary>
		/// Получить информацию о параметрах запуска приложения
		/// </summary>
		/// <param name="args">Параметры запуска</param>
		/// <returns>Информация о параметрах запуска</returns>
		public static LaunchParameters Parse(IReadOnlyList<string> args)
		{
			SetupType setupType = SetupType.None;
			if (args != null && args.Any())
			{
				// Only the first argument counts, compared ignoring case; any other value or an
				// empty list leaves SetupType.None, so the run changes nothing.
				switch (args[0].ToLower())
				{
					case "/install":
						setupType = SetupType.Install;
						break;
					case "/uninstall":
						setupType = SetupType.Uninstall;
						break;
				}
			}
			return new LaunchParameters(setupType);
		}
	}
}
