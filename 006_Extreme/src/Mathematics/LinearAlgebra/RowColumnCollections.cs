using System;
using System.Collections;
using System.Collections.Generic;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>The columns of a matrix, each a view of the matrix.</summary>
    public struct ColumnCollection<T> : IEnumerable<Vector<T>>
    {
        readonly Matrix<T> matrix;

        internal ColumnCollection(Matrix<T> matrix) { this.matrix = matrix; }

        public int Count { get { return matrix.ColumnCount; } }

        public Vector<T> this[int index]
        {
            get { return matrix.GetColumn(index); }
            set { value.CopyTo(matrix.GetColumn(index)); }
        }

        public IEnumerator<Vector<T>> GetEnumerator()
        {
            for (int j = 0; j < matrix.ColumnCount; j++) yield return matrix.GetColumn(j);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The rows of a matrix, each a view of the matrix.</summary>
    public struct RowCollection<T> : IEnumerable<Vector<T>>
    {
        readonly Matrix<T> matrix;

        internal RowCollection(Matrix<T> matrix) { this.matrix = matrix; }

        public int Count { get { return matrix.RowCount; } }

        public Vector<T> this[int index]
        {
            get { return matrix.GetRow(index); }
            set { value.CopyTo(matrix.GetRow(index)); }
        }

        public IEnumerator<Vector<T>> GetEnumerator()
        {
            for (int i = 0; i < matrix.RowCount; i++) yield return matrix.GetRow(i);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
