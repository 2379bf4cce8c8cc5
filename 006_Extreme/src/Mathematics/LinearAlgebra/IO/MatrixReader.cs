using System;
using System.IO;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
	/// <summary>
	/// Represents an object for reading matrix data from an underlying text stream.
	/// </summary>
	public abstract class MatrixReader
		: IDisposable
	{
		/// <summary>
		/// The reader is closed on dispose only when ownsReader is true, which only the path and
		/// stream constructors set; a caller-supplied TextReader stays open.
		/// </summary>
		TextReader reader;
		bool ownsReader;

		/// <summary>
		/// When implemented in a derived class, reads a
		/// <see cref="Matrix"/> object from the underlying
		/// text reader.
		/// </summary>
		/// <returns>A matrix corresponding to the stored data.</returns>
		public abstract Matrix ReadMatrix();
		/// <summary>
		/// When implemented in a derived class, reads a
		/// <see cref="ComplexMatrix"/> object from the underlying
		/// text reader.
		/// </summary>
		/// <returns>A complex matrix corresponding to the stored data.</returns>
		public abstract ComplexMatrix ReadComplexMatrix();

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/> class.
		/// </summary>
		/// <param name="reader">A <see cref="TextReader"/> that supplies the matrix data.</param>
		protected MatrixReader(TextReader reader)
		{
			if (reader == null)
				ThrowException.ArgumentNull("reader");

			this.reader = reader;
			// A wrapped caller reader owns nothing here, so the finalizer is suppressed at once;
			// the path and stream constructors keep it so an undisposed reader is still closed.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/> class
		/// that will read from a text file located at the path given as an argument.
		/// </summary>
		/// <param name="path">The pathname of the file to read.</param>
		protected MatrixReader(string path)
		{
			if (path == null)
				ThrowException.ArgumentNull("path");

			// The file is checked up front so a missing path raises FileNotFoundException naming
			// the path before any reader is built.
			if (!File.Exists(path))
				throw new FileNotFoundException(null, path);

			ownsReader = true;
			reader = new StreamReader(path);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MatrixReader"/> class
		/// based on an underlying <see cref="Stream"/> of matrix data.
		/// </summary>
		/// <param name="stream"></param>
		protected MatrixReader(Stream stream)
		{
			if (stream == null)
				ThrowException.ArgumentNull("stream");

			ownsReader = true;
			// The stream is buffered and wrapped, and this instance owns the wrapper, so closing
			// this reader also closes the caller's stream.
			reader = new StreamReader(new BufferedStream(stream));
		}

		/// <summary>
		/// Gets the underlying <see cref="TextReader"/>.
		/// </summary>
		/// <value>Returns the underlying text reader.</value>
		protected TextReader Reader
		{
			get { return reader; }
		}

		/// <summary>
		/// Reads a <see cref="Matrix"/> from an underlying text file stored in the specified
		/// <paramref name="format"/>.
		/// </summary>
		/// <param name="path">The pathname of the location of the matrix.</param>
		/// This function can read matrices in the following storage formats:
		/// <list type="bullet">
		/// <item>MatrixMarket. Details of this format can be found at 
		/// http://math.nist.gov/MatrixMarket/formats.html.</item>
		/// <item>Comma delimited text</item>
		/// <item>Tab delimited text</item>
		/// </list>
		/// <returns>A <see cref="Matrix"/> containing the stored data.</returns>
		public static Matrix ReadMatrix(string path, MatrixStorageFormat format)
		{
			if (path == null)
				ThrowException.ArgumentNull("path");

			if (!File.Exists(path))
				throw new FileNotFoundException(null, path);

			// The opened file stream is passed on and gets closed when the stream overload
			// disposes its StreamReader.
			return ReadMatrix(File.OpenRead(path), format);
		}
		/// <summary>
		/// Reads a <see cref="Matrix"/> from the specified
		/// <paramref name="stream"/> stored in the specified
		/// <paramref name="format"/>.
		/// </summary>
		/// <param name="stream">A <see cref="Stream"/> containing the matrix.</param>
		/// This function can read matrices in the following storage formats:
		/// <list type="bullet">
		/// <item>MatrixMarket. Details of this format can be found at 
		/// http://math.nist.gov/MatrixMarket/formats.html.</item>
		/// <item>Comma delimited text</item>
		/// <item>Tab delimited text</item>
		/// </list>
		/// <returns>A <see cref="Matrix"/> containing the stored data.</returns>
		public static Matrix ReadMatrix(Stream stream, MatrixStorageFormat format)
		{
			if (stream == null)
				ThrowException.ArgumentNull("stream");

			// Disposing this StreamReader closes the buffered stream and with it the caller's
			// stream, so the stream cannot be read again after this call.
			using (var textReader = new StreamReader(new BufferedStream(stream)))
			{
				return ReadMatrix(textReader, format);
			}
		}
		/// <summary>
		/// Reads a <see cref="Matrix"/> from the specified
		/// <paramref name="reader"/> stored in the specified
		/// <paramref name="format"/>.
		/// </summary>
		/// <param name="reader">A <see cref="TextReader"/> containing the matrix.</param>
		/// This function can read matrices in the following storage formats:
		/// <list type="bullet">
		/// <item>MatrixMarket. Details of this format can be found at 
		/// http://math.nist.gov/MatrixMarket/formats.html.</item>
		/// <item>Comma delimited text</item>
		/// <item>Tab delimited text</item>
		/// </list>
		/// <returns>A <see cref="Matrix"/> containing the stored data.</returns>
		public static Matrix ReadMatrix(
			TextReader reader,
			MatrixStorageFormat format)
		{
			if (reader == null)
				ThrowException.ArgumentNull("reader");

			MatrixReader instance = null;
			// Any format without a case leaves instance null and is reported as an out-of-range
			// format argument.
			switch (format)
			{
				case MatrixStorageFormat.MatrixMarket:
					instance = new MatrixMarketReader(reader);
					break;

				case MatrixStorageFormat.DelimitedText:
					instance = new DelimitedTextMatrixReader(reader);
					break;

				case MatrixStorageFormat.FixedWidthText:
					instance = new FixedWidthMatrixReader(reader);
					break;
			}

			if (instance == null)
				ThrowException.ArgumentOutOfRange("format");

			// The temporary reader wraps the caller's TextReader without owning it, so the reader
			// is left open after the read.
			return instance.ReadMatrix();
		}
		/// <summary>
		/// Reads a <see cref="ComplexMatrix"/> from an underlying text file stored in the specified
		/// <paramref name="format"/>.
		/// </summary>
		/// <param name="path">The pathname of the location of the matrix.</param>
		/// This function can read matrices in the following storage formats:
		/// <list type="bullet">
		/// <item>MatrixMarket. Details of this format can be found at 
		/// http://math.nist.gov/MatrixMarket/formats.html.</item>
		/// <item>Comma delimited text</item>
		/// <item>Tab delimited text</item>
		/// </list>
		/// <returns>A <see cref="ComplexMatrix"/> containing the stored data.</returns>
		public static ComplexMatrix ReadComplexMatrix(string path, MatrixStorageFormat format)
		{
			if (path == null)
				ThrowException.ArgumentNull("path");

			if (!File.Exists(path))
				throw new FileNotFoundException(null, path);

			return ReadComplexMatrix(File.OpenRead(path), format);
		}
		/// <summary>
		/// Reads a <see cref="ComplexMatrix"/> from the specified
		/// <paramref name="stream"/> stored in the specified
		/// <paramref name="format"/>.
		/// </summary>
		/// <param name="stream">A <see cref="Stream"/> containing the matrix.</param>
		/// This function can read matrices in the following storage formats:
		/// <list type="bullet">
		/// <item>MatrixMarket. Details of this format can be found at 
		/// http://math.nist.gov/MatrixMarket/formats.html.</item>
		/// <item>Comma delimited text</item>
		/// <item>Tab delimited text</item>
		/// </list>
		/// <returns>A <see cref="ComplexMatrix"/> containing the stored data.</returns>
		public static ComplexMatrix ReadComplexMatrix(
			Stream stream,
			MatrixStorageFormat format)
		{
			if (stream == null)
				ThrowException.ArgumentNull("stream");

			// As in the real overload, disposing this reader closes the caller's stream.
			using (var textReader = new StreamReader(new BufferedStream(stream)))
			{
				return ReadComplexMatrix(textReader, format);
			}
		}
		/// <summary>
		/// Reads a <see cref="ComplexMatrix"/> from the specified
		/// <paramref name="reader"/> stored in the specified
		/// <paramref name="format"/>.
		/// </summary>
		/// <param name="reader">A <see cref="TextReader"/> containing the matrix.</param>
		/// This function can read matrices in the following storage formats:
		/// <list type="bullet">
		/// <item>MatrixMarket. Details of this format can be found at 
		/// http://math.nist.gov/MatrixMarket/formats.html.</item>
		/// <item>Comma delimited text</item>
		/// <item>Tab delimited text</item>
		/// </list>
		/// <returns>A <see cref="ComplexMatrix"/> containing the stored data.</returns>
		public static ComplexMatrix ReadComplexMatrix(
			TextReader reader,
			MatrixStorageFormat format)
		{
			if (reader == null)
				ThrowException.ArgumentNull("reader");

			MatrixReader instance = null;
			switch (format)
			{
				case MatrixStorageFormat.MatrixMarket:
					instance = new MatrixMarketReader(reader);
					break;

				case MatrixStorageFormat.DelimitedText:
					instance = new DelimitedTextMatrixReader(reader);
					break;

				case MatrixStorageFormat.FixedWidthText:
					instance = new FixedWidthMatrixReader(reader);
					break;
			}

			if (instance == null)
				ThrowException.ArgumentOutOfRange("format");

			return instance.ReadComplexMatrix();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the 
		/// <see cref="MatrixReader"/> object and optionally
		/// releases the managed resources.
		/// </summary>
		/// <param name="disposing">Specifies whether to release both
		/// managed and unmanaged resources. When called from 
		/// the <see cref="Close"/> or <see cref="Dispose()"/> methods,
		/// <paramref name="disposing"/> should be true. When called from
		/// a finalizer, it should be false.</param>
		protected virtual void Dispose(bool disposing)
		{
			// A reader supplied by the caller is never closed here, even when disposing.
			if (reader != null && ownsReader)
				reader.Close();

			// The field is cleared only on an explicit dispose; in a finalizer the reference is
			// simply left behind.
			if (disposing)
				reader = null;
		}
		/// <summary>
		/// Closes the underlying <see cref="TextReader"/>
		/// object and releases any resources associated with it.
		/// </summary>
		public void Close()
		{
			Dispose(true);
			// After an explicit close the finalizer has nothing left to do, so it is suppressed.
			GC.SuppressFinalize(this);
		}

		// Explicit interface implementation for IDisposable. 
		// Simply calls Dispose since it does exactly what we
		// want.
		void IDisposable.Dispose()
		{
			this.Close();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the
		/// <see cref="MatrixReader"/> object.
		/// </summary>
		~MatrixReader()
		{
			Dispose(false);
		}
	}
}
