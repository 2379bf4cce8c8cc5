/*
 * File helpers: check whether a file is empty, and write either a string or a byte array to a
 * path.
 */
namespace GeneralModuleUi.Services;

public interface IFileSystemProviderManager
{
    bool IsFileEmpty(string filePath);
    void WriteToFile(string filePath, string csv);
    void WriteBytesToFile(string filePath, byte[] bytes);
}
