using NormeRex.ExcelAddins.SetupRegistryManager;
using System;
using System.Security.Principal;

namespace NormeRex.ExcelAddins.OpenKeyManager
{
	/// <summary>
	/// Класс, предоставляющий функции управления ключами системного реестра
	/// для Excel Add-in
	/// </summary>
	internal class OpenKeysManager
	{
		/// <summary>
		/// Информация о параметрах запуска приложения
		/// </summary>
		LaunchParameters Parameters { get; }

		/// <summary>
		/// Информация о параметрах сеанса установки
		/// </summary>
		SessionParameters SessionParams { get; }

		/// <summary>
		/// Установка для всех пользователей?
		/// </summary>
		bool AllUsersInstallation { get; }

		/// <summary>
		/// Идентификатор пользователя, запускавшего установку
		/// </summary>
		string InstallationUserSID { get; }

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="parameters">Информация о параметрах запуска приложения</param>
		public OpenKeysManager(LaunchParameters parameters)
		{
			Parameters = parameters;
			SessionParams = new SessionParameters();
			var allUsersInstallValue = RegistryManager.GetExcelAddinRegistryValue("AllUsersInstallation");
			// Only the exact string "1" marks a shared installation; a missing, empty or other
			// value counts as single-user.
			AllUsersInstallation = !string.IsNullOrEmpty(allUsersInstallValue) && allUsersInstallValue.Equals("1");
			InstallationUserSID = RegistryManager.GetExcelAddinRegistryValue("InstallationUserSID");
		}

		#region SetupOpenKeys

		/// <summary>
		/// Установить открытые ключи
		/// </summary>
		public void SetupOpenKeys()
		{
			// None returns before the try, so a run without a recognised switch never touches the
			// registry.
			if (Parameters.SetupType == SetupType.None) return;
			try
			{
				// Every exception, including a failed SID lookup, is swallowed so the helper
				// always ends quietly.
				SetupOpenKeysUnsafe();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Установить открытые ключи без перехвата исключений
		/// </summary>
		private void SetupOpenKeysUnsafe()
		{
			switch (Parameters.SetupType)
			{
				case SetupType.Install:
					InstallOpenKeys();
					break;

				case SetupType.Uninstall:
					UninstallOpenKeys();
					break;
			}
		}

		#endregion SetupOpenKeys

		#region InstallOpenKeys

		/// <summary>
		/// Установить открытые ключи текущего пользователя
		/// </summary>
		private void InstallOpenKeys()
		{
			// Without a recorded install folder there is nothing to register, so install does
			// nothing.
			if (string.IsNullOrEmpty(SessionParams.InstallFolder)) return;
			// The installing user is skipped. A null recorded SID throws here, and the catch in
			// SetupOpenKeys ends the run.
			if (InstallationUserSID.Equals(GetCurrentUserSID())) return;
			// A shared installation registers the add-in for this user; a single-user one removes
			// any entry this user has.
			if (AllUsersInstallation)
			{
				RegistryManager.RegisterAddin(SessionParams);
				return;
			}
			RegistryManager.UnRegisterAddin(SessionParams);
		}

		#endregion InstallOpenKeys

		#region UninstallOpenKeys

		/// <summary>
		/// Удалить открытые ключи текущего пользователя
		/// </summary>
		private void UninstallOpenKeys()
		{
			// Uninstall removes the entries whatever the install folder or recorded user.
			RegistryManager.UnRegisterAddin(SessionParams);
		}

		#endregion UninstallOpenKeys

		#region Private methods

		/// <summary>
		/// Получить идентификатор текущего пользователя
		/// </summary>
		/// <returns>Идентификатор текущего пользователя</returns>
		/// <exception cref="NullReferenceException">
		/// Ошибка разыменования нулевой ссылки (данные идентификатора не получены)
		/// </exception>
		private string GetCurrentUserSID()
		{
			string sid;
			try
			{
				sid = WindowsIdentity.GetCurrent().User?.Value;
			}
			catch (NotImplementedException)
			{
				// Mono has no SIDs: the account name stands for the user there
				sid = WindowsIdentity.GetCurrent().Name;
			}
			// A null SID becomes an exception, which SetupOpenKeys swallows, so install stops for
			// this user.
			if (sid == null) throw new NullReferenceException("Unable to get user SID information.");
			return sid;
		}

		#endregion Private methods
	}
}
