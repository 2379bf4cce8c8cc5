using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NormeRex.ExcelAddins.SetupRegistryManager
{
	/// <summary>
	/// Ключи реестра Excel Add-in: параметры установки (HKLM) и открытые ключи Excel
	/// текущего пользователя (HKCU\Software\Microsoft\Office\&lt;версия&gt;\Excel\Options\OPEN, OPEN1, ...)
	/// </summary>
	public static class RegistryManager
	{
		// The same key the add-in reads its InstallLocation from
		private const string ExcelAddinRegistryPath = @"SOFTWARE\NormeRex\NormeRex.ExcelAddins.MyCurveFits";

		private const string OpenValueName = "OPEN";

		/// <summary>
		/// Value of the add-in's installation key, 32-bit registry view first, then 64-bit; null when absent
		/// </summary>
		public static string GetExcelAddinRegistryValue(string name)
		{
			return GetLocalMachineValue(RegistryView.Registry32, ExcelAddinRegistryPath, name)
			       ?? GetLocalMachineValue(RegistryView.Registry64, ExcelAddinRegistryPath, name);
		}

		/// <summary>
		/// Adds an OPEN key with the xll of matching bitness for every installed supported Excel version;
		/// an OPEN key that already names the add-in is replaced
		/// </summary>
		public static void RegisterAddin(ISessionParameters parameters)
		{
			foreach (var version in parameters.SupportedOfficeVersions)
			{
				var installRoot = $@"SOFTWARE\Microsoft\Office\{version}\Excel\InstallRoot";
				var in32BitView = GetLocalMachineValue(RegistryView.Registry32, installRoot, "Path") != null;
				var in64BitView = GetLocalMachineValue(RegistryView.Registry64, installRoot, "Path") != null;
				if (!in32BitView && !in64BitView) continue;

				// 64-bit Office registers only in the 64-bit view; 32-bit Office (or a 32-bit system) in the 32-bit one
				var xllPath = in64BitView && !in32BitView ? parameters.Xll64BitPath : parameters.Xll32BitPath;
				using (var options = Registry.CurrentUser.CreateSubKey(OptionsPath(version)))
				{
					var values = ReadOpenValues(options).Where(value => !IsAddinValue(value, parameters)).ToList();
					values.Add($"/R \"{xllPath}\"");
					WriteOpenValues(options, values);
				}
				parameters.Log($"{parameters.ProductName}: Excel {version} opens {xllPath}");
			}
		}

		/// <summary>
		/// Removes the OPEN keys naming the add-in from every supported Excel version and renumbers the rest
		/// </summary>
		public static void UnRegisterAddin(ISessionParameters parameters)
		{
			foreach (var version in parameters.SupportedOfficeVersions)
			{
				using (var options = Registry.CurrentUser.OpenSubKey(OptionsPath(version), true))
				{
					if (options == null) continue;
					var values = ReadOpenValues(options);
					var kept = values.Where(value => !IsAddinValue(value, parameters)).ToList();
					if (kept.Count == values.Count) continue;
					WriteOpenValues(options, kept);
				}
				parameters.Log($"{parameters.ProductName}: removed from Excel {version}");
			}
		}

		private static string OptionsPath(string version) => $@"Software\Microsoft\Office\{version}\Excel\Options";

		private static string OpenName(int index) => index == 0 ? OpenValueName : OpenValueName + index;

		// Excel reads OPEN, OPEN1, OPEN2, ... up to the first missing name
		private static List<string> ReadOpenValues(RegistryKey options)
		{
			var values = new List<string>();
			string value;
			while ((value = options.GetValue(OpenName(values.Count)) as string) != null)
			{
				values.Add(value);
			}
			return values;
		}

		private static void WriteOpenValues(RegistryKey options, IList<string> values)
		{
			var existing = ReadOpenValues(options).Count;
			for (var index = 0; index < values.Count; index++)
			{
				options.SetValue(OpenName(index), values[index]);
			}
			for (var index = values.Count; index < existing; index++)
			{
				options.DeleteValue(OpenName(index), false);
			}
		}

		private static bool IsAddinValue(string value, ISessionParameters parameters)
		{
			return value.IndexOf(parameters.Xll32BitName, StringComparison.OrdinalIgnoreCase) >= 0 ||
			       value.IndexOf(parameters.Xll64BitName, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		private static string GetLocalMachineValue(RegistryView view, string path, string name)
		{
			using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
			using (var key = baseKey.OpenSubKey(path))
			{
				return key?.GetValue(name)?.ToString();
			}
		}
	}
}
