using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Sparse;
using Extreme.Mathematics.LinearAlgebra.Complex;

namespace Extreme.Mathematics.LinearAlgebra.IO
{
    /// <summary>
    /// Reads a matrix from a stream, file, or text reader in the Matrix Market format.
    /// </summary>
    public class MatrixMarketReader : MatrixReader
    {
        /// <summary>
        /// Intializes a new instance of <see cref="MatrixMarketReader"/>.
        /// </summary>
        /// <param name="reader">The text reader with matrix data.</param>
        public MatrixMarketReader(TextReader reader)
            : base(reader)
        {
        }
        /// <summary>
        /// Intializes a new instance of <see cref="MatrixMarketReader"/>.
        /// </summary>
        /// <param name="path">The path to the file with matrix data.</param>
        public MatrixMarketReader(string path)
            : base(path)
        {
        }
        /// <summary>
        /// Intializes a new instance of <see cref="MatrixMarketReader"/>.
        /// </summary>
        /// <param name="stream">The stream with matrix data.</param>
        public MatrixMarketReader(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Reads a <see cref="Matrix"/> from a file in the Matrix Market format.
        /// </summary>
        /// <param name="path">The path to the file with the matrix data.</param>
        /// <returns>A (sparse) matrix.</returns>
        public static Matrix ReadMatrix(string path)
        {
            if (path == null)
                ThrowException.ArgumentNull("path");
            if (!File.Exists(path))
                throw new FileNotFoundException(null, path);
            return ReadMatrix(File.OpenRead(path));
        }

        /// <summary>
        /// Reads a <see cref="Matrix"/> from a stream in the Matrix Market format.
        /// </summary>
        /// <param name="stream">The stream with the matrix data.</param>
        /// <returns>A (sparse) matrix.</returns>
        public static Matrix ReadMatrix(Stream stream)
        {
            if (stream == null)
                ThrowException.ArgumentNull("stream");
            using (StreamReader reader = new StreamReader(new BufferedStream(stream)))
                return ReadMatrix(reader);
        }

        /// <summary>
        /// Reads a <see cref="Matrix"/> from a tex reader that uses the Matrix Market format.
        /// </summary>
        /// <param name="reader">The text reader with the matrix data.</param>
        /// <returns>A (sparse) matrix.</returns>
        public static Matrix ReadMatrix(TextReader reader)
        {
            if (reader == null)
                ThrowException.ArgumentNull("reader");
            MatrixReader r = new MatrixMarketReader(reader);
            return r.ReadMatrix();
        }

        /// <summary>
        /// Reads the <see cref="Matrix"/> from the underlying text reader.
        /// </summary>
        /// <returns>The matrix that was read.</returns>
        public override Matrix ReadMatrix()
        {
            int rows;
            int cols;
            int count;
            bool readArray;
            MatrixStructure structure;
            MatrixMarketDataType type;
            ReadHeader(out type, out structure, out rows, out cols, out count, out readArray);
            TextReader reader = this.Reader;
            Matrix matrix;
            if (readArray)
            {
                if (structure == MatrixStructure.Symmetric)
                {
                    matrix = new GeneralMatrix(rows, cols);
                }
                else
                    matrix = new GeneralMatrix(rows, cols);
            }
            else
                matrix = new SparseCompressedColumnMatrix(rows, cols, count);

            if (readArray)
                ReadArrayLayout(matrix, reader, structure, rows);
            else
                ReadCoordinateLayout(matrix, reader, structure, type);

            return matrix;
        }

        /// <summary>
        /// Reads the <see cref="ComplexMatrix"/> from the underlying text reader.
        /// </summary>
        /// <returns>The matrix that was read.</returns>
        public override ComplexMatrix ReadComplexMatrix()
        {
            int rows;
            int cols;
            int count;
            bool readArray;
            MatrixStructure structure;
            MatrixMarketDataType type;
            ReadHeader(out type, out structure, out rows, out cols, out count, out readArray);
            TextReader reader = this.Reader;
            ComplexMatrix matrix;
            if (readArray)
            {
                if (structure == MatrixStructure.Symmetric)
                {
                    matrix = new ComplexGeneralMatrix(rows, cols);
                }
                else
                    matrix = new ComplexGeneralMatrix(rows, cols);
            }
            else
                matrix = new ComplexGeneralMatrix(rows, cols);

            if (readArray)
            {
                if (type == MatrixMarketDataType.Pattern)
                    throw new FormatException();
                ReadArrayLayout(matrix, reader, structure, rows);
            }
            else
                ReadCoordinateLayout(matrix, reader, structure, type);

            return matrix;
        }


        #region Private methods

        /// <summary>
        /// Parses the header line and reads the size line.
        /// </summary>
        /// <param name="type">The type of the matrix data.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="rows">The row count.</param>
        /// <param name="cols">The column count.</param>
        /// <param name="count">The number of matrix values listed.</param>
        /// <param name="isArray">true if the matrix is given in aray format.</param>
        private void ReadHeader(out MatrixMarketDataType type, out MatrixStructure structure, out int rows, out int cols, out int count, out bool isArray)
        {
            TextReader reader = this.Reader;
            string s = reader.ReadLine();
            if (s == null || s.Length == 0)
            {
                type = MatrixMarketDataType.Real;
                rows = cols = count = 0;
                isArray = false;
                structure = MatrixStructure.General;
                return;
            }
            s = s.ToLower(CultureInfo.InvariantCulture);

            Match m = reHeader.Match(s);
            if (!m.Success)
                throw new FormatException(Resources.GetString("matrixMarketFormat"));
            isArray = (m.Groups[1].Value[0] & 0x1F) == 1;

            type = MatrixMarketDataType.Real;
            int i = m.Groups[2].Value[0] & 0x1F;
            if (i == 3)
                type = MatrixMarketDataType.Complex;
            if (i == 16)
                type = MatrixMarketDataType.Pattern;

            i = m.Groups[3].Value[0] & 0x1F;
            if (i == 7)      
                structure = MatrixStructure.General;
            else if (i == 8)
                structure = MatrixStructure.Hermitian;
            else
            {
                i = m.Groups[3].Value[1] & 0x1F;
                if (i == 25)
                    structure = MatrixStructure.Symmetric;
                else
                    structure = MatrixStructure.SkewSymmetric;
            }

            if (type == MatrixMarketDataType.Pattern &&
                structure == MatrixStructure.SkewSymmetric)
            {
                throw new FormatException();
            }

            s = reader.ReadLine();
            while (s.StartsWith("%") || s.Length == 0)
            {
                s = reader.ReadLine();
            }
            string l = s.Trim();
            string[] parts = l.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                throw new FormatException();
            count = 0;
            rows = int.Parse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture);
            cols = int.Parse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (rows < 0 || cols < 0)
                throw new FormatException();
            long size = (long)rows * cols;
            if (parts.Length > 2)
            {
                count = int.Parse(parts[2], CultureInfo.InvariantCulture);
                if (count < 0)
                    throw new FormatException();
                count = (int)Math.Min((long)count, size);
            }
            else
                count = (int)Math.Min(size / 17, (long)int.MaxValue);
        }

        /// <summary>
        /// Reads the matrix in the full (column-first) layout.
        /// </summary>
        /// <param name="matrix">The matrix to which to write.</param>
        /// <param name="reader">The TextReader from which to read.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="rows">The number of rows.</param>
        private static void ReadArrayLayout(Matrix matrix, TextReader reader, MatrixStructure structure, int rows)
        {
            string s;
            int row = 0;
            int column = 0;
            if (structure == MatrixStructure.SkewSymmetric)
                row = 1;

            for (s = reader.ReadLine(); s != null; s = reader.ReadLine())
            {
                if (s.Length > 0)
                {
                    double d = double.Parse(s.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture);
                    matrix[row, column] = d;
                    if (structure == MatrixStructure.SkewSymmetric)
                        matrix[column, row] = -d;
                    else if (structure == MatrixStructure.Symmetric)
                        matrix[column, row] = d;
                    row++;
                    if (row == rows)
                    {
                        row = 0;
                        column++;
                        if (structure == MatrixStructure.Symmetric)
                            row = column;
                        else if (structure == MatrixStructure.SkewSymmetric)
                            row = column + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the matrix in the full (column-first) layout.
        /// </summary>
        /// <param name="matrix">The matrix to which to write.</param>
        /// <param name="reader">The TextReader from which to read.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="rows">The number of rows.</param>
        private static void ReadArrayLayout(ComplexMatrix matrix, TextReader reader, MatrixStructure structure, int rows)
        {
            string s;
            int row = 0;
            int column = 0;
            if (structure == MatrixStructure.SkewSymmetric)
                row = 1;

            for (s = reader.ReadLine(); s != null; s = reader.ReadLine())
            {
                if (s.Length > 0)
                {
                    string[] parts = s.Split(spaces, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 2)
                        throw new FormatException();
                    DoubleComplex z = new DoubleComplex(
                        double.Parse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture),
                        double.Parse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture));
                    matrix[row, column] = z;
                    if (structure == MatrixStructure.SkewSymmetric)
                        matrix[column, row] = -z;
                    row++;
                    if (row == rows)
                    {
                        row = 0;
                        column++;
                        if (structure == MatrixStructure.Symmetric)
                            row = column;
                        else if (structure == MatrixStructure.SkewSymmetric)
                            row = column + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the matrix in the coordinate (three-column, triplet or sparse) layout.
        /// </summary>
        /// <param name="matrix">The matrix to which to write.</param>
        /// <param name="reader">The TextReader from which to read.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="type">The data type of the matrix.</param>
        private static void ReadCoordinateLayout(Matrix matrix, TextReader reader, MatrixStructure structure, MatrixMarketDataType type)
        {
            string s;
            for (s = reader.ReadLine(); s != null; s = reader.ReadLine())
            {
                if (s.Length > 0)
                {
                    int p = 0;
                    char c = s[p++];
                    while ((c == ' ' || c == '\t') && p < s.Length)
                        c = s[p++];
                    int row = 0;
                    while (c >= '0' && c <= '9')
                    {
                        row = 10 * row + (c - '0');
                        if (p == s.Length)
                            break;
                        c = s[p++];
                    }
                    while ((c == ' ' || c == '\t') && p < s.Length)
                        c = s[p++];
                    int column = 0;
                    while (c >= '0' && c <= '9')
                    {
                        column = 10 * column + (c - '0');
                        if (p == s.Length)
                            break;
                        c = s[p++];
                    }
                    string v = s.Substring(p - 1);
                    double value = 1.0;
                    if (type != MatrixMarketDataType.Pattern)
                        value = double.Parse(v, NumberStyles.Any, CultureInfo.InvariantCulture);
                    matrix[row - 1, column - 1] = value;
                    if (structure == MatrixStructure.SkewSymmetric)
                        matrix[column - 1, row - 1] = -value;
                    else if (structure == MatrixStructure.Symmetric || structure == MatrixStructure.Hermitian)
                        matrix[column - 1, row - 1] = value;
                }
            }

        }

        /// <summary>
        /// Reads the matrix in the coordinate (three-column, triplet or sparse) layout.
        /// </summary>
        /// <param name="matrix">The matrix to which to write.</param>
        /// <param name="reader">The TextReader from which to read.</param>
        /// <param name="structure">The structure of the matrix.</param>
        /// <param name="type">The data type of the matrix.</param>
        private static void ReadCoordinateLayout(ComplexMatrix matrix, TextReader reader, MatrixStructure structure, MatrixMarketDataType type)
        {
            string s;
            for (s = reader.ReadLine(); s != null; s = reader.ReadLine())
            {
                if (s.Length > 0)
                {
                    int p = 0;
                    char c = s[p++];
                    while ((c == ' ' || c == '\t') && p < s.Length)
                        c = s[p++];
                    int row = 0;
                    while (c >= '0' && c <= '9')
                    {
                        row = 10 * row + (c - '0');
                        if (p == s.Length)
                            break;
                        c = s[p++];
                    }
                    while ((c == ' ' || c == '\t') && p < s.Length)
                        c = s[p++];
                    int column = 0;
                    while (c >= '0' && c <= '9')
                    {
                        column = 10 * column + (c - '0');
                        if (p == s.Length)
                            break;
                        c = s[p++];
                    }
                    string v = s.Substring(p - 1);
                    DoubleComplex value = new DoubleComplex(1.0, 0.0);
                    DoubleComplex conjugate = value;
                    if (type != MatrixMarketDataType.Pattern)
                    {
                        string[] parts = v.Split(spaces, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length != 2)
                            throw new FormatException();
                        value = new DoubleComplex(
                            double.Parse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture),
                            double.Parse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture));
                        conjugate = new DoubleComplex(
                            double.Parse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture),
                            -double.Parse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture));
                    }
                    matrix[row - 1, column - 1] = value;
                    if (structure == MatrixStructure.SkewSymmetric)
                        matrix[column - 1, row - 1] = -value;
                    else if (structure == MatrixStructure.Symmetric)
                        matrix[column - 1, row - 1] = value;
                    else if (structure == MatrixStructure.Hermitian)
                        matrix[column - 1, row - 1] = conjugate;
                }
            }

        }

        private static Regex reHeader = new Regex(
            @"%%MatrixMarket +matrix +(coordinate|array) +(real|integer|complex|pattern) +(general|symmetric|skew\-symmetric|hermitian)",
            RegexOptions.IgnoreCase);
        private static char[] spaces = new char[] { ' ' };

        #endregion
    }
}
