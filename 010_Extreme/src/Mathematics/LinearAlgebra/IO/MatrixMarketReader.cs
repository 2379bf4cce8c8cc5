using System;
using System.IO;
using System.Text.RegularExpressions;

using Extreme.Mathematics;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
	/// <summary>
	/// Provides methods for reading a matrix in the Matrix Market format.
	/// </summary>
	/// <remarks>
	/// <para><b>References</b></para>
	/// <list type="definition">
	/// <item>Matrix Market Website <see href="http://math.nist.gov/MatrixMarket/"/></item>
	/// </list>
	/// <para><b>Matrix Market Format Summary</b></para>
	/// <para>Refer to the <see href="http://math.nist.gov/MatrixMarket/formats.html">website</see>
	/// for details.</para>
	/// <para>
	/// The Matrix Market matrix format begins with a banner line:
	/// </para>
	/// <para>
	/// <c>%%MatrixMarket matrix coordinate/array data type storage scheme</c>
	/// </para>
	/// <para><b>Data Type</b></para>
	/// <para>The data type can be one of:
	/// </para>
	/// <list type="bullet">
	/// <item><description><b>real</b> for decimal values</description></item>
	/// <item><description><b>integer</b> for integer values</description></item>
	/// <item><description><b>complex</b> for complex values</description></item>
	/// <item><description><b>pattern</b> for matrices with entries which are
	/// either zero or one and containing a nonzero for each entry in the matrix.
	/// Matrix Market coordinate format files of this type do not
	/// contain numerical values, only indices.</description></item>
	/// </list>
	/// 
	/// <para><b>Storage Scheme</b></para>
	/// <para>
	/// Dense matrices may be stored as coordinate matrices (but not as pattern
	/// matrices) or as array matrices.
	/// </para>
	/// <para>
	/// In the coordinate format, only non-zero cells of the matrix are given.
	/// The first line following the banner contains only
	/// the matrix size (number of rows and number of columns) and the number of
	/// non-zero cells. The subsequent lines contain the location and
	/// value of each non-zero cell, one per line, separated by spaces.
	/// Location is given as row index, then column index.
	/// The values for each sequence of cells belonging to one column is
	/// on a separate line.
	/// </para>
	/// <para>
	/// In the array format, all cells are stored. The first line
	/// following the banner column given the matrix size. The values of the
	/// subsequent lines are column oriented.
	/// </para>
	/// <para>
	/// <b>Matrix Structure</b>
	/// </para>
	/// <para>
	/// A matrix can be marked as <b>general</b>. In this case, no assumption
	/// about the distribution of non-zero elements is made. Another possibility
	/// is a matrix that is <b>symmetric</b> around the diagonal. Only the lower
	/// triangle elements are given in the file. A third option is a matrix that
	/// is <b>skew-symmetric</b> around the diagonal. Again, the file contains
	/// only the lower triangle elements.
	/// </para>
	/// <para>
	/// If the data type is <b>complex</b> and the matrix is marked as
	/// <b>hermitian</b>, it is symmetric around the diagonal, but taking the
	/// complex conjugate of the transpose. Only the lower triangle elements are
	/// given in the file.
	/// </para>
	/// </remarks>
	public class MatrixMarketReader : MatrixReader
	{
		/// <summary>
		/// The header is lower-cased before matching, so IgnoreCase only matters if a caller
		/// matches unconverted text. Group 1 is the storage layout, group 2 the data type and group
		/// 3 the structure.
		/// </summary>
		static Regex headerPattern = new Regex(
			"%%MatrixMarket +" +
			"matrix +" +
			"(coordinate|array) +" +
			"(real|integer|complex|pattern) +" +
			"(general|symmetric|skew-symmetric|hermitian)",
			RegexOptions.IgnoreCase);
		/// <summary>
		/// Only the space character splits complex value pairs, so a tab between the real and
		/// imaginary parts leaves a single token and the pair is rejected.
		/// </summary>
		static char[] whitespace = new char[] { ' ' };

		#region Public constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixMarketReader"/>
		/// class.
		/// </summary>
		/// <param name="reader">The <see cref="TextReader"/> from which matrix
		/// data will be read.</param>
		public MatrixMarketReader(TextReader reader) 
			: base(reader)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixMarketReader"/>
		/// class.
		/// </summary>
		/// <param name="path"></param>
		public MatrixMarketReader(string path) 
			: base(path)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixMarketReader"/>
		/// class.
		/// </summary>
		/// <param name="stream">A <see cref="Stream"/> from which matrix
		/// data will be read.</param>
		public MatrixMarketReader(Stream stream) 
			: base(stream)
		{
		}
		#endregion

		#region Public static methods
		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified file.
		/// </summary>
		/// <param name="path">The file path of the matrix data.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<double> ReadMatrix(string path)
		{
			Validation.CheckParameterNull(path, "path");
			if (!File.Exists(path))
				throw new FileNotFoundException(null, path);
			// The stream is opened here and closed by the stream overload's StreamReader when
			// reading ends.
			return ReadMatrix(File.OpenRead(path));
		}

		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified stream.
		/// </summary>
		/// <param name="stream">The stream from which matrix data will be read.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<double> ReadMatrix(Stream stream)
		{
			Validation.CheckParameterNull(stream, "stream");
			// Disposing the StreamReader also closes the caller's stream, so the stream cannot be
			// reused after this call.
			using (var TextReader = new StreamReader(stream))
				return ReadMatrix(TextReader);
		}

		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified text reader.
		/// </summary>
		/// <param name="reader">The text reader from which matrix data will
		/// be read.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<double> ReadMatrix(TextReader reader)
		{
			Validation.CheckParameterNull(reader, "reader");
			var MatrixReader = new MatrixMarketReader(reader);
			return MatrixReader.ReadMatrix();
		}
		#endregion

		/// <summary>
		/// Reads the header, then fills a dense matrix from array data or a sparse matrix from
		/// coordinate data. An empty first line gives a sparse 0 by 0 matrix.
		/// </summary>
		public override Matrix<double> ReadMatrix()
		{
			int rowCount;
			int columnCount;
			int numberOfNonZeroElements;
			bool isDense;
			MatrixStructure structure;
			ValueType dataType;
			ReadHeader(out dataType, out structure, out rowCount, out columnCount,
				out numberOfNonZeroElements, out isDense);

			var reader = Reader;
			Matrix<double> resultMatrix;

			// Both branches create the same dense matrix; symmetric data is mirrored into the
			// upper triangle as it is read.
			if (isDense)
			{
				if (structure == MatrixStructure.Symmetric)
					resultMatrix = Matrix.Create<double>(rowCount, columnCount);
				else
					resultMatrix = Matrix.Create<double>(rowCount, columnCount);
			}
			else
			{
				// Sparse
				resultMatrix = Matrix.CreateSparse<double>(rowCount, columnCount,
					numberOfNonZeroElements);
			}

			if (isDense)
			{
				// Dense array layout (column-major)
				ReadArray(resultMatrix, reader, structure, rowCount);
			}
			else
			{
				// Coordinate entries are written only where the file names them, with a mirrored
				// copy for symmetric data and a mirrored negative copy for skew-symmetric data;
				// hermitian entries are not mirrored.
				ReadCoordinates(resultMatrix, reader, structure, dataType);
			}

			return resultMatrix;
		}

		/// <summary>
		/// Same flow as ReadMatrix, but values are read as real and imaginary pairs unless the data
		/// type is pattern.
		/// </summary>
		public override Matrix<Complex<double>> ReadComplexMatrix()
		{
			int rowCount;
			int columnCount;
			int numberOfNonZeroElements;
			bool isDense;
			MatrixStructure structure;
			ValueType dataType;
			ReadHeader(out dataType, out structure, out rowCount, out columnCount,
				out numberOfNonZeroElements, out isDense);

			var reader = Reader;
			Matrix<Complex<double>> resultMatrix;

			if (isDense)
			{
				if (structure == MatrixStructure.Symmetric)
					resultMatrix = Matrix.Create<Complex<double>>(rowCount, columnCount);
				else
					resultMatrix = Matrix.Create<Complex<double>>(rowCount, columnCount);
			}
			else
			{
				// Sparse
				resultMatrix = Matrix.CreateSparse<Complex<double>>(rowCount, columnCount,
					numberOfNonZeroElements);
			}

			// Array data always carries values, so a pattern header is rejected before any value
			// is read.
			if (isDense)
			{
				// Dense array layout (column-major)
				if (dataType == ValueType.Pattern)
					throw new FormatException();
				ReadArray(resultMatrix, reader, structure, rowCount);
			}
			else
			{
				ReadCoordinates(resultMatrix, reader, structure, dataType);
			}

			return resultMatrix;
		}

		/// <summary>
		/// Reads the banner line and the size line. On an empty or missing first line it returns a
		/// 0 by 0 general matrix instead of throwing.
		/// </summary>
		private void ReadHeader(out ValueType dataType,
			out MatrixStructure structure, out int rowCount,
			out int columnCount, out int numberOfNonZeroElements,
			out bool isDense)
		{
			var textInfo = System.Globalization.CultureInfo.InvariantCulture.TextInfo;
			var reader = Reader;
			string line = reader.ReadLine();
			if (line == null || line.Length == 0)
			{
				dataType = ValueType.Undetermined;
				rowCount = columnCount = numberOfNonZeroElements = 0;
				isDense = false;
				structure = MatrixStructure.General;
				return;
			}
			line = textInfo.ToLower(line);

			Match match = headerPattern.Match(line);
			if (!match.Success)
				throw new FormatException(ExceptionMessages.GetString("matrixMarketFormat"));

			// Only the first letter is checked: 'a' means array, anything else the regex allows
			// means coordinate.
			isDense = match.Groups[1].Value[0] == 'a';

			dataType = ValueType.Undetermined;
			char token = match.Groups[2].Value[0];
			// Masking with 0x1f keeps the low five bits, which are the same for the upper and
			// lower case forms of a letter. Real and integer both stay Undetermined and are parsed
			// as doubles.
			switch (token & 0x1f)
			{
				case (int)'c' & 0x1f:
					dataType = ValueType.Complex;
					break;
				case (int)'p' & 0x1f:
					dataType = ValueType.Pattern;
					break;
			}

			token = match.Groups[3].Value[0];
			switch (token & 0x1f)
			{
				case (int)'g' & 0x1f:
					structure = MatrixStructure.General;
					break;
				case (int)'h' & 0x1f:
					structure = MatrixStructure.Hermitian;
					break;
				// Symmetric and skew-symmetric both start with 's'; the second letter tells them
				// apart ('y' against 'k').
				default:
					token = match.Groups[3].Value[1];
					if ((token & 0x1f) == ((int)'y' & 0x1f))
						structure = MatrixStructure.Symmetric;
					else
						structure = MatrixStructure.SkewSymmetric;
					break;
			}

			// A skew-symmetric pattern matrix cannot be represented, because its entries would
			// have to be both 1 and -1.
			if (dataType == ValueType.Pattern && 
				structure == MatrixStructure.SkewSymmetric)
				throw new FormatException(); 

			line = reader.ReadLine();
			// Skips comment and blank lines before the size line; this assumes one exists, as
			// ReadLine returns null at the end of input.
			while (line.StartsWith("%") || line.Length == 0)
				line = reader.ReadLine();

			string[] matrixSize = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (matrixSize.Length < 2)
				throw new FormatException();
			numberOfNonZeroElements = 0;
			rowCount = int.Parse(matrixSize[0], System.Globalization.NumberStyles.Integer,
				System.Globalization.CultureInfo.InvariantCulture);
			columnCount = int.Parse(matrixSize[1], System.Globalization.NumberStyles.Integer,
				System.Globalization.CultureInfo.InvariantCulture);
			if (rowCount < 0 || columnCount < 0)
				throw new FormatException();
			// Coordinate files give a third count that sizes the sparse matrix. Array files have
			// none, so a guess of one seventeenth of all cells is used, done in long to avoid
			// overflow and capped at int.MaxValue. For example, 100 by 170 gives 1000.
			if (matrixSize.Length > 2)
				numberOfNonZeroElements = int.Parse(matrixSize[2],
					System.Globalization.CultureInfo.InvariantCulture);
			else
				numberOfNonZeroElements = (int)Math.Min((long)rowCount * columnCount / 17, int.MaxValue);
			if (numberOfNonZeroElements < 0)
				throw new FormatException();
		}

		/// <summary>
		/// Values arrive column by column, one per line. A general matrix starts each column at row
		/// 0, a symmetric one at the diagonal, and a skew-symmetric one just below the diagonal,
		/// since its diagonal is zero.
		/// </summary>
		private static void ReadArray(Matrix<double> resultMatrix,
			TextReader reader, MatrixStructure structure, int rowCount)
		{
			// We need to determine the starting row index for each
			// column.
			string line = reader.ReadLine();
			int row = 0;
			int col = 0;

			if (structure == MatrixStructure.SkewSymmetric)
				row = 1;

			while (line != null)
			{
			if (line.Length > 0)
			{
				var value = double.Parse(line.Trim(), System.Globalization.NumberStyles.Any,
					System.Globalization.CultureInfo.InvariantCulture);

				// Take care of colum-major ordering:
				resultMatrix[row, col] = value;
				// Skew-symmetric data gives only the strict lower triangle, so each value is also
				// written, negated, at the mirrored position.
				if (structure == MatrixStructure.SkewSymmetric)
					resultMatrix[col, row] = -value;
				else if (structure == MatrixStructure.Symmetric)
					resultMatrix[col, row] = value;
				row += 1;

				// Check if end of column has been reached; reset row accordingly.
				if (row == rowCount)
				{
					row = 0;
					++col;
					if (structure == MatrixStructure.Symmetric)
						row = col;
					else if (structure == MatrixStructure.SkewSymmetric)
						row = col + 1;
				}
			}
			line = reader.ReadLine();
			}
		}

		/// <summary>
		/// Same walk as the real ReadArray, except each line must hold exactly two space-separated
		/// numbers, the real and imaginary parts.
		/// </summary>
		private static void ReadArray(Matrix<Complex<double>> resultMatrix,
			TextReader reader, MatrixStructure structure, int rowCount)
		{
			// We need to determine the starting row index for each
			// column.
			string line = reader.ReadLine();
			int row = 0;
			int col = 0;

			if (structure == MatrixStructure.SkewSymmetric)
				row = 1;

			while (line != null)
			{
			if (line.Length > 0)
			{
				string[] tokens = line.Split(whitespace, StringSplitOptions.RemoveEmptyEntries);
				if (tokens.Length != 2)
					throw new FormatException();
				var value = new Complex<double>(
					double.Parse(tokens[0], System.Globalization.NumberStyles.Any,
						System.Globalization.CultureInfo.InvariantCulture),
					double.Parse(tokens[1], System.Globalization.NumberStyles.Any,
						System.Globalization.CultureInfo.InvariantCulture));

				// Take care of colum-major ordering:
				resultMatrix[row, col] = value;
				if (structure == MatrixStructure.SkewSymmetric)
					resultMatrix[col, row] = -value;
				else if (structure == MatrixStructure.Symmetric)
					resultMatrix[col, row] = value;
				row += 1;
				
				// Check if end of column has been reached; reset row accordingly.
				if (row == rowCount)
				{
					row = 0;
					++col;
					if (structure == MatrixStructure.Symmetric)
						row = col;
					else if (structure == MatrixStructure.SkewSymmetric)
						row = col+1;
				}
			}
			line = reader.ReadLine();
			}
		}

		/// <summary>
		/// Parses each line as row index, column index and value, with 1-based indices. Digits are
		/// scanned by hand; a line without leading digits gives index 0, which becomes -1 when
		/// stored.
		/// </summary>
		private static void ReadCoordinates(Matrix<double> resultMatrix,
			TextReader reader, MatrixStructure structure, ValueType dataType)
		{
			string line = reader.ReadLine();
			while (line != null)
			{
				if (line.Length > 0)
				{
					int idx = 0;
					// number always holds the character just consumed, so idx is one past it; this
					// is why the value string later starts at idx - 1.
					char number = line[idx++];

					// Advance to the beginning of the first token.
					while ((number == ' ' || number == '\t') && (idx < line.Length))
						number = line[idx++];

					// Read row index.
					int row = 0;
					while (number >= '0' && number <= '9')
					{
						// Making use of the positive character encoding for digits.
						row = (10 * row) + (number - '0');
						// Stopping at the end of the line leaves number on the last digit, which a
						// pattern entry relies on when nothing follows the column index.
						if (idx == line.Length)
							break;
						number = line[idx++];
					}
					while ((number == ' ' || number == '\t') && (idx < line.Length))
						number = line[idx++];

					// Read column index.
					int col = 0;
					while (number >= '0' && number <= '9')
					{
						col = (10 * col) + (number - '0');
						if (idx == line.Length)
							break;
						number = line[idx++];
					}

					// The remaining values are part of the value string.
					string valueString = line.Substring(idx - 1);
					// If "Pattern", the value is 1.
					double value = 1.0;
					if (dataType != ValueType.Pattern)
					{
						value = double.Parse(valueString, System.Globalization.NumberStyles.Any,
							System.Globalization.CultureInfo.InvariantCulture);
					}

					// The file is 1-based and the matrix 0-based, so both indices are shifted down
					// by one.
					resultMatrix[row - 1, col - 1] = value;
					if (structure == MatrixStructure.SkewSymmetric)
						resultMatrix[col - 1, row - 1] = -value;
					else if (structure == MatrixStructure.Symmetric)
						resultMatrix[col - 1, row - 1] = value;
				}
				line = reader.ReadLine();
			}
		}

		/// <summary>
		/// Same scanning as the real ReadCoordinates; a non-pattern value must be exactly two
		/// space-separated numbers, and a pattern entry becomes the complex value 1.
		/// </summary>
		private static void ReadCoordinates(Matrix<Complex<double>> resultMatrix,
			TextReader reader, MatrixStructure structure, ValueType dataType)
		{
			string line = reader.ReadLine();
			while (line != null)
			{
				if (line.Length > 0)
				{
					int idx = 0;
					char number = line[idx++];

					// Advance to the beginning of the first token.
					while ((number == ' ' || number == '\t') && (idx < line.Length))
						number = line[idx++];

					// Read row index.
					int row = 0;
					while (number >= '0' && number <= '9')
					{
						// Making use of the positive character encoding for digits.
						row = (10 * row) + (number - '0');
						if (idx == line.Length)
							break;
						number = line[idx++];
					}
					while ((number == ' ' || number == '\t') && (idx < line.Length))
						number = line[idx++];

					// Read column index.
					int col = 0;
					while (number >= '0' && number <= '9')
					{
						col = (10 * col) + (number - '0');
						if (idx == line.Length)
							break;
						number = line[idx++];
					}

					// The remaining values are part of the value string.
					string valueString = line.Substring(idx - 1);
					// If "Pattern", the value is 1.
					Complex<double> value = 1.0;
					if (dataType != ValueType.Pattern)
					{
						string[] tokens = valueString.Split(whitespace, StringSplitOptions.RemoveEmptyEntries);
						if (tokens.Length != 2)
							throw new FormatException();
						value = new Complex<double>(
							double.Parse(tokens[0], System.Globalization.NumberStyles.Any,
								System.Globalization.CultureInfo.InvariantCulture),
							double.Parse(tokens[1], System.Globalization.NumberStyles.Any,
								System.Globalization.CultureInfo.InvariantCulture));
					}

					resultMatrix[row - 1, col - 1] = value;
					if (structure == MatrixStructure.SkewSymmetric)
						resultMatrix[col - 1, row - 1] = -value;
					else if (structure == MatrixStructure.Symmetric)
						resultMatrix[col - 1, row - 1] = value;
					else if (structure == MatrixStructure.Hermitian && row != col)
						resultMatrix[col - 1, row - 1] = new Complex<double>(value.Re, -value.Im);
				}
				line = reader.ReadLine();
			}
		}
	}
}
