/*
 * Builds a multi-line text snapshot of the running process for crash reports. It covers the
 * session id, UTC time, process and thread ids, machine and user, OS and runtime versions,
 * bitness, working directory, entry assembly name and version, and the loaded modules. SessionId
 * is created once per process, so every snapshot taken in one run carries the same value.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using EvmeVo.KnowledgeBase;

namespace BelnoVia.Services;

internal static class CrashContextInfo
{
    public static string BuildEnvironmentSnapshot()
    {
        var process = Process.GetCurrentProcess();
        // Falls back to the executing assembly when there is no managed entry assembly, so the
        // name and version lines are still filled.
        var entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
        var entryAssemblyVersion = entryAssembly.GetName().Version?.ToString() ?? "<unknown>";
        // Duplicates are removed and the names sorted, so the same set of modules always prints in
        // the same order.
        var loadedModules = string.Join(", ", EvmeVoConstants.LoadedModules.Distinct().OrderBy(x => x));

        var builder = new StringBuilder();
        builder.AppendLine($"SessionId: {SessionId}");
        builder.AppendLine($"UtcNow: {DateTime.UtcNow:O}");
        builder.AppendLine($"ProcessId: {process.Id}");
        builder.AppendLine($"ProcessName: {process.ProcessName}");
        builder.AppendLine($"ThreadId: {Environment.CurrentManagedThreadId}");
        builder.AppendLine($"MachineName: {Environment.MachineName}");
        builder.AppendLine($"UserName: {Environment.UserName}");
        builder.AppendLine($"OSVersion: {Environment.OSVersion}");
        builder.AppendLine($".NETVersion: {Environment.Version}");
        builder.AppendLine($"Is64BitProcess: {Environment.Is64BitProcess}");
        builder.AppendLine($"CurrentDirectory: {Environment.CurrentDirectory}");
        builder.AppendLine($"EntryAssembly: {entryAssembly.GetName().Name}");
        builder.AppendLine($"EntryAssemblyVersion: {entryAssemblyVersion}");
        builder.AppendLine($"LoadedModules: {(string.IsNullOrWhiteSpace(loadedModules) ? "<none>" : loadedModules)}");

        // TrimEnd drops the newline left by the last AppendLine.
        return builder.ToString().TrimEnd();
    }

    /// <summary>
    /// Formatted with "N", which gives 32 hex digits without hyphens. It is assigned once during
    /// type initialization.
    /// </summary>
    public static string SessionId { get; } = Guid.NewGuid().ToString("N");
}
