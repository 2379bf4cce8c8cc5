/*
 * Shows modal WinForms message boxes for errors and warnings.
 */
namespace GeneralModuleUi.Services;

public class ErrorMessageManager : IErrorMessageManager
{
    public void ShowErrorMessageBox(string errorMessage, string caption)
    {
        System.Windows.Forms.MessageBox.Show(errorMessage, caption, System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Error);
    }

    public bool ShowWarningMessageBox(string warningMessage, string caption)
    {
        // Returns true only when the user presses OK; Cancel or closing the box gives false.
        return System.Windows.Forms.MessageBox.Show(warningMessage, caption, System.Windows.Forms.MessageBoxButtons.OKCancel,System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.OK;
    }
}
