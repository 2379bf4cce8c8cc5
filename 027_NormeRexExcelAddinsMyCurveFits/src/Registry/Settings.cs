/*
 * Exposes the add-in install folder read from the registry, falling back to an empty string, with
 * trailing null characters from the UTF-16 decoding removed.
 */
using System;
using Microsoft.Win32;

namespace NormeRex.ExcelAddins.MyCurveFits.Registry
{
    internal static class Settings
    {
        private  const string MyCurveFitsRegistryPath =
            @"HKEY_LOCAL_MACHINE\SOFTWARE\NormeRex\NormeRex.ExcelAddins.MyCurveFits";

        public static string InstallationFolder =>
            ((string)RegistryApi.GetRegistryValueEx(MyCurveFitsRegistryPath, "InstallLocation", string.Empty))
            .TrimEnd('\0');
    }
}
