using System;
using System.Globalization;
using System.IO;
using System.Text;
using Extreme.Mathematics.DataAnalysis.IO;

namespace Extreme.DataAnalysis
{
    public static partial class DataFrame
    {
        /// <summary>
        /// Reads a data frame from a file of delimited fields that may be quoted (comma-separated values). Each
        /// column's type (integer, real, date, text) is chosen from the first <paramref name="bufferSize"/> rows
        /// (all rows when it is not positive); fields that do not fit the type are missing values.
        /// </summary>
        /// <param name="generalize">Whether real numbers are read as <see cref="double"/> (else <see cref="decimal"/>).</param>
        /// <param name="delimiters">The field delimiters; by default the list separator of <paramref name="culture"/>.</param>
        public static DataFrame<long, string> ReadCsv(string path, bool hasHeader = true, int skipRows = 0, bool generalize = true,
            int bufferSize = 0, CultureInfo culture = null, char[] delimiters = null)
        {
            return new DataFrameReaderCsv(culture, delimiters).Read(path, hasHeader, skipRows, generalize, bufferSize);
        }

        /// <summary>Reads a data frame of delimited, possibly quoted fields from <paramref name="stream"/>.</summary>
        public static DataFrame<long, string> ReadCsv(Stream stream, bool hasHeader = true, int skipRows = 0, bool generalize = true,
            int bufferSize = 0, CultureInfo culture = null, char[] delimiters = null)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            return new DataFrameReaderCsv(culture, delimiters).Read(new StreamReader(stream), hasHeader, skipRows, generalize, bufferSize);
        }

        /// <summary>
        /// Reads a data frame from a text file whose fields are separated by <paramref name="delimiters"/> (tab or
        /// space by default) and never quoted; with <paramref name="isSpaceSeparated"/> a run of delimiters counts as one.
        /// </summary>
        public static DataFrame<long, string> ReadTxt(string path, char[] delimiters = null, bool isSpaceSeparated = false,
            bool hasHeader = true, int skipRows = 0, bool generalize = true, int bufferSize = 0, CultureInfo culture = null)
        {
            return new DataFrameReaderTxt(culture, delimiters, isSpaceSeparated).Read(path, hasHeader, skipRows, generalize, bufferSize);
        }
    }

    public partial class DataFrame<R, C>
    {
        /// <summary>
        /// Writes the data frame as comma-separated values: a header of the column keys (after the labels of the
        /// row keys), then one line per row; missing values are written as <see cref="DataFrame.DefaultMissingValueLabel"/>.
        /// </summary>
        public void WriteCsv(string path, bool writeHeader = true, bool writeRowKeys = true, string[] rowKeyLabels = null,
            string separator = ",", CultureInfo culture = null)
        {
            using (var writer = new StreamWriter(path))
                CsvWriter.Write(this, writer, writeHeader, writeRowKeys, rowKeyLabels, separator, culture);
        }

        /// <summary>Writes the data frame as comma-separated values to <paramref name="stream"/>, which stays open.</summary>
        public void WriteCsv(Stream stream, bool writeHeader = true, bool writeRowKeys = true, string[] rowKeyLabels = null,
            string separator = ",", CultureInfo culture = null)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
                CsvWriter.Write(this, writer, writeHeader, writeRowKeys, rowKeyLabels, separator, culture);
        }
    }
}
