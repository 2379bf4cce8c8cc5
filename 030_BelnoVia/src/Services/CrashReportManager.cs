/*
 * Installs handlers for the four global unhandled-exception sources and funnels them all into
 * StoreException. StoreException logs the error with an environment snapshot and runs the
 * registered clean-up. It then shows a modal crash report window on the UI dispatcher and ends the
 * process with exit code 1. InitializeListeners must be called once Application.Current exists,
 * and a clean-up action registered later is still used.
 */
using System;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using BelnoVia.Mvvm.Views;
using LorsaLix.Services;
using TaskScheduler = System.Threading.Tasks.TaskScheduler;

namespace BelnoVia.Services;

public class CrashReportManager : ICrashReportManager
{
    private static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// 0 while idle, set to 1 by the first crash. It is never reset, because the process exits
    /// after handling.
    /// </summary>
    private int _isHandlingCrash;
    private Action _cleanUpAction;

    public void InitializeListeners()
    {
        AppDomain.CurrentDomain.UnhandledException += GlobalUnhandledExceptionHandler;
        System.Windows.Forms.Application.ThreadException += GlobalThreadExceptionHandler;
        Application.Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
        TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
    }

    /// <summary>
    /// Keeps only the latest action; a second registration replaces the first.
    /// </summary>
    public void RegisterExitCleanUp(Action cleanUpAction)
    {
        _cleanUpAction = cleanUpAction;
    }


    private void GlobalUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
    {
        var exception = (Exception)e.ExceptionObject;
        StoreException(exception);
    }

    private void GlobalThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
    {
        StoreException(e.Exception);
    }

    private void CurrentDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        StoreException(e.Exception);
        // Marking the dispatcher exception handled stops WPF's default termination, so
        // StoreException alone decides how the application ends.
        e.Handled = true;
    }

    private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        StoreException(e.Exception);
        // SetObserved keeps the unobserved task exception from being rethrown by the runtime.
        e.SetObserved();
    }

    private void StoreException(Exception ex)
    {
        // Interlocked.Exchange makes only the first caller, on any thread, handle the crash. Any
        // exception raised meanwhile, including one thrown during the clean-up or the crash
        // window, is only logged.
        if (Interlocked.Exchange(ref _isHandlingCrash, 1) == 1)
        {
            Logger.LogError(ex,
                "Additional exception suppressed in {Component} because crash handling is already in progress. Message: {Message}",
                GetType().Name,
                ex.Message);
            return;
        }

        var crashContext = CrashContextInfo.BuildEnvironmentSnapshot();
        var loaderExceptionBuilder = new StringBuilder();
        // For type-load failures, the individual loader messages are logged separately and
        // collected for the crash window.
        if (ex is ReflectionTypeLoadException exception)
        {
            foreach (var loaderException in exception.LoaderExceptions)
            {
                Logger.LogError(loaderException, "Exception in {Component}. Message: {Message}", GetType().Name, loaderException.Message);
                loaderExceptionBuilder.AppendLine(loaderException.Message);
            }
        }

        Logger.LogError(ex,
            "Exception in {Component}. Message: {Message}{NewLine}Crash context:{NewLineAfterHeader}{CrashContext}",
            GetType().Name,
            ex.Message,
            Environment.NewLine,
            Environment.NewLine,
            crashContext);
        // Combines the exception's full ToString text with the snapshot under a "Crash context:"
        // header.
        var stackTrace = ex + Environment.NewLine + Environment.NewLine + "Crash context:" + Environment.NewLine + crashContext;

        // A failing clean-up is logged but does not stop the report window or the shutdown.
        try
        {
            _cleanUpAction?.Invoke();
        }
        catch (Exception cleanUpException)
        {
            Logger.LogError(cleanUpException, "Cleanup after crash failed in {Component}. Message: {Message}", GetType().Name, cleanUpException.Message);
        }

        ShowCrashReportWindow(ex.Message, stackTrace, loaderExceptionBuilder.ToString());
        ShutdownApplication();
    }

    private static void ShowCrashReportWindow(string exceptionMessage, string stackTrace, string loaderException)
    {
        // Without an application or dispatcher no window is shown, but ShutdownApplication still
        // exits the process.
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher == null)
        {
            return;
        }

        if (dispatcher.CheckAccess())
        {
            ShowCrashReportWindowCore();
            return;
        }

        // Invoke blocks the crashing thread until the user closes the modal window, so shutdown
        // follows the dialog.
        dispatcher.Invoke(ShowCrashReportWindowCore);
        return;

        void ShowCrashReportWindowCore()
        {
            var crashReportWindow = new CrashReportWindow(exceptionMessage, stackTrace, loaderException);
            crashReportWindow.ShowDialog();
        }
    }

    private static void ShutdownApplication()
    {
        try
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null)
            {
                if (dispatcher.CheckAccess())
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    dispatcher.Invoke(() => Application.Current?.Shutdown());
                }
            }
        }
        finally
        {
            // In finally, so the process exits with code 1 even when Shutdown or the dispatcher
            // call throws.
            Environment.Exit(1);
        }
    }
}
