using System;
using System.IO;
using System.Globalization;
using System.Text;

namespace Extreme.Mathematics.LinearAlgebra.IO {
    /// <summary>
    /// Provides methods for reading matrices stored in a fixed with text document.
    /// </summary>
    /// 
    public class FixedWidthMatrixReader : MatrixReader {
        private IFormatProvider formatProvider;
        private int startRow = 1;
        private int[] columnBreaks;
        private NumberStyles numberStyles = NumberStyles.Float;
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWidthMatrixReader"/> class
        /// using the specified <see cref="TextReader"/> instance.
        /// </summary>
        /// <param name="reader">The <see cref="TextReader"/> instance to use for reading.</param>
        public FixedWidthMatrixReader(TextReader reader)
            : base(reader) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWidthMatrixReader"/> class
        /// for reading matrices stored in the file at the specified path.
        /// </summary>
        /// <param name="path">The path of the file to read.</param>
        public FixedWidthMatrixReader(string path)
            : base(path) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWidthMatrixReader"/> class
        /// using the specified <see cref="Stream"/> instance.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> to read from.</param>
        /// 
        public FixedWidthMatrixReader(Stream stream)
            : base(stream) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedWidthMatrixReader"/> class
        /// using the given parameters.
        /// </summary>
        /// <param name="reader">The <see cref="TextReader"/> to use for reading.</param>
        /// <param name="startRow">The first row to read.</param>
        /// <param name="columnBreaks">Array containing the positions of the column
        /// breaks.</param>
        /// <param name="numberStyles">A bitwise combination of enumeration values that
        /// indicates the number format of the individual elements in the matrix.
        /// This argument can be <see cref="NumberStyles.Any"/>, <see cref="NumberStyles.Float"/> or
        /// a combination of <see cref="NumberStyles"/> values defined for this purpose.</param>
        /// <param name="formatProvider">An object that supplies culture-specific formatting
        /// information about the format of the individual matrix elements to read.</param>
        public FixedWidthMatrixReader(TextReader reader, int startRow, int[] columnBreaks,
          NumberStyles numberStyles, IFormatProvider formatProvider)
            : base(reader) {
            if (columnBreaks == null)
                ThrowException.ArgumentNull("columnBreaks");
            this.startRow = startRow;
            this.formatProvider = formatProvider;
            this.numberStyles = numberStyles;
            this.columnBreaks = columnBreaks;
        }

        /// <summary>
        /// Gets or sets the first row in the text to be read.
        /// </summary>
        /// 
        public int StartRow {
            get {
                return startRow;
            }
            set {
                // Values below 1 are rejected because rows are counted from 1.
                if (value < 1) ThrowException.ArgumentOutOfRange("value");
                startRow = value;
            }
        }

        /// <summary>
        /// Gets or sets an object that provides culture-specific formatting information about
        /// the values being read.
        /// </summary>
        /// 
        public IFormatProvider FormatProvider {
            get {
                return formatProvider;
            }
            set {
                // Null falls back to the current culture, so parsing always has a provider.
                if (value == null) {
                    // Use current culture
                    formatProvider = CultureInfo.CurrentCulture;
                } else {
                    formatProvider = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the valid input styles for the values to be read.
        /// </summary>
        /// 
        public NumberStyles NumberStyles {
            get {
                return numberStyles;
            }
            set {
                numberStyles = value;
            }
        }

        /// <summary>
        /// Sets the positions of the fixed width column breaks in the matrix
        /// to read.
        /// </summary>
        /// <param name="columnBreaks">The positions of the column breaks.</param>
        /// 
        public void SetColumnBreaks(params int[] columnBreaks) {
            if (columnBreaks == null) {
                ThrowException.ArgumentNull("columnBreaks");
            }
            // Breaks must strictly increase, because each field's length is the difference between
            // two adjacent breaks.
            for (int i = 1; i < columnBreaks.Length; i++) {
                if (columnBreaks[i] <= columnBreaks[i - 1]) {
                    throw new ArgumentException(Resources.GetString("columnBreaksNotAscending"));
                }
            }
            this.columnBreaks = columnBreaks;
        }

        /// <summary>
        /// Gets an array containing the column break positions.
        /// </summary>
        /// 
        public int[] GetColumnBreaks() {
            // A copy is returned so callers cannot reorder the breaks and get around the
            // ascending-order check.
            return (int[])this.columnBreaks.Clone();
        }

        private double[] ReadRow(string line) {
            // n break positions give n + 1 fields. For example, breaks {5, 12} split a line into
            // [0,5), [5,12) and [12,end).
            double[] values = new double[columnBreaks.Length + 1];
            int pos = 0;
            int lastColumnIndex = columnBreaks.Length;
            for (int j = 0; j <= columnBreaks.Length; j++) {
                // The last field runs to the end of the line. Fields beyond the end of a short line
                // are read as empty.
                int start = Math.Min(pos, line.Length);
                string value = j == lastColumnIndex ?
                  line.Substring(start) : line.Substring(start, Math.Min(columnBreaks[j], line.Length) - start);
                // A field that cannot be parsed, including an empty one, becomes NaN so the row
                // keeps its width.
                if (!Double.TryParse(value, numberStyles, formatProvider, out values[j])) {
                    values[j] = Double.NaN;
                }
                if (j == lastColumnIndex) {
                    break;
                }
                pos = columnBreaks[j];
            }
            return values;
        }

        /// <summary>
        /// Reads a matrix from the reader's current position.
        /// </summary>
        /// <returns>The matrix that was read, or <b>null</b> if end of text was reached.</returns>
        /// 
        public override Matrix ReadMatrix() {
            TextReader reader = this.Reader;

            // Leading and trailing white space is always allowed because fixed-width fields are
            // padded. This permanently widens the NumberStyles property.
            numberStyles = numberStyles | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;

            // Skip first rows if needed
            int rowCount = 0;
            string line = reader.ReadLine();
            // StartRow is one-based, so with startRow = 3 lines 1 and 2 are skipped and line 3 is
            // the first line read.
            while (line != null && ++rowCount < startRow) {
                line = reader.ReadLine();
            }

            // Read rows into an array of row arrays
            double[][] rows = new double[10][];
            // After skipping, rowCount equals startRow - 1, so this sets it to -1 rather than 0
            // before data rows are stored.
            rowCount -= startRow;
            while (line != null) {
                // The row buffer doubles when it is full, for example 10, 20, 40 rows, which keeps
                // the cost of growth amortised.
                if (rowCount == rows.Length) {

                    // Allocate more room
                    double[][] newRows = new double[rows.Length * 2][];
                    Array.Copy(rows, newRows, rowCount);
                    rows = newRows;
                }

                rows[rowCount++] = ReadRow(line);
                line = reader.ReadLine();
            }
            // An empty file, or one with fewer lines than StartRow, returns null instead of an
            // empty matrix.
            if (rowCount <= 0) {
                // Nothing to read
                return null;
            }
            int columnCount = columnBreaks.Length + 1;
            GeneralMatrix values = new GeneralMatrix(rowCount, columnCount);
            for (int i = 0; i < rowCount; i++) {
                // The matrix is column-major, so each row is copied with a stride of rowCount into
                // position i of every column.
                Kernel.Level1.Dcopy(columnCount, rows[i], 0, 1, values.data, i, rowCount);
            }

            return values;
        }
    }
}
