/*
 * Reads one registry value through direct Advapi32 calls, so the 32-bit or 64-bit registry view
 * can be chosen explicitly. The public GetRegistryValueEx tries the 32-bit view first and then the
 * 64-bit view. Each attempt splits the path into a predefined hive handle and a subpath, and opens
 * the key with query access plus the view flag. It then queries the value twice to size the
 * buffer, converts the bytes by value kind, and closes the key. Failures inside an attempt become
 * the caller's default value.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using NormeRex.ExcelAddins.MyCurveFits.Core;
using nuint = System.UIntPtr;

namespace NormeRex.ExcelAddins.MyCurveFits.Registry
{
    internal static class RegistryApi
    {
        /// <summary>
        /// These are access-right and view-selection bits passed as samDesired; this class only
        /// combines QueryValue with one WOW64 view flag.
        /// </summary>
        [Flags]
        private enum RegSAM
        {
            QueryValue = 0x00000001,
            SetValue = 0x00000002,
            CreateSubKey = 0x00000004,
            EnumerateSubKeys = 0x00000008,
            Notify = 0x00000010,
            CreateLink = 0x00000020,
            WOW64_32Key = 0x0000200,
            WOW64_64Key = 0x00000100,
            WOW64_Res = 0x00000300,
            Read = 0x00020019,
            Write = 0x00020006,
            Execute = 0x00020019,
            AllAccess = 0x000f003f,
        }

        enum RegResult
        {
            CreatedNewKey = 1,
            OpenedExistingKey = 2
        }

        /// <summary>
        /// Predefined root key handles that RegOpenKeyEx accepts in place of an already opened key.
        /// </summary>
        public static class RegHive
        {
            public static nuint HKEY_CLASSES_ROOT = new UIntPtr(0x80000000u);
            public static nuint HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
            public static nuint HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
            public static nuint HKEY_USERS = new UIntPtr(0x80000003u);
            public static nuint HKEY_CURRENT_CONFIG = new UIntPtr(0x80000005u);
        }

        [DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyEx")]
        private static extern uint RegOpenKeyEx(
            nuint hKey,
            string lpSubKey,
            uint ulOptions,
            int samDesired,
            out nuint
                phkResult);


        [DllImport("Advapi32.dll", EntryPoint = "RegCloseKey")]
        private static extern uint RegCloseKey(nuint hKey);


        [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
        static extern int RegQueryValueEx(
            nuint hKey,
            string lpValueName,
            int lpReserved,
            ref Microsoft.Win32.RegistryValueKind lpType,
            [Out] byte[] lpData,
            ref uint lpcbData);


        /// <summary>
        /// Returns the value found in either registry view, or defaultValue when neither yields
        /// one, in which case an error is logged.
        /// </summary>
        public static object GetRegistryValueEx(string path, string key, object defaultValue)
        {
            var value = GetRegistryValueEx(path, key, defaultValue, RegSAM.WOW64_32Key);
            // The comparison is by reference, so the 64-bit view is tried only when the first
            // attempt handed back the very defaultValue object passed in.
            if (value == defaultValue)
            {
                value = GetRegistryValueEx(path, key, defaultValue, RegSAM.WOW64_64Key);
            }

            if (value == defaultValue)
            {
                Logger.Write.Error($"Cannot find any registry keys by the specified path: {path}, key: {key}");
            }

            return value;
        }

        /// <summary>
        /// regKey selects the registry view; once a key has been opened, the finally block closes
        /// its handle on every exit path.
        /// </summary>
        private static object GetRegistryValueEx(string path, string key, object defaultValue,
            RegSAM regKey)
        {
            // This call sits before the try, so an exception while parsing the path reaches the
            // caller instead of becoming defaultValue.
            var regHive = GetRegistryHive(path, out var subPath);
            var samValue = RegSAM.QueryValue;
            samValue |= regKey;

            var resultKeyPointer = nuint.Zero;

            try
            {
                var result = RegOpenKeyEx(
                    regHive,
                    subPath,
                    0,
                    (int) samValue,
                    out resultKeyPointer);

                // A nonzero status means the key could not be opened in this view, so this attempt
                // yields the default.
                if (result != 0)
                {
                    return defaultValue;
                }

                var registryValueKind = Microsoft.Win32.RegistryValueKind.Unknown;
                const int defaultDataLength = 2048;
                uint actualDataLength = defaultDataLength;
                byte[] lpData = new byte[defaultDataLength];


                // The first query stores the value's byte size in actualDataLength. The buffer is
                // then reallocated to exactly that size and queried again, so ConvertValue gets an
                // array with no unused tail; a DWORD, for example, comes back as 4 bytes.
                RegQueryValueEx(resultKeyPointer, key, 0, ref registryValueKind, lpData, ref actualDataLength);

                lpData = new byte[actualDataLength];
                RegQueryValueEx(resultKeyPointer, key, 0, ref registryValueKind, lpData, ref actualDataLength);

                // A value kind that ConvertValue does not handle produces null, which falls back
                // to defaultValue.
                return ConvertValue(lpData, registryValueKind) ?? defaultValue;
            }
            catch (Exception e)
            {
                Logger.Write.Debug("Registry operation failed.", e);
                return defaultValue;
            }

            finally
            {
                if (resultKeyPointer != nuint.Zero)
                {
                    RegCloseKey(resultKeyPointer);
                }
            }
        }

        /// <summary>
        /// Binary data is returned as the array itself, and DWord and QWord are read from the start
        /// of the buffer. The three string kinds are decoded as UTF-16 into a single string, with
        /// separators and terminators kept.
        /// </summary>
        private static object ConvertValue(byte[] byteBuffer, RegistryValueKind valueKind)
        {
            switch (valueKind)
            {
                case RegistryValueKind.Binary:
                    return byteBuffer;
                case RegistryValueKind.DWord:
                    return BitConverter.ToInt32(byteBuffer, 0);
                case RegistryValueKind.QWord:
                    return BitConverter.ToInt64(byteBuffer, 0);
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                case RegistryValueKind.MultiString:
                    return System.Text.Encoding.Unicode.GetString(byteBuffer);
                default:
                    return default;
            }
        }

        /// <summary>
        /// Splits at the first backslash: "HKEY_CURRENT_USER\Software\X" gives hive
        /// "HKEY_CURRENT_USER" and subPath "Software\X". A path with no backslash makes IndexOf
        /// return -1, and Substring throws.
        /// </summary>
        private static nuint GetRegistryHive(string registryStoragePath, out string subPath)
        {
            int index = registryStoragePath.IndexOf('\\');
            string hive = registryStoragePath.Substring(0, index).Trim('\\');
            subPath = registryStoragePath.Substring(index).Trim('\\');


            switch (hive)
            {
                case "HKEY_CURRENT_USER":
                    return RegHive.HKEY_CURRENT_USER;
                case "HKEY_CLASSES_ROOT":
                    return RegHive.HKEY_CLASSES_ROOT;
                case "HKEY_LOCAL_MACHINE":
                    return RegHive.HKEY_LOCAL_MACHINE;
                // Any hive name not matched above resolves to HKEY_LOCAL_MACHINE.
                default:
                    return RegHive.HKEY_LOCAL_MACHINE;
            }
        }
    }
}
