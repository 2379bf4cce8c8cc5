/*
 * Finds the OpenCvSharp native folder for the current process bitness and makes OpenCvSharp load
 * its native libraries from there. EnsureLoaded triggers a one-time search that stores the folder
 * in a shared static field. It then registers a DllImport resolver that reads that field, and
 * preloads the DLLs in the folder. If no folder is found, nothing is registered and later calls do
 * not retry.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using OpenCvSharp;

namespace GenICamModuleSdk.Utils;

public static class OpenCvSharpNativeLibraryLoader
{
    /// <summary>
    /// The default Lazy mode runs EnsureLoadedCore at most once, even with concurrent callers, and
    /// caches a false result as well as a true one.
    /// </summary>
    private static readonly Lazy<bool> Initialized = new(EnsureLoadedCore);
    private static string? _nativeDirectory;

    public static void EnsureLoaded()
    {
        _ = Initialized.Value;
    }

    private static bool EnsureLoadedCore()
    {
        _nativeDirectory = FindNativeDirectory();
        if (string.IsNullOrEmpty(_nativeDirectory))
        {
            return false;
        }

        try
        {
            // The resolver is consulted for DllImport calls from the OpenCvSharp assembly, and
            // returning IntPtr.Zero from it falls back to default probing.
            NativeLibrary.SetDllImportResolver(typeof(Mat).Assembly, ResolveOpenCvNativeLibrary);
        }
        catch (InvalidOperationException)
        {
            // The resolver can only be registered once.
        }

        // The ffmpeg video I/O library is loaded first, using the _64 file name in 64-bit
        // processes; a missing file is skipped.
        LoadIfPresent(System.IO.Path.Combine(_nativeDirectory, Environment.Is64BitProcess
            ? "opencv_videoio_ffmpeg480_64.dll"
            : "opencv_videoio_ffmpeg480.dll"));
        LoadIfPresent(System.IO.Path.Combine(_nativeDirectory, "OpenCvSharpExtern.dll"));
        return true;
    }

    private static string? FindNativeDirectory()
    {
        // Only Windows runtime folders are probed.
        string runtimeFolder = Environment.Is64BitProcess ? "win-x64" : "win-x86";
        string?[] searchDirectories =
        {
            System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
            System.IO.Path.GetDirectoryName(typeof(Mat).Assembly.Location),
            AppContext.BaseDirectory
        };

        foreach (string? directory in searchDirectories)
        {
            string? nativeDirectory = GetNativeDirectory(directory, runtimeFolder);
            if (!string.IsNullOrEmpty(nativeDirectory))
            {
                return nativeDirectory;
            }
        }

        // If none of the three directories holds the natives, each immediate subfolder of Modules
        // under the app base is tried in enumeration order, and the first match wins.
        string modulesDirectory = System.IO.Path.Combine(AppContext.BaseDirectory, "Modules");
        if (!System.IO.Directory.Exists(modulesDirectory))
        {
            return null;
        }

        foreach (string moduleDirectory in System.IO.Directory.EnumerateDirectories(modulesDirectory))
        {
            string? nativeDirectory = GetNativeDirectory(moduleDirectory, runtimeFolder);
            if (!string.IsNullOrEmpty(nativeDirectory))
            {
                return nativeDirectory;
            }
        }

        return null;
    }

    private static string? GetNativeDirectory(string? baseDirectory, string runtimeFolder)
    {
        if (string.IsNullOrEmpty(baseDirectory))
        {
            return null;
        }

        string candidate = System.IO.Path.Combine(baseDirectory, "runtimes", runtimeFolder, "native");
        // A folder counts only if OpenCvSharpExtern.dll is present, e.g.
        // base/runtimes/win-x64/native.
        return System.IO.File.Exists(System.IO.Path.Combine(candidate, "OpenCvSharpExtern.dll"))
            ? candidate
            : null;
    }

    private static void LoadIfPresent(string path)
    {
        if (System.IO.File.Exists(path))
        {
            NativeLibrary.Load(path);
        }
    }

    private static IntPtr ResolveOpenCvNativeLibrary(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
    {
        // Other library names, or an unset folder, yield IntPtr.Zero so normal resolution
        // proceeds.
        if (!string.Equals(libraryName, "OpenCvSharpExtern", StringComparison.OrdinalIgnoreCase) ||
            string.IsNullOrEmpty(_nativeDirectory))
        {
            return IntPtr.Zero;
        }

        string nativePath = System.IO.Path.Combine(_nativeDirectory, "OpenCvSharpExtern.dll");
        return System.IO.File.Exists(nativePath) ? NativeLibrary.Load(nativePath) : IntPtr.Zero;
    }
}
