using Microsoft.Win32;

namespace GeneralModuleUi.Services
{
    /// <summary>
    /// Lets the user choose files and folders through the standard dialogs; null when a dialog is cancelled.
    /// </summary>
    public class FileHandlerManager : IFileHandlerManager
    {
        public string GetFilePathWithOpenFileDialog(string extension, string filter)
        {
            var dialog = new OpenFileDialog { DefaultExt = extension, Filter = filter };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public string GetFilePathWithSaveFileDialog(string fileName, string extension, string filter)
        {
            var dialog = new SaveFileDialog { FileName = fileName, DefaultExt = extension, Filter = filter };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        public string GetFolderPath()
        {
            var dialog = new OpenFolderDialog();
            return dialog.ShowDialog() == true ? dialog.FolderName : null;
        }
    }
}
