using System;
using System.IO;

using Extreme.Mathematics;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
	/// <summary>
	/// Provides methods for reading a matrix from a data source.
	/// </summary>
	public abstract class MatrixReader : IDisposable
	{
		/// <summary>
		/// The reader is set once by a constructor and cleared on dispose; every ReadMatrix call
		/// reads onward from its current position.
		/// </summary>
		private TextReader reader;
		/// <summary>
		/// True only when this object created the reader from a path or stream; a TextReader passed
		/// in by the caller is never disposed here.
		/// </summary>
		private bool ownsReader;

		#region Constructors
		internal MatrixReader()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/>
		/// class.
		/// </summary>
		/// <param name="reader">The <see cref="TextReader"/> from which matrix
		/// data will be read.</param>
		protected MatrixReader(TextReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			this.reader = reader;
			// A caller-supplied reader is never disposed, so there is nothing for the finalizer to
			// do and it is suppressed.
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/>
		/// class.
		/// </summary>
		/// <param name="path"></param>
		protected MatrixReader(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			if (!File.Exists(path))
				throw new FileNotFoundException(null, path);
			this.ownsReader = true;
			// The file existence check happens first so a missing file is reported with its path
			// before any reader is opened.
			this.reader = new StreamReader(path);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/>
		/// class.
		/// </summary>
		/// <param name="stream">A <see cref="Stream"/> from which matrix
		/// data will be read.</param>
		protected MatrixReader(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			this.ownsReader = true;
			// Wrapping the stream means disposing this object closes the caller's stream as well.
			this.reader = new StreamReader(stream);
		}
		#endregion

		#region Protected properties
		/// <summary>
		/// Gets the underlying <see cref="TextReader"/>.
		/// </summary>
		protected System.IO.TextReader Reader
		{
			get { return reader; }
		}
		#endregion

		#region Public static methods
		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified file.
		/// </summary>
		/// <param name="path">The file path of the matrix data.</param>
		/// <param name="format">The format in which the matrix is stored.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<double> ReadMatrix(
			string path, MatrixStorageFormat format)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			if (!File.Exists(path))
				throw new FileNotFoundException(null, path);
			// The opened stream is closed by the StreamReader in the stream overload once reading
			// ends.
			return ReadMatrix(File.OpenRead(path), format);
		}

		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified stream.
		/// </summary>
		/// <param name="stream">The stream from which matrix data will be read.</param>
		/// <param name="format">The format in which the matrix is stored.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<double> ReadMatrix(
			Stream stream, MatrixStorageFormat format)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			// Disposing the StreamReader closes the stream, so the caller's stream is not usable
			// after reading.
			using (var TextReader = new StreamReader(stream))
				return ReadMatrix(TextReader, format);
		}

		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified text reader.
		/// </summary>
		/// <param name="reader">The text reader from which matrix data will
		/// be read.</param>
		/// <param name="format">The format in which the matrix is stored.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<double> ReadMatrix(
			TextReader reader, MatrixStorageFormat format)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// Any format value without a case leaves this null, which is reported as an
			// out-of-range argument.
			MatrixReader MatrixReader = null;
			switch (format)
			{
				case MatrixStorageFormat.MatrixMarket:
					MatrixReader = new MatrixMarketReader(reader);
					break;
				case MatrixStorageFormat.DelimitedText:
					MatrixReader = new DelimitedTextMatrixReader(reader);
					break;
				case MatrixStorageFormat.FixedWidthText:
					MatrixReader = new FixedWidthMatrixReader(reader);
					break;
			}
			// The reader built here wraps the caller's TextReader without owning it, so it is not
			// disposed.
			if (MatrixReader == null)
				throw new ArgumentOutOfRangeException("format");

			return MatrixReader.ReadMatrix();
		}

		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified file.
		/// </summary>
		/// <param name="path">The file path of the matrix data.</param>
		/// <param name="format">The format in which the matrix is stored.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<Complex<double>> ReadComplexMatrix(
			string path, MatrixStorageFormat format)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			if (!File.Exists(path))
				throw new FileNotFoundException(null, path);
			return ReadComplexMatrix(File.OpenRead(path), format);
		}

		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified stream.
		/// </summary>
		/// <param name="stream">The stream from which matrix data will be read.</param>
		/// <param name="format">The format in which the matrix is stored.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<Complex<double>> ReadComplexMatrix(
			Stream stream, MatrixStorageFormat format)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			using (var TextReader = new StreamReader(stream))
				return ReadComplexMatrix(TextReader, format);
		}

		/// <summary>
		/// Returns a <see cref="Matrix" /> stored in a specified text reader.
		/// </summary>
		/// <param name="format">The format in which the matrix is stored.</param>
		/// <param name="reader">The text reader from which matrix data will
		/// be read.</param>
		/// <returns>
		/// A matrix.
		/// </returns>
		public static Matrix<Complex<double>> ReadComplexMatrix(
			TextReader reader, MatrixStorageFormat format)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			// Same dispatch as ReadMatrix but returns complex values.
			MatrixReader MatrixReader = null;
			switch (format)
			{
				case MatrixStorageFormat.MatrixMarket:
					MatrixReader = new MatrixMarketReader(reader);
					break;
				case MatrixStorageFormat.DelimitedText:
					MatrixReader = new DelimitedTextMatrixReader(reader);
					break;
				case MatrixStorageFormat.FixedWidthText:
					MatrixReader = new FixedWidthMatrixReader(reader);
					break;
			}
			if (MatrixReader == null)
				throw new ArgumentOutOfRangeException("format");

			return MatrixReader.ReadComplexMatrix();
		}
		#endregion

		#region Unmanaged resource handling
		/// <summary>
		/// Overridden by derived classes.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> if the object is
		/// disposing, <see langword="false"/> if it is being finalized.</param>		
		protected virtual void Dispose(bool disposing)
		{
			// The reader is disposed only if this object created it, on both the explicit and the
			// finalizer path.
			if (reader != null)
			{
				if (ownsReader)
					reader.Dispose();
			}
			// The field is cleared only on explicit disposal; later reads through Reader then see
			// null.
			if (disposing)
				reader = null;
		}

		/// <summary>
		/// Performs explict cleanup of the object. 
		/// </summary>
		public void Close()
		{
			this.Dispose(true);
			// After explicit cleanup the finalizer would have nothing left to do.
			GC.SuppressFinalize(this);
		}

		#region IDisposable Members
		void IDisposable.Dispose()
		{
			this.Close();
		}
		#endregion

		/// <summary>
		/// The destructor for the object.
		/// </summary>
		~MatrixReader()
		{
			// Finalization passes false, so the owned reader is still disposed but the field is
			// left as it is.
			this.Dispose(false);
		}		
		#endregion
		
		/// <summary>
		/// Overridden by derived classes to return a matrix of real numbers.
		/// </summary>		
		public abstract Matrix<double> ReadMatrix();

		/// <summary>
		/// Overridden by derived classes to return a matrix of complex numbers.
		/// </summary>
		public abstract Matrix<Complex<double>> ReadComplexMatrix();
	}
}
