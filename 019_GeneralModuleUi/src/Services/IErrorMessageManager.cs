/*
 * Shows error and warning message boxes; the warning returns a bool and accepts a null message.
 */
namespace GeneralModuleUi.Services;

public interface IErrorMessageManager
{
    void ShowErrorMessageBox(string errorMessage, string caption);
    bool ShowWarningMessageBox(string? warningMessage, string caption);
}
