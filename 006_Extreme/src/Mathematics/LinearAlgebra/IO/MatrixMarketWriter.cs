using System;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using Extreme.Mathematics.LinearAlgebra.Complex;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
	/// <summary>
	/// A MatrixWriter that writes out matrices in the format used by Matrix Market.
	/// </summary>
	public class MatrixMarketWriter : MatrixWriter	{
		/// <summary>
		/// Creates a <see cref="MatrixMarketWriter" /> instance that writes the specified <see cref="TextWriter" />.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="System.IO.TextWriter" /> that is the target of this <see cref="MatrixMarketWriter" />.
		/// </param>
		public MatrixMarketWriter(TextWriter writer) : base(writer) {}
		
		/// <summary>
		/// Creates a <see cref="MatrixMarketWriter" /> instance that writes to the stream with the specified
		/// <paramref name="path">path</paramref>.
		/// </summary>
		/// <param name="path">The path of the file to write.</param>
		public MatrixMarketWriter(string path) : base(path) {}
		
		/// <summary>
		/// Creates a <see cref="MatrixMarketWriter" /> instance that write the specified <see cref="Stream" />.
		/// </summary>
		/// <param name="stream">The stream that is the target of this <see cref="MatrixMarketWriter" />.</param>
		public MatrixMarketWriter(Stream stream) : base(stream) {}
		
		#region Static methods for writing matrices
		/// <summary>
		/// Writes the specified matrix to the file at the specified path.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="path">The path of the file that receives the data. If the file already
		/// exists, its contents are overwritten.</param>
		public static void WriteMatrix(Matrix matrix, string path)
		{
			// A null path is rejected here so the failure names "path" rather than surfacing from
			// File.Create.
			if (path == null)
			{
				ThrowException.ArgumentNull("path");
			}
			// File.Create truncates an existing file; the stream is closed when the overload below
			// disposes its writer.
			WriteMatrix(matrix, System.IO.File.Create(path));
		}

		/// <summary>
		/// Writes the specified matrix to the specified stream.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="stream">Stream to which the matrix is written.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="stream"/> is <see langword='null'/> (<see langword='Nothing'/> in Visual Basic).</para>
		/// </exception>
		public static void WriteMatrix(Matrix matrix, System.IO.Stream stream)
		{
			// Checked before wrapping, because BufferedStream would otherwise fail with its own
			// argument name.
			if (stream == null)
			{
				ThrowException.ArgumentNull("stream");
			}
			// We use a BufferedStream to increase performance
			using (StreamWriter writer = new StreamWriter(new System.IO.BufferedStream(stream)))
			{
				// Disposing the StreamWriter flushes the buffer and also closes the caller's
				// stream.
				WriteMatrix(matrix, writer);
			}
		}

		/// <summary>
		/// Writes the specified matrix to the specified writer.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		/// <param name="writer"><see cref="TextWriter"/> to which the matrix is written.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="writer"/> is <see langword='null'/> (<see langword='Nothing'/> in Visual Basic).</para>
		/// </exception>
		public static void WriteMatrix(Matrix matrix, TextWriter writer)
		{
			if (writer == null)
			{
				ThrowException.ArgumentNull("writer");
			}
			// A short-lived writer over the caller's TextWriter; it is not disposed, so the caller
			// keeps ownership and must flush.
			MatrixWriter matrixWriter = new MatrixMarketWriter(writer);
			matrixWriter.WriteMatrix(matrix);
		}
		#endregion

		#region Support for writing MatrixMarketReader files
		/// <summary>
		/// Matches the header line written below, e.g. "%%MatrixMarket matrix array real general",
		/// case-insensitively.
		/// </summary>
		private static Regex reHeader = new Regex(@"%%MatrixMarket +matrix +(coordinate|array) +(real|integer|complex|pattern) +(general|symmetric|skew\-symmetric|hermitian)", RegexOptions.IgnoreCase);

		/// <summary>
		/// Writes the specified matrix.
		/// </summary>
		/// <param name="matrix">The matrix to write.</param>
		public override void WriteMatrix (Matrix matrix)
		{
			TextWriter writer = this.Writer;
			// The header must be the first line; the banner comments and the size line have to
			// follow in this order.
			writer.WriteLine("%%MatrixMarket matrix array real general");
			WriteBanner(writer);
			// Array format: the size line holds only row and column counts, with no nonzero count.
			writer.WriteLine("{0} {1}", matrix.RowCount, matrix.ColumnCount);
			// Array format is column-major, so entries are written column by column, each on its
			// own line.
			foreach (Vector column in matrix.Columns)
			{
				for (int i = 0; i < column.Length; i++)
				{
					// E17 gives enough significant digits that a double read back should equal the
					// value written.
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0:E17}", column.GetValue(i)));
				}
			}
		}

		/// <summary>
		/// Writes the specified complex matrix to the specified text writer.
		/// </summary>
		/// <param name="matrix">The complexmatrix to write.</param>
		public override void WriteComplexMatrix (ComplexMatrix matrix)
		{
			TextWriter writer = this.Writer;
			// Complex array entries carry the real and imaginary parts on one line, separated by a
			// space.
			writer.WriteLine("%%MatrixMarket matrix array complex general");
			WriteBanner(writer);
			writer.WriteLine("{0} {1}", matrix.RowCount, matrix.ColumnCount);
			foreach (ComplexVector column in matrix.Columns)
			{
				for (int i = 0; i < column.Length; i++)
				{
					DoubleComplex value = column.GetValue(i);
					writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0:E17} {1:E17}", value.Re, value.Im));
				}
			}
		}
    
		/// <summary>
		/// Lines starting with '%' are comments in this format and may only appear between the
		/// header and the size line.
		/// </summary>
		private static void WriteBanner(TextWriter writer)
		{
			writer.WriteLine("%Created by Sample Numerical Libraries for .NET");
			writer.WriteLine("%See http://www.numlib-vendor.example");
		}
    
		#endregion
	}
}
