using System;
using System.IO;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
    /// <summary>
    /// Represents a class that writes matrices to a textual encoding.
    /// </summary>
    public abstract class MatrixWriter : IDisposable
    {
        /// <summary>
        /// Writer to which the textual output is sent.
        /// </summary>
        private TextWriter writer;

        /// <summary>
        /// Determines whether the text writer needs to be disposed of
        /// when this class is disposed.
        /// </summary>
        private bool isWriterOwned;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MatrixWriter"/> class.
        /// </summary>
        /// <param name="writer">
        /// <see cref="TextWriter"/> object to which the output is directed.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="writer"/> is <strong>null</strong>.
        /// </exception>
        protected MatrixWriter(TextWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            this.writer = writer;

            // Since we're not creating a new stream, we don't
            // need to close the stream when disposing.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MatrixWriter"/> class.
        /// </summary>
        /// <param name="path">
        /// File to write the output to.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="path"/> is <strong>null</strong>.
        /// </exception>
        protected MatrixWriter(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            // Setting the owned flag makes Dispose close the StreamWriter, which in turn closes
            // the file it opened.
            isWriterOwned = true;
            this.writer = new StreamWriter(path);
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MatrixWriter"/> class.
        /// </summary>
        /// <param name="stream">
        /// Stream to write the output to.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="stream"/> is <strong>null</strong>.
        /// </exception>
        protected MatrixWriter(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            // The writer is owned here too, so closing this MatrixWriter also closes the caller's
            // stream.
            isWriterOwned = true;
            this.writer = new StreamWriter(stream);
        }

        /// <summary>
        /// Serializes a <see cref="Matrix"/> to a file.
        /// </summary>
        /// <param name="path">
        /// <see cref="String"/> that contains the path to the file to write.
        /// </param>
        /// <param name="format">
        /// One of the <see cref="MatrixStorageFormat"/> values that
        /// specifies the format of the data in the file.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="path"/> is <strong>null</strong>.
        /// </exception>
        /// <exception cref="IOException">
        /// The file cannot be written, because it is not
        /// accessible.
        /// </exception>
        public static void WriteMatrix(Matrix<double> matrix, string path, MatrixStorageFormat format)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            // File.Create truncates an existing file. The stream overload wraps it in a
            // StreamWriter inside a using block, so the file is flushed and closed when writing
            // finishes.
            WriteMatrix(matrix, File.Create(path), format);
        }

        /// <summary>
        /// Serializes a <see cref="Matrix"/> to a <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">
        /// Stream to write to.
        /// </param>
        /// <param name="format">
        /// One of the <see cref="MatrixStorageFormat"/> values that
        /// specifies the format of the data in the file.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="stream"/> is <strong>null</strong>.
        /// </exception>
        /// <exception cref="IOException">
        /// The stream cannot be written to.
        /// </exception>
        public static void WriteMatrix(Matrix<double> matrix, Stream stream, MatrixStorageFormat format)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            // Disposing the StreamWriter flushes buffered text and also closes the caller's
            // stream, so the stream cannot be written to after this call returns.
            using (StreamWriter writer = new StreamWriter(stream))
                WriteMatrix(matrix, writer, format);
        }

        /// <summary>
        /// The caller keeps ownership of the writer: nothing here flushes or closes it. The
        /// MatrixWriter built below is not disposed, but it was made from a TextWriter, so it does
        /// not own the writer and its finalizer is already suppressed.
        /// </summary>
        public static void WriteMatrix(Matrix<double> matrix, TextWriter writer, MatrixStorageFormat format)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // Create the object that does the writing:
            MatrixWriter matrixWriter = null;

            // A value outside the three handled formats leaves matrixWriter null and is reported
            // as ArgumentOutOfRangeException. A new format needs a case here and in the matching
            // switch of WriteComplexMatrix.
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
                throw new ArgumentOutOfRangeException("format");

            matrixWriter.WriteMatrix(matrix);
        }

        /// <summary>
        /// Serializes a complex matrix to a file.
        /// </summary>
        /// <param name="path">
        /// <see cref="String"/> that contains the path to the file to write.
        /// </param>
        /// <param name="format">
        /// One of the <see cref="MatrixStorageFormat"/> values that
        /// specifies the format of the data in the file.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="path"/> is <strong>null</strong>.
        /// </exception>
        /// <exception cref="IOException">
        /// The file cannot be written, because it is not
        /// accessible.
        /// </exception>
        public static void WriteComplexMatrix(Matrix<Complex<double>> matrix, string path, MatrixStorageFormat format)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            WriteComplexMatrix(matrix, File.Create(path), format);
        }

        /// <summary>
        /// Serializes a complex matrix to a <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">
        /// Stream to write to.
        /// </param>
        /// <param name="format">
        /// One of the <see cref="MatrixStorageFormat"/> values that
        /// specifies the format of the data in the file.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="stream"/> is <strong>null</strong>.
        /// </exception>
        /// <exception cref="IOException">
        /// The stream cannot be written to.
        /// </exception>
        public static void WriteComplexMatrix(Matrix<Complex<double>> matrix, Stream stream, MatrixStorageFormat format)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            using (StreamWriter writer = new StreamWriter(stream))
                WriteComplexMatrix(matrix, writer, format);
        }

        public static void WriteComplexMatrix(Matrix<Complex<double>> matrix, TextWriter writer, MatrixStorageFormat format)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // Create the object that does the writing:
            MatrixWriter matrixWriter = null;

            // This switch must stay in step with the one in WriteMatrix so that real and complex
            // matrices support the same formats.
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
                throw new ArgumentOutOfRangeException("format");

            matrixWriter.WriteComplexMatrix(matrix);
        }

        /// <summary>
        /// Gets the <see cref="TextWriter"/> used by this
        /// <see cref="MatrixWriter"/> object.
        /// </summary>
        protected TextWriter Writer
        {
            get
            {
                return writer;
            }
        }

        /// <summary>
        /// Closes the <see cref="MatrixWriter"/> object
        /// and the underlying <see cref="TextWriter"/>.
        /// </summary>
        /// <param name="disposing">
        /// Determines whether managed resources should be
        /// disposed of.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // After Close the field is null, so a second Close or Dispose does nothing. The
            // finalizer path (disposing false) leaves the writer alone, since it may already be
            // finalized.
            if (disposing && writer != null)
            {
                // Close the stream if it was opened in the constructor.
                if (this.isWriterOwned)
                    writer.Close();
            }

            // Forget about the writer.
            if (disposing)
                writer = null;
        }

        /// <summary>
        /// Closes the writer for the textual encoding of a matrix.
        /// </summary>
        public void Close()
        {
            // Dispose runs before SuppressFinalize, so if closing throws, the finalizer is still
            // registered.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the writer for the textual encoding of a matrix.
        /// </summary>
        void IDisposable.Dispose()
        {
            Close();
        }

        /// <summary>
        /// Finalizes the <see cref="MatrixWriter"/> object.
        /// </summary>
        ~MatrixWriter()
        {
            // The finalizer runs only for path or stream instances, because the TextWriter
            // constructor suppresses finalization.
            Dispose(false);
        }

        /// <summary>
        /// Implementations write to Writer and must not close it. Ownership is decided by the
        /// constructor that was used.
        /// </summary>
        public abstract void WriteMatrix(Matrix<double> matrix);

        public abstract void WriteComplexMatrix(Matrix<Complex<double>> matrix);
    }

    /// <summary>
    /// Represents an object that can write matrices in the
    /// Matrix Market format.
    /// </summary>
    public class MatrixMarketWriter : MatrixWriter
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MatrixMarketWriter"/> class.
        /// </summary>
        /// <param name="writer">
        /// <see cref="TextWriter"/> object to which the output is directed.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="writer"/> is <strong>null</strong>.
        /// </exception>
        public MatrixMarketWriter(TextWriter writer)
            : base(writer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MatrixMarketWriter"/> class.
        /// </summary>
        /// <param name="path">
        /// File to write the output to.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="path"/> is <strong>null</strong>.
        /// </exception>
        public MatrixMarketWriter(string path)
            : base(path)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="MatrixMarketWriter"/> class.
        /// </summary>
        /// <param name="stream">
        /// Stream to write the output to.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="stream"/> is <strong>null</strong>.
        /// </exception>
        public MatrixMarketWriter(Stream stream)
            : base(stream)
        {
        }

        #region Overridden methods.
        public static void WriteMatrix(Matrix<double> matrix, string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            // Same ownership chain as the base class: the stream overload's using block closes the
            // file created here.
            WriteMatrix(matrix, File.Create(path));
        }

        public static void WriteMatrix(Matrix<double> matrix, Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            // Closes the caller's stream when writing finishes.
            using (StreamWriter writer = new StreamWriter(stream))
                WriteMatrix(matrix, writer);
        }

        public static void WriteMatrix(Matrix<double> matrix, TextWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // Create the object that does the writing:
            MatrixWriter matrixWriter = new MatrixMarketWriter(writer);
            // The writer is neither flushed nor closed here. Callers using their own TextWriter
            // must flush it themselves.
            matrixWriter.WriteMatrix(matrix);
        }

        private static System.Text.RegularExpressions.Regex headerRegex =
            new System.Text.RegularExpressions.Regex(
                @"%%MatrixMarket +matrix +(coordinate|array) +(real|integer|complex|pattern) +(general|symmetric|skew\-symmetric|hermitian)",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        public override void WriteMatrix(Matrix<double> matrix)
        {
            TextWriter writer = Writer;
            // The header must be the first line. "array" means every entry is written densely,
            // including zeros, and "general" means no symmetry is assumed, so all
            // RowCount*ColumnCount values follow.
            writer.WriteLine("%%MatrixMarket matrix array real general");
            // Comment lines start with '%' and must come between the header and the size line.
            // Anything else placed there would be read as the dimensions.
            SafeWriteComments(writer);
            // The size line gives rows first, then columns. A 2x3 matrix writes "2 3" followed by
            // 6 value lines.
            writer.WriteLine("{0} {1}", matrix.RowCount, matrix.ColumnCount);
            // Values are written column by column, as the array layout requires. For a 2x3 matrix
            // the order is (0,0),(1,0),(0,1),(1,1),(0,2),(1,2). Writing rows here would transpose
            // the matrix on reading.
            foreach (Vector<double> column in matrix.Columns)
            {
                for (int i = 0; i < column.Length; i++)
                    writer.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "  {0:E17}", column.GetValue(i)));
            }
        }

        public override void WriteComplexMatrix(Matrix<Complex<double>> matrix)
        {
            TextWriter writer = Writer;
            // "complex" tells readers that each entry line holds two numbers instead of one.
            writer.WriteLine("%%MatrixMarket matrix array complex general");
            SafeWriteComments(writer);
            writer.WriteLine("{0} {1}", matrix.RowCount, matrix.ColumnCount);
            foreach (Vector<Complex<double>> column in matrix.Columns)
            {
                for (int i = 0; i < column.Length; i++)
                {
                    Complex<double> z = column.GetValue(i);
                    // The real part comes first and the imaginary part second, separated by a
                    // space on one line, in the same column-major order as the real case.
                    writer.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "  {0:E17} {1:E17}", z.Re, z.Im));
                }
            }
        }

        /// <summary>
        /// Every line written here must begin with '%' so that readers skip it as a comment.
        /// </summary>
        private static void SafeWriteComments(TextWriter writer)
        {
            writer.WriteLine("%Created by Contoso Numerical Libraries for .NET");
            writer.WriteLine("%See http://www.contoso.example");
        }
        #endregion
    }
}
