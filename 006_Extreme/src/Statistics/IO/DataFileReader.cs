using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Extreme.DataAnalysis;
using Extreme.Mathematics.DataAnalysis.IO;

namespace Extreme.Statistics.IO
{
    /// <summary>Reads a data frame from a file or stream of text.</summary>
    public abstract class DataFileReader : IDisposable
    {
        protected DataFileReader(string path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (!File.Exists(path)) throw new FileNotFoundException(null, path);
            Stream = File.OpenRead(path);
        }

        protected DataFileReader(Stream stream)
        {
            Stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        /// <summary>The stream the data is read from.</summary>
        public Stream Stream { get; }

        /// <summary>Whether real numbers are read as <see cref="double"/> (else <see cref="decimal"/>).</summary>
        public bool DecimalAsDouble { get; set; } = true;

        /// <summary>The number of rows each column's type is chosen from (all rows when not positive).</summary>
        public int InferenceRows { get; set; }

        /// <summary>Reads the data frame: its columns keyed by the header, its rows numbered from 0.</summary>
        public abstract DataFrame<long, string> ReadDataFrame();

        public void Dispose() => Stream.Dispose();
    }

    /// <summary>
    /// The text reader of the data files under the names their readers use: a row's fields (GetNextRow), the next
    /// field (GetNextToken), the next line (MoveToNextRow), whether the row has another field (TokenAvailable).
    /// </summary>
    internal abstract class TextReader : DataFrameReader
    {
        protected TextReader(CultureInfo culture) : base(culture) { }

        protected StreamReader Stream => Reader;

        protected abstract List<string> GetNextRow();
        protected abstract string GetNextToken();
        protected abstract bool MoveToNextRow();
        protected abstract bool TokenAvailable();

        protected override List<string> ParseHeader() => GetNextRow();
        protected override string ParseField() => GetNextToken();
        protected override bool ReadLine() => MoveToNextRow();
        protected override bool FieldDelimiterFound() => TokenAvailable();

        /// <summary>Reads the rows from <paramref name="startRow"/> on (1 and 0 both mean the first).</summary>
        public DataFrame<long, string> ReadRows(StreamReader reader, bool hasHeader, int startRow, bool decimalAsDouble, int inferenceRows)
        {
            return Read(reader, hasHeader, Math.Max(0, startRow - 1), decimalAsDouble, inferenceRows);
        }
    }
}
