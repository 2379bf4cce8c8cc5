using System;
using System.Globalization;
using System.IO;
using Extreme.Numerics;


namespace Extreme.Mathematics.LinearAlgebra.IO
{
	// Represents a reader of separated text data
	public class DelimitedTextMatrixReader : MatrixReader
	{
		#region Private fields

		// Number format settings
		NumberStyles numberStyles = NumberStyles.Float;
		/// <summary>
		/// This stays null unless the settings constructor or the property sets it; TryParse then
		/// uses the current culture.
		/// </summary>
		IFormatProvider formatProvider;

		// Number separators, etc.
		static char[] defaultColumnDelimiters = new char[] { '\t', ' ' };
		static char[] defaultRowDelimiters = new char[] { '\r', '\n' };
		/// <summary>
		/// The defaults are shared static arrays, so they must never be changed in place; the Get
		/// methods hand out clones.
		/// </summary>
		char[] columnDelimiters = defaultColumnDelimiters;
		char[] rowDelimiters = defaultRowDelimiters;

		int startRow;
		/// <summary>
		/// False by default, so the parameterless constructors read rows in strict mode, where each
		/// delimiter separates exactly one field.
		/// </summary>
		bool mergeConsecutiveDelimiters;

		static int[] defaultExcludeColumns = new int[0];
		int[] excludeColumns = defaultExcludeColumns;

		// A variable used temporarily for processing.
		int columnCount = 0;
		#endregion

		#region Private methods

		// Finds the number of columns. Assumes a dense
		// representation.
		void GetColumnCount(string line)
		{
			// With merging, runs of delimiters count as a single separator, and a leading
			// delimiter adds no column. For example "1  2 3" gives 3 columns merged and 4 strict.
			columnCount = 0;
			int index = 0;

			if (mergeConsecutiveDelimiters)
			{
				int nextIndex = line.IndexOfAny(columnDelimiters, index);
				// A delimiter at index 0 means a leading separator, so no column is counted yet;
				// one with no delimiter at all gives -1 and is handled by the loop.
				if (nextIndex > 0)
					columnCount = 1;
				index = nextIndex;

				// Advance index until there are no more separators
				while (index < line.Length)
				{
					index++;
					if (index >= line.Length)
						break;
					nextIndex = line.IndexOfAny(columnDelimiters, index);

					// Skip consecutive separators
					if (nextIndex == index)
						continue;

					// If there are no more separators, the length is the next index
					if (nextIndex < 0)
						nextIndex = line.Length;

					columnCount++;
					index = nextIndex;
				}
			}
			else
			{
				while (index < line.Length)
				{
					// The search starts at index + 1, so a delimiter at position 0 still counts as
					// a field break. A line with no delimiter is one column, and an empty line is
					// zero.
					index = line.IndexOfAny(columnDelimiters, index + 1);
					if (index < 0)
						index = line.Length;
					columnCount++;
				}
			}

		}

		// Reads a row from an already opened stream.
		// Discards consecutive separators.
		double[] ReadRowMerged(string line)
		{
			int k = 0;
			// Every row is sized by the first data line's column count; extra fields are dropped,
			// and missing ones come out as NaN or 0.
			var x = new double[columnCount];

			int index = 0;
			for (k = 0; k < columnCount; ++k)
			{
				int nextIndex =
					line.IndexOfAny(columnDelimiters, index);
				// Leading and repeated delimiters are stepped over before the field is cut, so
				// empty fields never appear in merged mode.
				while (nextIndex == index)
				{
					// Skip consecutive separators
					index++;
					nextIndex = line.IndexOfAny(columnDelimiters, index);
				}
				// If there is no next, the length is the next index.
				if (nextIndex < 0)
					nextIndex = line.Length;

				// Read the column
				if (!double.TryParse(
					line.Substring(index, nextIndex - index),
					numberStyles,
					formatProvider,
					out x[k]))
				{
					// Text that does not parse, including an empty field, is stored as NaN rather
					// than throwing.
					x[k] = double.NaN;
				}
				index = nextIndex + 1;
			}

			return x;
		}

		// Reads a row from an already opened stream.
		// Retains consecutive separators as blank values.
		double[] ReadRowStrict(string line)
		{
			int k = 0;
			var x = new double[columnCount];

			int index = 0;
			while (k < columnCount)
			{
				// The search starts at the field start, so a field that begins
				// with a delimiter (an empty field) still takes one slot.
				int nextIndex =
					line.IndexOfAny(columnDelimiters, index);
				// If there is no next, the length is the next index.
				if (nextIndex < 0)
					nextIndex = line.Length;

				// Read the column
				if (!double.TryParse(
					line.Substring(index, nextIndex - index),
					numberStyles,
					formatProvider,
					out x[k]))
				{
					x[k] = double.NaN;
				}
				k++;
				// Past the end of the line, index exceeds the length and the search throws, so
				// short rows fail here rather than padding.
				index = nextIndex + 1;
			}

			return x;
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/> class.
		/// </summary>
		/// <param name="reader">A <see cref="TextReader"/> that supplies the matrix data.</param>
		public DelimitedTextMatrixReader(TextReader reader)
			: base(reader)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/> class
		/// that will read from a text file located at the path given as an argument.
		/// </summary>
		/// <param name="path">The pathname of the file to read.</param>
		public DelimitedTextMatrixReader(string path)
			: base(path)
		{ }
		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/> class
		/// based on an underlying <see cref="Stream"/> of matrix data.
		/// </summary>
		/// <param name="stream"></param>
		public DelimitedTextMatrixReader(Stream stream)
			: base(stream)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/> class
		/// with non-default settings.
		/// </summary>
		/// <param name="reader">A <see cref="TextReader"/> containing the matrix.</param>
		/// <param name="startRow">The starting row of the matrix.
		/// If you want to exclude text preceding the matrix in
		/// the input file, this indicates the starting row.</param>
		/// <param name="columnDelimiters">A character array containing the characters that
		/// should be interpreted as column delimiters.</param>
		/// <param name="rowDelimiters">A character array containing the characters
		/// that should be interpreted as row delimiters.</param>
		/// <param name="mergeConsecutiveDelimiters">Indicates whether to allow
		/// variable numbers of separators between entries.</param>
		/// <param name="numberStyles">A bitwise combination of the
		/// enumeration values that specify the permitted format
		/// of the numeric values in the input.</param>
		/// <param name="formatProvider">An object that supplies culture-specifc
		/// formatting information about the numerc values in the input.
		/// If <paramref name="formatProvider"/> is a null reference, the
		/// <see cref="CultureInfo.CurrentCulture"/> is used.</param>
		public DelimitedTextMatrixReader(
			TextReader reader,
			int startRow,
			char[] columnDelimiters,
			char[] rowDelimiters,
			bool mergeConsecutiveDelimiters,
			NumberStyles numberStyles,
			IFormatProvider formatProvider)
			: base(reader)
		{
			// Negative values are refused here and in the setter; 0 skips nothing, as the other
			// constructors do by leaving startRow at 0.
			if (startRow < 0)
				ThrowException.ArgumentOutOfRange("startRow");

			this.startRow = startRow;
			// A null provider falls back to the current culture once, at construction.
			this.formatProvider =
				(formatProvider == null) ?
				(this.formatProvider = CultureInfo.CurrentCulture) : formatProvider;
			this.numberStyles = numberStyles;
			this.columnDelimiters =
				(columnDelimiters == null) ? defaultColumnDelimiters : columnDelimiters;
			this.rowDelimiters =
				(rowDelimiters == null) ? defaultRowDelimiters : rowDelimiters;
			this.mergeConsecutiveDelimiters = mergeConsecutiveDelimiters;
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the row corresponding to the first desired
		/// row of the matrix.
		/// </summary>
		/// <value>The row corresponding to the first desired row 
		/// of the matrix (0-based).</value>
		/// This property has no effect if the reader is positioned at
		/// the beginning of the matrix data.
		public int StartRow
		{
			get { return startRow; }
			set
			{
				if (value < 0)
					ThrowException.ArgumentOutOfRange("value");
				startRow = value;
			}
		}
		/// <summary>
		/// Gets or sets the format provider. 
		/// </summary>
		/// <value>
		/// An object that supplies culture-specifc
		/// formatting information about the numerc values in the input.
		/// If you set <see cref="FormatProvider"/> to be a 
		/// null reference, the <see cref="CultureInfo.CurrentCulture"/>
		/// is used.
		/// </value>
		public IFormatProvider FormatProvider
		{
			get { return formatProvider; }
			set
			{
				if (value == null)
				{
					formatProvider = CultureInfo.CurrentCulture;
					return;
				}
				formatProvider = value;
			}
		}

		/// <summary>
		/// Gets or sets the number styles.
		/// </summary>
		/// <value>
		/// A bitwise combination of the enumeration values that
		/// specify the permitted format of the numeric values in the input.
		/// </value>
		public NumberStyles NumberStyles
		{
			get { return numberStyles; }
			set { numberStyles = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether consecutive
		/// delimeters merged together.
		/// </summary>
		/// <value><c>true</c> if consecutive delimiters merged together, otherwise <c>false</c>.</value>
		public bool MergeConsecutiveDelimiters
		{
			get { return mergeConsecutiveDelimiters; }
			set { mergeConsecutiveDelimiters = value; }
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Excludes the specified column(s) from the read operations.
		/// Call this function before you call a Read method.
		/// </summary>
		/// <param name="columnIndexes">An array of indexes pertaining
		/// to the columns to be excluded.</param>
		/// If you call the function without specifying any arguments,
		/// no columns are excluded.
		public void SetExcludedColumns(params int[] columnIndexes)
		{
			// Null and empty both reset to the shared empty array; the given array is kept by
			// reference, not copied.
			if (columnIndexes == null || columnIndexes.Length == 0)
			{
				excludeColumns = defaultExcludeColumns;
			}
			else
				excludeColumns = columnIndexes;
		}

		/// <summary>
		/// Gets the a copy of the array of excluded column indexes.
		/// </summary>
		/// <returns>An array of 0-based indexes of excluded columns.</returns>
		public int[] GetExcludedColumns()
		{
			return (int[])excludeColumns.Clone();
		}

		/// <summary>
		/// Sets the characters that should be interpreted as column delimiters.
		/// Call this function before you call a read-type function.
		/// </summary>
		/// <param name="columnDelimiters">A sequence of characters that will
		/// be interpreted as column delimiters.</param>
		/// If you call the function without specifying any arguments,
		/// the default column delimiters (tab and space) will be used.
		/// Any data containing your current delimiter will not be read
		/// correctly after you call this function.
		public void SetColumnDelimiters(params char[] columnDelimiters)
		{
			if (columnDelimiters == null || columnDelimiters.Length == 0)
			{
				this.columnDelimiters = defaultColumnDelimiters;
			}
			else
				this.columnDelimiters = columnDelimiters;
		}

		/// <summary>
		/// Gets a copy of the characters that are being interpreted as
		/// column delimiters.
		/// </summary>
		/// <returns>An array of characters that are being interpreted as column delimiters.</returns>
		public char[] GetColumnDelimiters()
		{
			return (char[])columnDelimiters.Clone();
		}

		/// <summary>
		/// Sets the characters that should be interpreted as *row* delimiters.
		/// Call this function before you call a read-type function.
		/// </summary>
		/// <param name="rowDelimiters">A sequence of characters that will
		/// be interpreted as row delimiters.</param>
		/// If you call the function without specifying any arguments,
		/// the default row delimiters (\r, \n) will be used.
		/// Any data containing your current row delimiter (including whitespace)
		/// will not be read correctly after you call this function.
		public void SetRowDelimiters(params char[] rowDelimiters)
		{
			if (rowDelimiters == null || rowDelimiters.Length == 0)
			{
				this.rowDelimiters = defaultRowDelimiters;
			}
			else
				this.rowDelimiters = rowDelimiters;
		}

		/// <summary>
		/// Gets a copy of the characters that are being interpreted as
		/// row delimiters.
		/// </summary>
		/// <returns>An array of characters that are being interpreted as row delimiters.</returns>
		public char[] GetRowDelimiters()
		{
			return (char[])rowDelimiters.Clone();
		}

		/// <summary>
		/// Reads a <see cref="Matrix"/> from the underlying text reader.
		/// </summary>
		/// <returns>A <see cref="Matrix"/> based on the data stored in the file.</returns>
		public override Matrix ReadMatrix()
		{
			// A count of -1 signals that the first data line has not yet fixed the column count.
			columnCount = -1;

			var r = Reader;

			int m = 0;

			// Skip to start
			string line = r.ReadLine();
			// This skips startRow lines. For example, startRow 2 drops the first two lines and the
			// third line becomes row 0.
			while (m < startRow && line != null)
			{
				m++;
				line = r.ReadLine();
			}
			double[][] rows = new double[10][];
			// After the loop m equals startRow unless the input ran out first, in which case m is
			// negative and the check below returns null.
			m = m - startRow;

			// Read until end or until we fill array
			while (line != null)
			{
				if (m == rows.Length)
				{
					// The row array doubles when full, from 10 to 20 to 40, so growth is
					// amortized.
					var rowsNew = new double[rows.Length * 2][];
					Array.Copy(rows, rowsNew, m);
					rows = rowsNew;
				}

				if (columnCount < 0)
					GetColumnCount(line);

				if (mergeConsecutiveDelimiters)
					rows[m++] = ReadRowMerged(line);
				else
					rows[m++] = ReadRowStrict(line);

				line = r.ReadLine();
			}

			// Empty input, or input that holds only skipped lines, yields null rather than an
			// empty matrix.
			if (m <= 0)
				return null;

			// Place in matrix
			int[] included = new int[columnCount];
			int n = 0;
			for (int j = 0; j < columnCount; ++j)
				if (Array.IndexOf(excludeColumns, j) < 0)
					included[n++] = j;
			var x = new GeneralMatrix(m, n);
			for (int k = 0; k < m; ++k)
			{
				// Storage is column-major with leading dimension m, so row k is copied with stride
				// m starting at offset k.
				if (n == columnCount)
					Kernel.Level1.Dcopy(columnCount, rows[k], 0, 1, x.data, k, m);
				else
					for (int j = 0; j < n; ++j)
						x.data[j * m + k] = rows[k][included[j]];
			}

			return x;
		}
		/// <summary>
		/// Reads a <see cref="ComplexMatrix"/> from the underlying text reader.
		/// </summary>
		/// <returns>A <see cref="ComplexMatrix"/> based on the data stored in the file.</returns>
		/// This function is currently <strong>not implemented</strong>.
		/// It throws a <exception cref="T:System.NotImplementedException"/>.
		public override ComplexMatrix ReadComplexMatrix()
		{
			throw new NotImplementedException();
		}
		#endregion
	}
}
