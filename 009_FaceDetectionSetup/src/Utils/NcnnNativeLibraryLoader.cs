/*
 * Finds the NcnnDotNetNative library in a runtimes, runtime-identifier, native folder and makes
 * the NcnnDotNet assembly load it from there. EnsureLoaded runs the search at most once per
 * process through a Lazy. On success it registers a DllImport resolver for the NcnnDotNet assembly
 * and preloads the DLL. A failed search result is cached and never retried.
 */
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using NcnnDotNet;

namespace FaceDetectionSetup.Utils;

public static class NcnnNativeLibraryLoader
{
    /// <summary>
    /// Lazy's default thread-safe mode ensures that concurrent first callers run EnsureLoadedCore
    /// only once.
    /// </summary>
    private static readonly Lazy<bool> Initialized = new(EnsureLoadedCore);
    private static string? _nativeDirectory;

    public static void EnsureLoaded()
    {
        // Reading Value triggers the one-time load; the result itself is discarded.
        var initialized = Initialized.Value;
    }

    private static bool EnsureLoadedCore()
    {
        // Stored before the resolver is registered, because ResolveNcnnNativeLibrary reads it on
        // every lookup.
        _nativeDirectory = FindNativeDirectory();
        if (string.IsNullOrEmpty(_nativeDirectory))
            return false;

        try
        {
            NativeLibrary.SetDllImportResolver(typeof(Net).Assembly, ResolveNcnnNativeLibrary);
        }
        catch (InvalidOperationException)
        {
            // The resolver is already registered, keep preloading the native dependencies below.
        }

        LoadIfPresent(Path.Combine(_nativeDirectory, "NcnnDotNetNative.dll"));
        return true;
    }

    private static string? FindNativeDirectory()
    {
        // The folder name follows the process bitness, so a 32-bit process never picks the x64
        // build.
        var runtimeFolder = Environment.Is64BitProcess ? "win-x64" : "win-x86";
        string?[] baseDirectories =
        [
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
            Path.GetDirectoryName(typeof(Net).Assembly.Location),
            AppContext.BaseDirectory
        ];

        // Folders are tried in order: this assembly's folder, the NcnnDotNet assembly's folder,
        // then the application base. The first folder that holds the DLL is used.
        foreach (var baseDirectory in baseDirectories)
        {
            var nativeDirectory = GetNativeDirectory(baseDirectory, runtimeFolder);
            if (!string.IsNullOrEmpty(nativeDirectory))
                return nativeDirectory;
        }

        var modulesDirectory = Path.Combine(AppContext.BaseDirectory, "Modules");
        if (!Directory.Exists(modulesDirectory))
            return null;

        // As a last step, each subfolder of Modules under the application base is checked in
        // enumeration order.
        foreach (var moduleDirectory in Directory.EnumerateDirectories(modulesDirectory))
        {
            var nativeDirectory = GetNativeDirectory(moduleDirectory, runtimeFolder);
            if (!string.IsNullOrEmpty(nativeDirectory))
                return nativeDirectory;
        }

        return null;
    }

    private static string? GetNativeDirectory(string? baseDirectory, string runtimeFolder)
    {
        if (string.IsNullOrEmpty(baseDirectory))
            return null;

        var nativeDirectory = Path.Combine(baseDirectory, "runtimes", runtimeFolder, "native");
        return File.Exists(Path.Combine(nativeDirectory, "NcnnDotNetNative.dll")) ? nativeDirectory : null;
    }

    private static void LoadIfPresent(string path)
    {
        if (File.Exists(path))
            NativeLibrary.Load(path);
    }

    private static nint ResolveNcnnNativeLibrary(
        string libraryName,
        Assembly assembly,
        DllImportSearchPath? searchPath)
    {
        // Any other library name, or a missing directory, returns IntPtr.Zero so the runtime falls
        // back to its default probing.
        if (!string.Equals(libraryName, "NcnnDotNetNative", StringComparison.OrdinalIgnoreCase)
            || string.IsNullOrEmpty(_nativeDirectory))
        {
            return IntPtr.Zero;
        }

        var nativeLibraryPath = Path.Combine(_nativeDirectory, "NcnnDotNetNative.dll");
        return File.Exists(nativeLibraryPath) ? NativeLibrary.Load(nativeLibraryPath) : IntPtr.Zero;
    }
}
