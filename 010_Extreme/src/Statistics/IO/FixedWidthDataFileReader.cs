namespace Extreme.Statistics.IO
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Reads a fixed width data file.
    /// </summary>
    public class FixedWidthDataFileReader : DataFileReader
    {
        private IFormatProvider formatProvider;
        private NumberStyles numberStyles;
        private int[] columnBreaks;
        private int startRow;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWidthDataFileReader"/> class,
        /// which will read the specified file.
        /// </summary>
        /// <param name="path">The path to the file to open for reading.</param>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is <b>null</b>.</exception>
        /// <exception cref="FileNotFoundException">The file cannot be found.</exception>
        /// <exception cref="DirectoryNotFoundException">The specified path is invalid.</exception>
        /// <exception cref="IOException">An I/O error occurred.</exception>
        /// <exception cref="System.Security.SecurityException">The caller does not have the required permission.</exception>
        /// <exception cref="PathTooLongException">The specified path exceeds the system-defined maximum length.</exception>
        /// <exception cref="NotSupportedException">The operation is not supported on the current platform.</exception>
        /// <exception cref="ArgumentException"><paramref name="path"/> contains invalid characters.</exception>
        /// <exception cref="UnauthorizedAccessException">Read access is not permitted for the file.</exception>
        public FixedWidthDataFileReader(string path)
            : base(path)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWidthDataFileReader"/> class
        /// for the specified stream.
        /// </summary>
        /// <param name="stream">The stream to be read.</param>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentException">The stream does not support reading.</exception>
        public FixedWidthDataFileReader(Stream stream)
            : base(stream)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWidthDataFileReader"/> class
        /// for the specified stream, starting data with the specified row number.
        /// </summary>
        /// <param name="stream">The stream to be read.</param>
        /// <param name="startRow">The index of the row where actual data begins.</param>
        /// <param name="columnBreaks">The positions of the first character after each column.</param>
        /// <param name="numberStyles">The styles applied when reading numbers.</param>
        /// <param name="formatProvider">The format provider used when reading numbers.</param>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> or <paramref name="columnBreaks"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentException">The stream does not support reading.</exception>
        public FixedWidthDataFileReader(Stream stream, int startRow, int[] columnBreaks, NumberStyles numberStyles, IFormatProvider formatProvider)
            : base(stream)
        {
            if (columnBreaks == null)
            {
                throw new ArgumentNullException("columnBreaks");
            }
            this.startRow = startRow;
            this.formatProvider = formatProvider;
            this.numberStyles = numberStyles;
            this.columnBreaks = columnBreaks;
        }

        /// <summary>
        /// Gets or sets the index of the row where actual data begins.
        /// </summary>
        /// <value>The start row.</value>
        /// <exception cref="ArgumentOutOfRangeException">The value is less than 1.</exception>
        public int StartRow
        {
            get
            {
                return this.startRow;
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.startRow = value;
            }
        }

        /// <summary>
        /// Gets or sets the format provider to be used when reading numbers.
        /// </summary>
        /// <value>The format provider.</value>
        public IFormatProvider FormatProvider
        {
            get
            {
                return this.formatProvider;
            }
            set
            {
                if (value == null)
                {
                    // A null value falls back to the current culture instead of being stored.
                    this.formatProvider = CultureInfo.CurrentCulture;
                    return;
                }
                this.formatProvider = value;
            }
        }

        /// <summary>
        /// Gets or sets the styles applied when reading numbers.
        /// </summary>
        /// <value>The number styles.</value>
        public NumberStyles NumberStyles
        {
            get
            {
                return this.numberStyles;
            }
            set
            {
                this.numberStyles = value;
            }
        }

        /// <summary>
        /// Sets the positions of the first character after each column.
        /// </summary>
        /// <param name="columnBreaks">The positions of the first character after each column.</param>
        public void SetColumnBreaks(params int[] columnBreaks)
        {
            if (columnBreaks == null)
            {
                throw new ArgumentNullException("columnBreaks");
            }
            // Breaks must be strictly ascending; an empty or single-element array passes without
            // checks.
            for (int i = 1; i < columnBreaks.Length; i++)
            {
                if (columnBreaks[i] <= columnBreaks[i - 1])
                {
                    throw new ArgumentException(Strings.GetString("columnBreaksNotAscending"));
                }
            }
            this.columnBreaks = columnBreaks;
        }

        /// <summary>
        /// Gets the positions of the first character after each column.
        /// </summary>
        public int[] GetColumnBreaks()
        {
            // A copy is returned so callers cannot alter the breaks in place.
            return (int[]) this.columnBreaks.Clone();
        }

        /// <summary>
        /// Reads the data and returns a new instance of <see cref="Extreme.DataAnalysis.DataFrame"/>.
        /// </summary>
        public override Extreme.DataAnalysis.DataFrame<long, string> ReadDataFrame()
        {
            // The reader is not disposed here, which leaves the underlying stream open.
            StreamReader reader = new StreamReader(this.Stream);
            // The FormatProvider is passed on when it is a culture; the NumberStyles set on this
            // reader are not used by this path.
            return new FixedWidthReader(this.formatProvider as CultureInfo, this.columnBreaks).ReadRows(reader, true, this.startRow, this.DecimalAsDouble, this.InferenceRows);
        }

        private class FixedWidthReader : TextReader
        {
            private int[] columnBreaks;
            private string currentRow;
            private int currentStart;

            public FixedWidthReader(CultureInfo cultureInfo, int[] columnBreaks) : base(cultureInfo)
            {
                this.columnBreaks = columnBreaks;
            }

            protected override List<string> GetNextRow()
            {
                List<string> list = new List<string>(this.columnBreaks.Length + 1);
                int startIndex = 0;
                for (int i = 0; i < this.columnBreaks.Length; i++)
                {
                    int num3 = this.columnBreaks[i];
                    // With breaks {3, 7} and row "abcdefghij" this yields "abc", "defg" and the
                    // tail "hij"; a row shorter than a break yields shortened or empty fields.
                    int length = this.currentRow.Length;
                    list.Add(this.currentRow.Substring(Math.Min(startIndex, length), Math.Max(0, Math.Min(num3, length) - startIndex)));
                    startIndex = num3;
                }
                list.Add(this.currentRow.Substring(Math.Min(startIndex, this.currentRow.Length)));
                return list;
            }

            protected override string GetNextToken()
            {
                // Start of the current field: zero for the first field, otherwise the break that
                // ended the previous one.
                int num = (this.currentStart == 0) ? 0 : this.columnBreaks[this.currentStart - 1];
                this.currentStart += 1;
                // Fields before the last end at the next break; the last field runs to the end of
                // the line.
                if (this.currentStart <= this.columnBreaks.Length)
                {
                    int num2 = this.columnBreaks[this.currentStart - 1];
                    return this.currentRow.Substring(Math.Min(num, this.currentRow.Length), Math.Max(0, Math.Min(num2, this.currentRow.Length) - num));
                }
                return this.currentRow.Substring(Math.Min(num, this.currentRow.Length));
            }

            protected override bool MoveToNextRow()
            {
                this.currentRow = this.Stream.ReadLine();
                this.currentStart = 0;
                // An empty line ends the data just as end of stream does, so any rows after a
                // blank line are not read.
                return !string.IsNullOrEmpty(this.currentRow);
            }

            protected override bool TokenAvailable()
            {
                // There is one more field than there are breaks, so the index may reach the break
                // count.
                return (this.currentStart <= this.columnBreaks.Length);
            }
        }
    }
}
