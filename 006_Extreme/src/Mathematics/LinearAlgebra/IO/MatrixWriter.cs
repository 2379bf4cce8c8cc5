using System;
using System.IO;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
    /// <summary>
    /// Provides the interface to classes that write matrices to text streams.
    /// </summary>
    /// <remarks>
    /// <para>A matrix writer supports writing of both real and complex matrices.</para>
    /// <para>The <strong>Close</strong> method will cause the underlying source document or stream to
    /// be closed if it was opened by the writer.</para>
    /// </remarks>
    /// <seealso cref="MatrixStorageFormat"/>
    public abstract class MatrixWriter : IDisposable
    {
        /// <summary>
        /// ownsWriter is set only when this class created the writer, so the caller's writers are
        /// never closed here.
        /// </summary>
        TextWriter writer;
        bool ownsWriter;

        /// <summary>
        /// Writes a real matrix to the underlying text stream.
        /// </summary>
        /// <param name="matrix">The matrix to write.</param>
        public abstract void WriteMatrix(Matrix matrix);

        /// <summary>
        /// Writes a complex matrix to the underlying text stream.
        /// </summary>
        /// <param name="matrix">The matrix to write.</param>
        public abstract void WriteComplexMatrix(ComplexMatrix matrix);

        /// <summary>
        /// Initializes a new instance of the MatrixWriter class using the specified
        /// <paramref name="writer"/> as the underlying text writer.
        /// </summary>
        /// <param name="writer">The document to which to write the matrix.</param>
        protected MatrixWriter(TextWriter writer)
        {
            if (writer == null)
                ThrowException.ArgumentNull("writer");

            this.writer = writer;

            // A supplied writer belongs to the caller, so there is nothing for a finalizer to
            // release.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initializes a new instance of the MatrixWriter class using the specified
        /// path as the underlying stream.
        /// </summary>
        /// <param name="path">The path to the document to which to write the matrix.</param>
        /// <remarks>
        /// <para>The underlying document is assumed to be a text document encoded in UTF8.</para>
        /// </remarks>
        protected MatrixWriter(string path)
        {
            if (path == null)
                ThrowException.ArgumentNull("path");

            ownsWriter = true;
            this.writer = new StreamWriter(path);
        }

        /// <summary>
        /// Initializes a new instance of the MatrixWriter class using the specified
        /// stream as the underlying stream.
        /// </summary>
        /// <param name="stream">The stream to which to write the matrix.</param>
        /// <remarks>
        /// <para>The underlying stream is assumed to be a text stream encoded in UTF8.</para>
        /// </remarks>
        protected MatrixWriter(Stream stream)
        {
            if (stream == null)
                ThrowException.ArgumentNull("stream");

            ownsWriter = true;
            this.writer = new StreamWriter(new BufferedStream(stream));
        }

        /// <summary>
        /// Gets the underlying <strong>TextWriter</strong>.
        /// </summary>
        /// <value>
        /// A <strong>TextWriter</strong> object.
        /// </value>
        protected TextWriter Writer
        {
            get { return writer; }
        }

        #region Static methods

        public static void WriteMatrix(Matrix matrix, string path, MatrixStorageFormat format)
        {
            // Check the path
            if (path == null)
                ThrowException.ArgumentNull("path");
            // Create makes the file, or replaces the previous contents of an existing one.
            // The stream is closed once writing finishes, because the StreamWriter in the overload
            // below disposes it.
            WriteMatrix(matrix, File.Create(path), format);
        }

        public static void WriteMatrix(Matrix matrix, Stream stream, MatrixStorageFormat format)
        {
            if (stream == null)
                ThrowException.ArgumentNull("stream");

            // Disposing the StreamWriter flushes the buffered output and closes the caller's
            // stream as well.
            using (StreamWriter streamWriter = new StreamWriter(new BufferedStream(stream)))
            {
                WriteMatrix(matrix, streamWriter, format);
            }
        }

        public static void WriteMatrix(Matrix matrix, TextWriter writer, MatrixStorageFormat format)
        {
            if (writer == null)
                ThrowException.ArgumentNull("writer");

            MatrixWriter matrixWriter = null;
            switch (format)
            {
                case MatrixStorageFormat.MatrixMarket:
                    matrixWriter = new MatrixMarketWriter(writer);
                    break;
                case MatrixStorageFormat.DelimitedText:
                    matrixWriter = new DelimitedTextMatrixWriter(writer);
                    break;
                case MatrixStorageFormat.FixedWidthText:
                    matrixWriter = new FixedWidthMatrixWriter(writer);
                    break;
            }
            // Any format value not listed in the switch is rejected here.
            if (matrixWriter == null)
                ThrowException.ArgumentOutOfRange("format");

            matrixWriter.WriteMatrix(matrix);
        }

        public static void WriteComplexMatrix(ComplexMatrix matrix, string path, MatrixStorageFormat format)
        {
            // Check the path
            if (path == null)
                ThrowException.ArgumentNull("path");

            // Like the real overload this does not require the file to exist; Create creates
            // it or truncates any existing content.
            WriteComplexMatrix(matrix, File.Create(path), format);
        }

        public static void WriteComplexMatrix(ComplexMatrix matrix, Stream stream, MatrixStorageFormat format)
        {
            if (stream == null)
                ThrowException.ArgumentNull("stream");

            using (StreamWriter streamWriter = new StreamWriter(new BufferedStream(stream)))
            {
                WriteComplexMatrix(matrix, streamWriter, format);
            }
        }

        public static void WriteComplexMatrix(ComplexMatrix matrix, TextWriter writer, MatrixStorageFormat format)
        {
            if (writer == null)
                ThrowException.ArgumentNull("writer");

            MatrixWriter matrixWriter = null;
            switch (format)
            {
                case MatrixStorageFormat.MatrixMarket:
                    matrixWriter = new MatrixMarketWriter(writer);
                    break;
                case MatrixStorageFormat.DelimitedText:
                    matrixWriter = new DelimitedTextMatrixWriter(writer);
                    break;
                case MatrixStorageFormat.FixedWidthText:
                    matrixWriter = new FixedWidthMatrixWriter(writer);
                    break;
            }
            if (matrixWriter == null)
                ThrowException.ArgumentOutOfRange("format");

            matrixWriter.WriteComplexMatrix(matrix);
        }

        #endregion

        #region Disposal

        protected virtual void Dispose(bool disposing)
        {
            // An owned writer is closed only on an explicit Close, never from the finalizer. The
            // field is cleared only on an explicit Close.
            if (disposing && writer != null && ownsWriter)
                writer.Close();

            if (disposing)
                writer = null;
        }
        /// <summary>
        /// Closes the underlying stream, and frees any resources associated with the
        /// MatrixWriter.
        /// </summary>
        public void Close()
        {
            Dispose(true);

            // Since the file is closed, the finalizer is unnecessary.
            GC.SuppressFinalize(this);
        }
        void IDisposable.Dispose()
        {
            Close();
        }
        /// <summary>
        /// The finalizer.
        /// </summary>
        ~MatrixWriter()
        {
            Dispose(false);
        }
        #endregion
    }
}
