using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// The spectrum of a real signal of length n: elements 0 to n/2 are stored, element k above the half is the
    /// conjugate of element n - k.
    /// </summary>
    public sealed class ComplexConjugateSignalVector<T> : Vector<Complex<T>>
    {
        ArraySlice<Complex<T>> storage;
        readonly int halfLength;

        public ComplexConjugateSignalVector(int length)
            : this(length, new DenseVector<Complex<T>>(length / 2 + 1))
        {
        }

        public ComplexConjugateSignalVector(int length, DenseVector<Complex<T>> storage)
            : base(length)
        {
            halfLength = length / 2;
            this.storage = storage.Storage;
        }

        /// <summary>Gets the stored half, from element 0 to element Length/2.</summary>
        public ArraySlice<Complex<T>> OffsetValuesView => storage;

        public override Complex<T> GetValue(int index)
        {
            if (index <= halfLength)
                return storage[index];
            return Complex<T>.Conjugate(storage[Length - index]);
        }

        public override void SetValue(Complex<T> value, int index)
        {
            if (index <= halfLength)
                storage[index] = value;
            else
                storage[Length - index] = Complex<T>.Conjugate(value);
        }
    }

    /// <summary>
    /// The 2-D spectrum of a real signal: columns 0 to ColumnCount/2 are stored (column-major); element (i, j) of a
    /// later column is the conjugate of element ((RowCount - i) mod RowCount, ColumnCount - j).
    /// </summary>
    public sealed class ComplexConjugateSignalMatrix<T> : Matrix<Complex<T>>
    {
        Array2D<Complex<T>> storage;
        readonly int halfLength;

        public ComplexConjugateSignalMatrix(int rowCount, int columnCount)
            : this(rowCount, columnCount, new DenseMatrix<Complex<T>>(rowCount, columnCount / 2 + 1))
        {
        }

        public ComplexConjugateSignalMatrix(int rowCount, int columnCount, DenseMatrix<Complex<T>> storage)
            : base(rowCount, columnCount)
        {
            halfLength = columnCount / 2;
            this.storage = storage.Storage;
        }

        /// <summary>Gets the stored columns, 0 to ColumnCount/2.</summary>
        public Array2D<Complex<T>> InternalMatrix => storage;

        public override Complex<T> GetValue(int row, int column)
        {
            if (column <= halfLength)
                return storage[row, column];
            return Complex<T>.Conjugate(storage[(RowCount - row) % RowCount, ColumnCount - column]);
        }

        public override void SetValue(Complex<T> value, int row, int column)
        {
            if (column <= halfLength)
                storage[row, column] = value;
            else
                storage[(RowCount - row) % RowCount, ColumnCount - column] = Complex<T>.Conjugate(value);
        }

        /// <summary>Writes the full spectrum, both halves, into the given column-major storage.</summary>
        public void MakeFullInPlace(Array2D<Complex<T>> full)
        {
            for (int j = ColumnCount - 1; j >= 0; j--)
                for (int i = 0; i < RowCount; i++)
                    full[i, j] = GetValue(i, j);
        }
    }
}
