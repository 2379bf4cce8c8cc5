using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity;

namespace GeneralModuleUi.Services
{
    /// <summary>
    /// Turns one split line of an imported file, with its data-line index, into a value.
    /// </summary>
    public delegate TResult FileLineFunc<in TIndex, in TFields, out TResult>(TIndex index, TFields fields);

    /// <summary>
    /// Base of the module import/export managers: file choice through the file dialogs, writing through the file
    /// system provider, reading and parsing of delimited text or raw bytes.
    /// </summary>
    public abstract class AbstractImportExportManager
    {
        [Dependency]
        public IFileHandlerManager FileHandlerManager { protected get; set; }

        [Dependency]
        public IFileSystemProviderManager FileSystemProvider { protected get; set; }

        /// <summary>
        /// Asks for a target file and writes the converted data there; false when no file was chosen or writing failed.
        /// </summary>
        protected bool ExportIntoFile<TData>(TData data, Func<TData, string> toText, string fileExtension,
            string fileFilter, string fileName)
        {
            var filePath = FileHandlerManager.GetFilePathWithSaveFileDialog(fileName, fileExtension, fileFilter);
            if (string.IsNullOrEmpty(filePath)) return false;
            try
            {
                FileSystemProvider.WriteToFile(filePath, toText(data));
                return true;
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks for a file to import; null when none was chosen or the file is empty.
        /// </summary>
        protected string HandleFilePath(string fileExtension, string fileFilter)
        {
            var filePath = FileHandlerManager.GetFilePathWithOpenFileDialog(fileExtension, fileFilter);
            return string.IsNullOrEmpty(filePath) || FileSystemProvider.IsFileEmpty(filePath) ? null : filePath;
        }

        /// <summary>
        /// Runs the parsing; a file that cannot be read or parsed gives the default (null), which callers report as a
        /// failed import.
        /// </summary>
        protected TResult HandleParsingExceptions<TResult>(Func<TResult> parse)
        {
            try
            {
                return parse();
            }
            catch (Exception exception) when (exception is FormatException || exception is OverflowException ||
                                              exception is IndexOutOfRangeException || exception is IOException)
            {
                return default;
            }
        }

        protected byte[] ReadFileContent(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Splits each line that is neither blank nor a comment by the delimiters and hands it to the line handler.
        /// </summary>
        protected IEnumerable<TResult> ReadFileLines<TResult>(string filePath,
            FileLineFunc<int, string[], TResult> handleFileLine, char[] fileDelimiter)
        {
            return File.ReadAllLines(filePath)
                .Where(line => !string.IsNullOrWhiteSpace(line) &&
                               line.TrimStart().IndexOfAny(GeneralModuleUiConstants.CsvCommentTokens) != 0)
                .Select((line, index) => handleFileLine(index, line.Split(fileDelimiter)))
                .ToList();
        }
    }
}
