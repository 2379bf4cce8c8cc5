/*
 * Wraps System.IO calls. The length check throws if the file is missing, and both writers replace
 * any existing content.
 */
using System.IO;

namespace GeneralModuleUi.Services;

public class FileSystemProviderManager : IFileSystemProviderManager
{
    public bool IsFileEmpty(string filePath)
    {
        return new FileInfo(filePath).Length.Equals(0);
    }

    public void WriteToFile(string filePath, string csv)
    {
        File.WriteAllText(filePath, csv);
    }

    public void WriteBytesToFile(string filePath, byte[] bytes)
    {
        File.WriteAllBytes(filePath, bytes);
    }
}
