/*
 * Obtains file paths through open and save dialogs, each given an extension and filter, plus a
 * folder path.
 */
namespace GeneralModuleUi.Services;

public interface IFileHandlerManager
{
    string GetFilePathWithOpenFileDialog(string extension, string filter);
    string GetFilePathWithSaveFileDialog(string fileName, string extension, string filter);
    string GetFolderPath();
}
