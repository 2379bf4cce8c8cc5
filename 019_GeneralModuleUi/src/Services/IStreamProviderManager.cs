/*
 * Supplies a StreamReader for a given file path.
 */
using System.IO;

namespace GeneralModuleUi.Services;

public interface IStreamProviderManager
{
    StreamReader GetReader(string filePath);
}
