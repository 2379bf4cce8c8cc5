namespace Extreme.Mathematics.LinearAlgebra.IO {
	using System;
	using System.IO;
	using System.Globalization;
	using System.Text;
	using System.Collections.Generic;

	/// <summary>
	/// Writes a matrix to a text file where each number is printed using a
	/// fixed number of characters.
	/// </summary>
	public class FixedWidthMatrixWriter: MatrixWriter {

		private const string defaultFormatString = "G14";

		private string formatString = defaultFormatString;
		private IFormatProvider formatProvider;
		private int columnWidth = 20;
		private IList<string> headerRows;
		private string[] columnHeaders;
		private int[] columnBreaks;

		/// <summary>
		/// Column breaks are cumulative positions, so a column's width is the gap from the previous
		/// break. With breaks {8, 20, 26}, column 0 is 8 wide, column 1 is 12 and column 2 is 6.
		/// Columns past the last break fall back to ColumnWidth.
		/// </summary>
		private int GetColumnWidth(int index) {
			if (columnBreaks == null) {
				return columnWidth;
			} else if (columnBreaks.Length <= index) {
				return columnWidth;
			} else {
				// A break is expected to exceed its predecessor. SetColumnBreaks enforces this, so
				// every width computed here is positive.
				return columnBreaks[index] - (index == 0 ? 0 : columnBreaks[index - 1]);
			}
		}

		/// <summary>
		/// Initializes a new instance of the MatrixWriter class, using the specified writer.
		/// </summary>
		/// <param name="writer">The writer to use.</param>
		public FixedWidthMatrixWriter(TextWriter writer): base(writer) { }

		/// <summary>
		/// Initializes a new instance of the MatrixWriter class to write to the file with the specified path.
		/// </summary>
		/// <param name="path">The path of the file the write to.</param>
		public FixedWidthMatrixWriter(string path): base(path) { }

		/// <summary>
		/// Initializes a new instance of the MatrixWriter class using the specified stream.
		/// </summary>
		/// <param name="stream">The stream to write to.</param>
		public FixedWidthMatrixWriter(Stream stream) : base(stream) { }

		/// <summary>
		/// Initializes a new instance of the FixedWidthMatrixWriter class using
		/// the specified writer, header rows, column headers, column headers, the number of
		/// columns for each matrix component, number format specifier and format provider.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="headerRows"></param>
		/// <param name="columnHeaders"></param>
		/// <param name="columnWidth"></param>
		/// <param name="numberFormat"></param>
		/// <param name="formatProvider"></param>
		public FixedWidthMatrixWriter(TextWriter writer, string[] headerRows, string[] columnHeaders, int columnWidth, string numberFormat, IFormatProvider formatProvider)
			: base(writer) {
			// The header rows are copied into a new list, so later changes to the caller's array
			// do not alter the output.
			if (headerRows == null) { ThrowException.ArgumentNull("headerRows"); }
			this.headerRows = new List<string>(headerRows);
			this.columnHeaders = columnHeaders;
			this.formatProvider = formatProvider;
			this.columnWidth = columnWidth;
			this.formatString = numberFormat;
		}

		/// <summary>
		/// Gets or sets the lines to output as header.
		/// </summary>
		public IList<string> HeaderRows {
			get {
				// The list is created lazily, so callers can add rows without a null check. The
				// setter may still store null, which WriteMatrix treats as no header.
				if (headerRows == null) { headerRows = new List<string>(); }
				return headerRows;
			}
			set { headerRows = value; }
		}

		/// <summary>
		/// Gets or sets the format provider used when formatting numbers.
		/// </summary>
		public IFormatProvider FormatProvider {
			get { return formatProvider; }
			set {
				// A null provider falls back to the current culture instead of being stored. The
				// constructors never call this setter, so the field can still be null, and then
				// String.Format uses the current culture anyway.
				if (value == null) {
					formatProvider = CultureInfo.CurrentCulture;
				} else {
					formatProvider = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the format specifier used to display numbers.
		/// </summary>
		public string Format {
			get { return formatString; }
			set {
				// A null format means the default "G14" rather than an unformatted value.
				if (value == null) {
					formatString = defaultFormatString;
				} else {
					formatString = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of characters each column occupies.
		/// The default value is 20.
		/// </summary>
		public int ColumnWidth {
			get { return columnWidth; }
			set {
				// Zero is allowed. A composite width of zero adds no padding, so values are
				// written back to back.
				if (value < 0) { ThrowException.ArgumentOutOfRange("value"); }
				columnWidth = value;
			}
		}

		/// <summary>
		/// Sets the breaks between the columns.
		/// </summary>
		/// <param name="columnBreaks">A list of break positions.</param>
		/// <remarks>If no column breaks are set, the ColumnWidth property
		/// will be consulted for column positions.</remarks>
		public void SetColumnBreaks(params int[] columnBreaks) {
			// Check that the column breaks are ascending
			if (columnBreaks != null) {
				// Breaks must be strictly ascending. Equal or descending breaks would give
				// GetColumnWidth zero or negative widths. A negative alignment in a composite
				// format pads on the right instead.
				for (int i = 1; i < columnBreaks.Length; i++) {
					if (columnBreaks[i] <= columnBreaks[i - 1]) { throw new ArgumentException(Resources.GetString("columnBreaksNotAscending")); }
				}
			}
			// The caller's array is stored without copying. Passing null clears the breaks, so
			// ColumnWidth applies again.
			this.columnBreaks = columnBreaks;
		}

		/// <summary>
		/// Gets the column breaks if defined.
		/// </summary>
		/// <returns>An array with column positions, or null if none were defined.</returns>
		public int[] GetColumnBreaks() {
			if (columnBreaks == null) { return null; }
			// Returns a copy, so callers cannot change the stored breaks without going through the
			// ascending check.
			return (int[])columnBreaks.Clone();
		}

		/// <summary>
		/// Writes a real matrix to the file.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		public override void WriteMatrix(Matrix matrix) {

			TextWriter writer = Writer;

			// Output the header rows
			if (headerRows != null) {
				foreach (object hr in headerRows) {
					writer.WriteLine(hr.ToString());
				}
			}

			// Output the column headers
			if (columnHeaders != null) {
				for (int i = 0; i < columnHeaders.Length; i++) {
					int width = GetColumnWidth(i);
					// Each header is right-aligned in the same width as its data column, so
					// headers line up with the numbers below them.
					writer.Write("{0," + width.ToString() + "}", columnHeaders[i]);
				}
				writer.WriteLine();
			}

			// Format specifier
			StringBuilder formatSpec = new StringBuilder(8 * matrix.ColumnCount);
			for (int j = 0; j < matrix.ColumnCount; j++) {
				int width = GetColumnWidth(j);
				// The format string is pasted into the composite format as it stands. A format
				// containing '}' or '{' would break String.Format.
				formatSpec.AppendFormat("{{{0},{1}:{2}}}", j, width, formatString);
			}
			string format = formatSpec.ToString();
			// One argument array is shared by all rows, sized to the column count that the format
			// string expects.
			object[] formatArgs = new object[matrix.ColumnCount];
			foreach (Vector row in matrix.Rows) {
				for (int j = 0; j < row.length; j++) {
					formatArgs[j] = row.GetValue(j);
				}
				// The width is a minimum. A value longer than its column widens that row, and the
				// columns after it shift.
				writer.WriteLine(String.Format(formatProvider, format, formatArgs));
			}
		}

		#region Static convenience methods

		/// <summary>
		/// Writes a real matrix to a file.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="path">The path of the file to write to.</param>
		/// <param name="columnWidth">The width in characters of each matrix element.</param>
		/// <param name="format">The format string to use.</param>
		/// <exception cref="ArgumentNullException">A parameter is null.</exception>
		public static void WriteMatrix(Matrix matrix, string path, int columnWidth, string format) {
			if (path == null) { ThrowException.ArgumentNull("path"); }
			if (matrix == null) { ThrowException.ArgumentNull("matrix"); }
			if (columnWidth < 0) { ThrowException.ArgumentOutOfRange("columnWidth"); }
			// The using block disposes the writer, which is presumably also what closes the file
			// the path constructor opened.
			using (FixedWidthMatrixWriter writer = new FixedWidthMatrixWriter(path)) {
				// Fields are set directly, skipping the Format setter. A null format is kept as
				// null, and composite formatting then uses the value's default string.
				writer.columnWidth = columnWidth;
				writer.formatString = format;
				writer.WriteMatrix(matrix);
			}
		}

		/// <summary>
		/// Writes a real matrix to a stream.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="stream">The stream to write to.</param>
		/// <param name="columnWidth">The width in characters of each matrix element.</param>
		/// <param name="format">The format string to use.</param>
		/// <exception cref="ArgumentNullException">A parameter is null.</exception>
		public static void WriteMatrix(Matrix matrix, Stream stream, int columnWidth, string format) {
			if (stream == null) { ThrowException.ArgumentNull("stream"); }
			if (matrix == null) { ThrowException.ArgumentNull("matrix"); }
			if (columnWidth < 0) { ThrowException.ArgumentOutOfRange("columnWidth"); }
			using (FixedWidthMatrixWriter writer = new FixedWidthMatrixWriter(stream)) {
				writer.columnWidth = columnWidth;
				writer.formatString = format;
				writer.WriteMatrix(matrix);
			}
		}

		/// <summary>
		/// Writes a real-valued matrix to a writer.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="writer">The writer to write to.</param>
		/// <param name="columnWidth">The width in characters of each matrix element.</param>
		/// <param name="format">The format string to use.</param>
		/// <exception cref="ArgumentNullException">A parameter is null.</exception>
		public static void WriteMatrix(Matrix matrix, TextWriter writer, int columnWidth, string format) {
			if (writer == null) { ThrowException.ArgumentNull("writer"); }
			if (matrix == null) { ThrowException.ArgumentNull("matrix"); }
			if (columnWidth < 0) { ThrowException.ArgumentOutOfRange("columnWidth"); }
			// Disposing this wrapper may also close the caller's TextWriter, depending on what the
			// base class does on dispose.
			using (FixedWidthMatrixWriter w = new FixedWidthMatrixWriter(writer)) {
				w.columnWidth = columnWidth;
				w.formatString = format;
				w.WriteMatrix(matrix);
			}
		}

		/// <summary>
		/// Writes a complex matrix to a file.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="path">The path of the file to write to.</param>
		/// <param name="columnWidth">The width in characters of each matrix element.</param>
		/// <param name="format">The format string to use.</param>
		/// <exception cref="ArgumentNullException">A parameter is null.</exception>
		public static void WriteComplexMatrix(ComplexMatrix matrix, string path, int columnWidth, string format) {
			if (path == null) { ThrowException.ArgumentNull("path"); }
			if (matrix == null) { ThrowException.ArgumentNull("matrix"); }
			if (columnWidth < 0) { ThrowException.ArgumentOutOfRange("columnWidth"); }
			using (FixedWidthMatrixWriter writer = new FixedWidthMatrixWriter(path)) {
				writer.columnWidth = columnWidth;
				writer.formatString = format;
				writer.WriteComplexMatrix(matrix);
			}
		}

		/// <summary>
		/// Writes a complex matrix to a stream.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="stream">The stream to write to.</param>
		/// <param name="columnWidth">The width in characters of each matrix element.</param>
		/// <param name="format">The format string to use.</param>
		/// <exception cref="ArgumentNullException">A parameter is null.</exception>
		public static void WriteComplexMatrix(ComplexMatrix matrix, Stream stream, int columnWidth, string format) {
			if (stream == null) { ThrowException.ArgumentNull("stream"); }
			if (matrix == null) { ThrowException.ArgumentNull("matrix"); }
			if (columnWidth < 0) { ThrowException.ArgumentOutOfRange("columnWidth"); }
			using (FixedWidthMatrixWriter writer = new FixedWidthMatrixWriter(stream)) {
				writer.columnWidth = columnWidth;
				writer.formatString = format;
				writer.WriteComplexMatrix(matrix);
			}
		}

		/// <summary>
		/// Writes a complex matrix to a writer.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="writer">The writer to write to.</param>
		/// <param name="columnWidth">The width in characters of each matrix element.</param>
		/// <param name="format">The format string to use.</param>
		/// <exception cref="ArgumentNullException">A parameter is null.</exception>
		public static void WriteComplexMatrix(ComplexMatrix matrix, TextWriter writer, int columnWidth, string format) {
			if (writer == null) { ThrowException.ArgumentNull("writer"); }
			if (matrix == null) { ThrowException.ArgumentNull("matrix"); }
			if (columnWidth < 0) { ThrowException.ArgumentOutOfRange("columnWidth"); }
			using (FixedWidthMatrixWriter w = new FixedWidthMatrixWriter(writer)) {
				w.columnWidth = columnWidth;
				w.formatString = format;
				w.WriteComplexMatrix(matrix);
			}
		}
		#endregion
	}
}
