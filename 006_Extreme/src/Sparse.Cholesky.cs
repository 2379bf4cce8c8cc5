using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    /// <summary>
    /// The nonzero structure of a sparse matrix by columns: the row indexes of column j are
    /// <c>RowIndices[ColumnStarts[j] .. ColumnEnds[j])</c>, sorted.
    /// </summary>
    internal sealed class SparseStructure
    {
        internal SparseStructure(int[] columnStarts, int[] columnEnds, int[] rowIndices)
        {
            ColumnStarts = columnStarts;
            ColumnEnds = columnEnds;
            RowIndices = rowIndices;
        }

        internal int[] ColumnStarts { get; }
        internal int[] ColumnEnds { get; }
        internal int[] RowIndices { get; }

        /// <summary>The structure of columns with <paramref name="counts"/> elements each, their rows still to be filled in.</summary>
        internal static SparseStructure O(int[] counts)
        {
            var starts = new int[counts.Length + 1];
            for (int j = 0; j < counts.Length; j++) starts[j + 1] = starts[j] + counts[j];
            var ends = new int[counts.Length];
            Array.Copy(starts, 1, ends, 0, counts.Length);
            return new SparseStructure(starts, ends, new int[starts[counts.Length]]);
        }

        static SparseStructure FromColumns(List<int>[] columns)
        {
            var counts = new int[columns.Length];
            for (int j = 0; j < columns.Length; j++) counts[j] = columns[j].Count;
            SparseStructure result = O(counts);
            for (int j = 0; j < columns.Length; j++)
            {
                columns[j].Sort();
                columns[j].CopyTo(result.RowIndices, result.ColumnStarts[j]);
            }
            return result;
        }

        static List<int>[] NewColumns(int count)
        {
            var columns = new List<int>[count];
            for (int j = 0; j < count; j++) columns[j] = new List<int>();
            return columns;
        }

        /// <summary>The structure of the transpose of this <paramref name="rowCount"/> x <paramref name="columnCount"/> matrix.</summary>
        internal SparseStructure ftt(int rowCount, int columnCount)
        {
            List<int>[] columns = NewColumns(rowCount);
            for (int j = 0; j < columnCount; j++)
                for (int k = ColumnStarts[j]; k < ColumnEnds[j]; k++) columns[RowIndices[k]].Add(j);
            return FromColumns(columns);
        }

        /// <summary>
        /// The upper triangle of the symmetric permutation P A Pᵀ of this symmetric n x n structure,
        /// read from its upper triangle: element (i, j) goes to (inverse[i], inverse[j]).
        /// </summary>
        internal SparseStructure ftu(int n, Permutation inverse)
        {
            List<int>[] columns = NewColumns(n);
            for (int j = 0; j < n; j++)
                for (int k = ColumnStarts[j]; k < ColumnEnds[j]; k++)
                {
                    int i = RowIndices[k];
                    if (i > j) continue;
                    int pi = inverse[i], pj = inverse[j];
                    columns[Math.Max(pi, pj)].Add(Math.Min(pi, pj));
                }
            return FromColumns(columns);
        }
    }

    /// <summary>The stored elements of a sparse matrix: its structure and values (the matrix's own arrays).</summary>
    internal sealed class GJB<T>
    {
        internal readonly SparseStructure aze;
        internal readonly T[] azf;
        readonly MatrixTriangle triangle;

        internal GJB(SparseStructure structure, T[] values, MatrixTriangle triangle)
        {
            aze = structure;
            azf = values;
            this.triangle = triangle;
        }

        /// <summary>Gets the elements of column j.</summary>
        internal NJB<T> O(int j) { return new NJB<T>(aze.RowIndices, azf, aze.ColumnStarts[j], aze.ColumnEnds[j]); }

        /// <summary>
        /// The upper triangle of the symmetric permutation P A Pᵀ of this symmetric n x n matrix: element
        /// (i, j) goes to (inverse[i], inverse[j]), conjugated when it crosses the diagonal. A matrix kept in its
        /// lower triangle is read from there.
        /// </summary>
        internal GJB<T> O(int n, Permutation inverse)
        {
            var rows = new List<KeyValuePair<int, T>>[n];
            for (int j = 0; j < n; j++) rows[j] = new List<KeyValuePair<int, T>>();
            for (int j = 0; j < n; j++)
                for (int k = aze.ColumnStarts[j]; k < aze.ColumnEnds[j]; k++)
                {
                    int i = aze.RowIndices[k];
                    if (triangle == MatrixTriangle.Lower ? i < j : i > j) continue;
                    int pi = inverse[i], pj = inverse[j];
                    rows[Math.Max(pi, pj)].Add(new KeyValuePair<int, T>(Math.Min(pi, pj), pi > pj ? Operations<T>.Conjugate(azf[k]) : azf[k]));
                }
            var counts = new int[n];
            for (int j = 0; j < n; j++) counts[j] = rows[j].Count;
            SparseStructure structure = SparseStructure.O(counts);
            var values = new T[structure.RowIndices.Length];
            for (int j = 0; j < n; j++)
            {
                rows[j].Sort((a, b) => a.Key.CompareTo(b.Key));
                int k = structure.ColumnStarts[j];
                foreach (KeyValuePair<int, T> element in rows[j])
                {
                    structure.RowIndices[k] = element.Key;
                    values[k++] = element.Value;
                }
            }
            return new GJB<T>(structure, values, MatrixTriangle.Upper);
        }
    }

    internal static partial class WE
    {
        /// <summary>Sets element <paramref name="index"/> of <paramref name="array"/> to <paramref name="value"/> and returns its old value.</summary>
        internal static T Z<T>(T[] array, int index, T value)
        {
            T old = array[index];
            array[index] = value;
            return old;
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public sealed partial class SparseCompressedColumnMatrix<T>
    {
        /// <summary>A matrix of the structure <paramref name="pattern"/> (its arrays become the matrix's), with zero values.</summary>
        internal SparseCompressedColumnMatrix(int rowCount, int columnCount, SparseStructure pattern, Mathematics.MatrixStructure structure,
            MatrixTriangle triangle, MatrixDiagonal diagonal)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Sparse | ArrayAttributes.FromTriangle(triangle, diagonal))
        {
            columnStarts = pattern.ColumnStarts;
            rowIndexes = pattern.RowIndices;
            values = new T[Math.Max(1, rowIndexes.Length)];
            nonzeroCount = columnStarts[columnCount];
        }

        /// <summary>Gets the structure of the stored elements (over the matrix's own arrays).</summary>
        internal SparseStructure SparsityPattern
        {
            get
            {
                var ends = new int[ColumnCount];
                Array.Copy(columnStarts, 1, ends, 0, ColumnCount);
                return new SparseStructure(columnStarts, ends, rowIndexes);
            }
        }

        /// <summary>The stored elements (over the matrix's own arrays).</summary>
        internal GJB<T> RG() { return new GJB<T>(SparsityPattern, values, MatrixTriangle); }

        /// <summary>
        /// An ordering of this symmetric matrix that keeps the Cholesky factor sparse: minimum
        /// degree, each step eliminating the node with the fewest neighbours that remain.
        /// </summary>
        internal Permutation ftn()
        {
            int n = ColumnCount;
            var neighbours = new HashSet<int>[n];
            for (int j = 0; j < n; j++) neighbours[j] = new HashSet<int>();
            for (int j = 0; j < n; j++)
                for (int k = columnStarts[j]; k < columnStarts[j + 1]; k++)
                {
                    int i = rowIndexes[k];
                    if (i == j) continue;
                    neighbours[i].Add(j);
                    neighbours[j].Add(i);
                }
            var order = new int[n];
            var eliminated = new bool[n];
            for (int step = 0; step < n; step++)
            {
                int best = -1;
                for (int j = 0; j < n; j++)
                    if (!eliminated[j] && (best < 0 || neighbours[j].Count < neighbours[best].Count)) best = j;
                order[step] = best;
                eliminated[best] = true;
                var clique = new List<int>(neighbours[best]);
                foreach (int a in clique)
                {
                    neighbours[a].Remove(best);
                    foreach (int b in clique)
                        if (a != b) neighbours[a].Add(b);
                }
                neighbours[best].Clear();
            }
            return new Permutation(order);
        }

        public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
        {
            if (!IsSquare) throw Matrix.NotSquareException();
            return new AMB<T>(this, overwriteMatrix);
        }
    }
}
