/*
 * Shows the details of an unhandled exception and lets the user send them as a crash report. The
 * constructor fills three labels, and the report text is later read back from those labels. A
 * collapsed loader-exception label means there was no loader text. "Send report" builds a mailto
 * URI and hands it to the shell. If anything in that path throws, the same report body is put on
 * the clipboard instead, and a warning box shows the error message. Each call draws a new GUID, so
 * a clipboard report never carries the GUID of the failed mail attempt.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using BelnoVia.Resources.Localization;
using Localization = BelnoVia.Resources.Localization.Localization;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;

namespace BelnoVia.Mvvm.Views;

public partial class CrashReportWindow : Window
{
    public CrashReportWindow(string exceptionMessage, string stackTrace, string loaderException)
    {
        InitializeComponent();
        ExceptionMessage.Content = exceptionMessage;
        StackTrace.Content = stackTrace;

        // An empty or null loader text hides the label. GetException checks that collapsed state
        // to leave the line out of the report.
        if (!string.IsNullOrEmpty(loaderException))
        {
            LoaderException.Content = loaderException;
        }
        else
        {
            LoaderException.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Closes with DialogResult true, which only takes effect when the window was opened with
    /// ShowDialog.
    /// </summary>
    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void SendReportButton_OnClick(object sender, RoutedEventArgs e)
    {
        // The catch covers building the URI as well as starting the process, so any failure falls
        // back to the clipboard.
        try
        {
            var mailUri = GetMailUri();
            var psi = new ProcessStartInfo
            {
                FileName = mailUri,
                UseShellExecute = true
            };
            Process.Start(psi);
        }
        catch (Exception fallbackEx)
        {
            var formatVersion = GetFormatVersion();
            var guid = Guid.NewGuid();
            var mailBody = GetMailBody(formatVersion,guid);

            Clipboard.SetText(mailBody);

            MessageBox.Show(
                $"Unable to open the default mail client.\n\nThe crash report was copied to the clipboard.\n\n{fallbackEx.Message}",
                "Crash Report",
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }
    }

    /// <summary>
    /// Subject and body share one GUID and version string, so the two parts of one mail match. Both
    /// are escaped with Uri.EscapeDataString; spaces, commas and line breaks would otherwise break
    /// the mailto query.
    /// </summary>
    private string GetMailUri()
    {
        var guid = Guid.NewGuid();
        var formatVersion = GetFormatVersion();

        var subject = GetMailSubject(formatVersion, guid);
        var body = GetMailBody(formatVersion, guid);
        var mailAddress = Localization.CrashReportEmail;

        return $"mailto:{mailAddress}?subject={Uri.EscapeDataString(subject)}&body={Uri.EscapeDataString(body)}";
    }

    private string GetMailSubject(string formatVersion, Guid guid)
    {
        return $"{Localization.CrashReport}, {Localization.AppName}, {DateTime.UtcNow}, {formatVersion}, {guid}";
    }

    private string GetMailBody(string formatVersion, Guid guid)
    {
         // One field per line, ending with the exception text. The date comes from its own
         // DateTime.UtcNow call, separate from the subject's.
         return Localization.CrashReport + Environment.NewLine
             + Localization.Application + ": " + Localization.AppName + Environment.NewLine
             + Localization.Date + ": " + DateTime.UtcNow + Environment.NewLine
             + Localization.Version + ": " + formatVersion + Environment.NewLine
             + Localization.Guid + ": " + guid + Environment.NewLine
             + Localization.UnhandledException + ":" + Environment.NewLine
             + GetException();   
    }
    
    /// <summary>
    /// Joins message and stack trace with a newline. The loader text is appended only while its
    /// label is visible.
    /// </summary>
    private string GetException()
    {
        var exception = ExceptionMessage.Content + Environment.NewLine + StackTrace.Content;
        
        return LoaderException.Visibility == Visibility.Collapsed
            ? exception 
            : exception + Environment.NewLine + LoaderException.Content;
    }

    /// <summary>
    /// Major.minor.build of the executing assembly; the revision is dropped and a fixed suffix is
    /// appended.
    /// </summary>
    private string GetFormatVersion()
    {
        var version = Assembly.GetExecutingAssembly().GetName().Version;
        return $"{version.Major}.{version.Minor}.{version.Build} (138247-00-A)";
    }
}
