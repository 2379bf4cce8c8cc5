using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    /// <summary>The stored entries of a sparse vector: the indexes <c>O[Z..AB)</c> and their <see cref="Values"/>.</summary>
    internal struct NJB<T>
    {
        internal NJB(int[] indexes, T[] values, int start, int end)
        {
            O = indexes;
            Values = values;
            Z = start;
            AB = end;
        }

        internal int[] O { get; }
        internal T[] Values { get; }
        internal int Z { get; }
        internal int AB { get; }
        internal int Count { get { return AB - Z; } }

        /// <summary>Writes the elements into <paramref name="work"/> at their indexes.</summary>
        internal void ScatterTo(T[] work)
        {
            for (int k = Z; k < AB; k++) work[O[k]] = Values[k];
        }
    }

    /// <summary>A vector whose stored entries can be read in place.</summary>
    internal interface LJB<T>
    {
        NJB<T> RF();
    }

    /// <summary>Sorting of index arrays.</summary>
    internal static class CU
    {
        /// <summary>Sorts <paramref name="count"/> elements of <paramref name="keys"/> from <paramref name="start"/> on.</summary>
        internal static void BB(int[] keys, int start, int count)
        {
            Array.Sort(keys, start, count);
        }
    }

    /// <summary>The column ordering of the sparse LU decomposition.</summary>
    internal enum BMB
    {
        /// <summary>The columns in their own order.</summary>
        O,
        /// <summary>The columns with the fewest entries first.</summary>
        Z,
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>Gets whether only the nonzero elements are stored.</summary>
        public virtual bool IsSparse { get { return false; } }

        // ToSparseVector is in Vector.Sparse.cs.
    }

    public static partial class Vector
    {
        /// <summary>A dense vector over <paramref name="length"/> elements of <paramref name="values"/> from <paramref name="offset"/> on, <paramref name="stride"/> apart (a view of the array).</summary>
        public static DenseVector<T> Create<T>(int length, T[] values, int offset, int stride, ArrayMutability mutability)
        {
            return new DenseVector<T>(length, values, offset, stride,
                mutability == ArrayMutability.Immutable ? ArrayAttributes.ReadOnlyDefault : ArrayAttributes.Default);
        }

        /// <summary>A vector whose element i is <c>values[indexes[i]]</c> (a view: it reads and writes <paramref name="values"/>).</summary>
        internal static IndexedVector<T> CreateIndexed<T>(T[] values, int[] indexes, ArrayMutability mutability)
        {
            return new IndexedVector<T>(values, indexes, mutability);
        }
    }

    public abstract partial class Matrix<T>
    {
        /// <summary>Gets the number of elements that are not zero (a sparse matrix: that are stored).</summary>
        public virtual int NonzeroCount
        {
            get
            {
                int count = 0;
                for (int j = 0; j < ColumnCount; j++)
                    for (int i = 0; i < RowCount; i++)
                        if (!Operations<T>.IsZero(GetValue(i, j))) count++;
                return count;
            }
        }

        /// <summary>Solves the transposed system, in <paramref name="rightHandSide"/> when <paramref name="overwrite"/> is true.</summary>
        public Vector<T> SolveTranspose(Vector<T> rightHandSide, bool overwrite)
        {
            return SolveInto(TransposeOperation.Transpose, rightHandSide, overwrite ? rightHandSide : null);
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>A vector whose elements are the elements of an array at a list of positions.</summary>
    internal sealed class IndexedVector<T> : Vector<T>
    {
        readonly T[] values;
        readonly int[] indexes;

        internal IndexedVector(T[] values, int[] indexes, ArrayMutability mutability)
            : base(indexes.Length, mutability == ArrayMutability.Immutable ? ArrayAttributes.ReadOnlyDefault : ArrayAttributes.Default)
        {
            this.values = values;
            this.indexes = indexes;
        }

        public override T GetValue(int index) { return values[indexes[index]]; }

        public override void SetValue(T value, int index)
        {
            if (IsReadOnly) throw new ComponentReadOnlyException();
            values[indexes[index]] = value;
        }
    }

    public sealed partial class SparseVector<T> : LJB<T>
    {
        bool keepExplicitZeros;

        public override bool IsSparse { get { return true; } }

        /// <summary>Gets or sets whether a zero written over a stored element stays stored.</summary>
        internal bool KeepExplicitZeros
        {
            get { return keepExplicitZeros; }
            set { keepExplicitZeros = value; }
        }

        NJB<T> LJB<T>.RF() { return new NJB<T>(indexes, values, 0, count); }

        /// <summary>Stores a value at an index (also a zero), keeping the entries sorted by index.</summary>
        internal void RG(T value, int index) { InsertValue(value, index); }

        /// <summary>Reserves room for <paramref name="capacity"/> stored elements.</summary>
        internal void fto(int capacity)
        {
            if (indexes.Length < capacity)
            {
                Array.Resize(ref indexes, capacity);
                Array.Resize(ref values, capacity);
            }
        }

        /// <summary>Adds an index whose value <see cref="RG(T[])"/> fills in later.</summary>
        internal void TG(int index)
        {
            if (count == indexes.Length) fto(Math.Max(4, 2 * count));
            indexes[count] = index;
            values[count] = Operations<T>.Zero;
            count++;
        }

        /// <summary>
        /// Takes the value of every stored index from <paramref name="work"/>, sets those elements of
        /// <paramref name="work"/> back to zero, and sorts the entries by index.
        /// </summary>
        internal void RG(T[] work)
        {
            for (int k = 0; k < count; k++)
            {
                values[k] = work[indexes[k]];
                work[indexes[k]] = Operations<T>.Zero;
            }
            Array.Sort(indexes, values, 0, count);
        }
    }

    public sealed partial class SparseCompressedColumnMatrix<T> : IResizableMatrix<T>
    {
        /// <summary>A column of the matrix as a sparse vector that reads and writes the matrix.</summary>
        sealed class ColumnView : Vector<T>, LJB<T>
        {
            readonly SparseCompressedColumnMatrix<T> matrix;
            readonly int column;

            internal ColumnView(SparseCompressedColumnMatrix<T> matrix, int column)
                : base(matrix.RowCount, ArrayAttributes.Default | ArrayAttributes.Sparse)
            {
                this.matrix = matrix;
                this.column = column;
            }

            int Start { get { return matrix.columnStarts[column]; } }
            int End { get { return matrix.columnStarts[column + 1]; } }

            public override bool IsSparse { get { return true; } }
            public override int NonzeroCount { get { return End - Start; } }

            public override IEnumerable<IndexValuePair<T>> NonzeroElements
            {
                get { for (int k = Start; k < End; k++) yield return new IndexValuePair<T>(matrix.rowIndexes[k], matrix.values[k]); }
            }

            public override T GetValue(int index) { return matrix.SparseGetValue(index, column); }
            public override void SetValue(T value, int index) { matrix.SparseSetValue(value, index, column); }

            public override T DotProduct(Vector<T> vector)
            {
                if (vector == null) throw new ArgumentNullException("vector");
                if (vector.Length != Length) throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Length);
                T sum = Operations<T>.Zero;
                for (int k = Start; k < End; k++) sum = Operations<T>.Add(sum, Operations<T>.Multiply(matrix.values[k], vector.GetValue(matrix.rowIndexes[k])));
                return sum;
            }

            public NJB<T> RF() { return new NJB<T>(matrix.rowIndexes, matrix.values, Start, End); }
        }

        /// <summary>A whole column is a sparse view of the matrix; any other part is the general element view.</summary>
        public override Vector<T> GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            if ((uint)column >= (uint)ColumnCount || startRow != 0 || endRow != RowCount - 1 || rowStride != 1)
                return base.GetColumn(column, startRow, endRow, rowStride, intent);
            var view = new ColumnView(this, column);
            return intent == Intent.ReadOnlyCopy || intent == Intent.WritableCopy ? view.ToSparseVector() : view;
        }

        /// <summary>Lets the storage hold no more than the stored elements.</summary>
        internal void Compact()
        {
            int n = Math.Max(1, NonzeroCount);
            Array.Resize(ref rowIndexes, n);
            Array.Resize(ref values, n);
        }

        /// <summary>
        /// Rebuilds the matrix as <paramref name="rows"/> x <paramref name="columns"/>: each stored element moves to
        /// (rowMap(i), columnMap(j)), or is dropped where a map gives -1; then <paramref name="added"/> is stored.
        /// </summary>
        void Rebuild(int rows, int columns, Func<int, int> rowMap, Func<int, int> columnMap, IEnumerable<RowColumnValueTriplet<T>> added)
        {
            var entries = new List<RowColumnValueTriplet<T>>();
            for (int j = 0; j < ColumnCount; j++)
            {
                int nj = columnMap(j);
                if (nj < 0 || nj >= columns) continue;
                for (int k = columnStarts[j]; k < columnStarts[j + 1]; k++)
                {
                    int ni = rowMap(rowIndexes[k]);
                    if (ni >= 0 && ni < rows) entries.Add(new RowColumnValueTriplet<T>(ni, nj, values[k]));
                }
            }
            if (added != null) entries.AddRange(added);
            entries.Sort((a, b) => a.Column != b.Column ? a.Column.CompareTo(b.Column) : a.Row.CompareTo(b.Row));
            columnStarts = new int[columns + 1];
            rowIndexes = new int[Math.Max(1, entries.Count)];
            values = new T[rowIndexes.Length];
            for (int k = 0; k < entries.Count; k++)
            {
                rowIndexes[k] = entries[k].Row;
                values[k] = entries[k].Value;
                columnStarts[entries[k].Column + 1]++;
            }
            for (int j = 0; j < columns; j++) columnStarts[j + 1] += columnStarts[j];
            SetDimensions(rows, columns);
            nonzeroCount = entries.Count;
        }

        static IEnumerable<RowColumnValueTriplet<T>> Shifted(Matrix<T> data, int rowOffset, int columnOffset)
        {
            foreach (RowColumnValueTriplet<T> e in data.NonzeroElements)
                yield return new RowColumnValueTriplet<T>(e.Row + rowOffset, e.Column + columnOffset, e.Value);
        }

        static IEnumerable<RowColumnValueTriplet<T>> AsRow(Vector<T> data, int row)
        {
            foreach (IndexValuePair<T> e in data.NonzeroElements) yield return new RowColumnValueTriplet<T>(row, e.Index, e.Value);
        }

        static IEnumerable<RowColumnValueTriplet<T>> AsColumn(Vector<T> data, int column)
        {
            foreach (IndexValuePair<T> e in data.NonzeroElements) yield return new RowColumnValueTriplet<T>(e.Index, column, e.Value);
        }

        void CheckRowData(int columns) { if (columns != ColumnCount) throw new DimensionMismatchException(DimensionType.Column, "data", DimensionType.Column); }
        void CheckColumnData(int rows) { if (rows != RowCount) throw new DimensionMismatchException(DimensionType.Row, "data", DimensionType.Row); }

        public void Resize(int rowCount, int columnCount) { Rebuild(rowCount, columnCount, i => i, j => j, null); }

        public void DeleteRow(int row) { DeleteRows(row, 1); }
        public void DeleteRows(int row, int count)
        {
            Rebuild(RowCount - count, ColumnCount, i => i < row ? i : i >= row + count ? i - count : -1, j => j, null);
        }

        public void DeleteColumn(int column) { DeleteColumns(column, 1); }
        public void DeleteColumns(int column, int count)
        {
            Rebuild(RowCount, ColumnCount - count, i => i, j => j < column ? j : j >= column + count ? j - count : -1, null);
        }

        public void AppendRow() { Resize(RowCount + 1, ColumnCount); }
        public void AppendRow(Vector<T> data) { InsertRow(RowCount, data); }
        public void AppendColumn() { Resize(RowCount, ColumnCount + 1); }
        public void AppendColumn(Vector<T> data) { InsertColumn(ColumnCount, data); }
        public void AppendRows(Matrix<T> data) { InsertRows(RowCount, data); }
        public void AppendColumns(Matrix<T> data) { InsertColumns(ColumnCount, data); }

        public void InsertRow(int index, Vector<T> data)
        {
            CheckRowData(data.Length);
            Rebuild(RowCount + 1, ColumnCount, i => i < index ? i : i + 1, j => j, AsRow(data, index));
        }

        public void InsertColumn(int index, Vector<T> data)
        {
            CheckColumnData(data.Length);
            Rebuild(RowCount, ColumnCount + 1, i => i, j => j < index ? j : j + 1, AsColumn(data, index));
        }

        public void InsertRows(int index, Matrix<T> data)
        {
            CheckRowData(data.ColumnCount);
            int count = data.RowCount;
            Rebuild(RowCount + count, ColumnCount, i => i < index ? i : i + count, j => j, Shifted(data, index, 0));
        }

        public void InsertColumns(int index, Matrix<T> data)
        {
            CheckColumnData(data.RowCount);
            int count = data.ColumnCount;
            Rebuild(RowCount, ColumnCount + count, i => i, j => j < index ? j : j + count, Shifted(data, 0, index));
        }

        public void ReplaceRows(int index, int count, Matrix<T> data)
        {
            CheckRowData(data.ColumnCount);
            int added = data.RowCount - count;
            Rebuild(RowCount + added, ColumnCount, i => i < index ? i : i >= index + count ? i + added : -1, j => j, Shifted(data, index, 0));
        }

        public void ReplaceColumns(int index, int count, Matrix<T> data)
        {
            CheckColumnData(data.RowCount);
            int added = data.ColumnCount - count;
            Rebuild(RowCount, ColumnCount + added, i => i, j => j < index ? j : j >= index + count ? j + added : -1, Shifted(data, 0, index));
        }

        /// <summary>Work storage of the sparse triangular solves: marks and the depth-first search.</summary>
        internal sealed class YIB
        {
            internal readonly int[] Marks, Stack, Positions, Order;
            internal int Stamp;

            internal YIB(int length)
            {
                Marks = new int[length];
                Stack = new int[length];
                Positions = new int[length];
                Order = new int[length];
            }

            internal int NextStamp()
            {
                if (Stamp == int.MaxValue)
                {
                    Array.Clear(Marks, 0, Marks.Length);
                    Stamp = 0;
                }
                return ++Stamp;
            }
        }

        /// <summary>A matrix with the entries of column j at rows <c>rows[j]</c>, sorted by row.</summary>
        internal static SparseCompressedColumnMatrix<T> FromColumns(int rowCount, IList<int>[] rows, IList<T>[] entries)
        {
            int total = 0;
            foreach (IList<int> column in rows) total += column.Count;
            var result = new SparseCompressedColumnMatrix<T>(rowCount, rows.Length, total);
            int k = 0;
            for (int j = 0; j < rows.Length; j++)
            {
                for (int t = 0; t < rows[j].Count; t++, k++)
                {
                    result.rowIndexes[k] = rows[j][t];
                    result.values[k] = entries[j][t];
                }
                result.columnStarts[j + 1] = k;
            }
            result.nonzeroCount = k;
            return result;
        }

        internal void EnsureCapacity(int nonzeroCapacity)
        {
            if (rowIndexes.Length < nonzeroCapacity)
            {
                Array.Resize(ref rowIndexes, nonzeroCapacity);
                Array.Resize(ref values, nonzeroCapacity);
            }
        }

        /// <summary>Removes every stored element.</summary>
        internal new void SG()
        {
            Array.Clear(columnStarts, 0, columnStarts.Length);
            nonzeroCount = 0;
        }

        /// <summary>Stores the entries of <paramref name="column"/> as column <paramref name="j"/>: the columns are filled in order, after <see cref="SG()"/>.</summary>
        internal void RG(int j, LJB<T> column)
        {
            NJB<T> entries = column.RF();
            int start = columnStarts[j], count = entries.Count;
            EnsureCapacity(start + count);
            Array.Copy(entries.O, entries.Z, rowIndexes, start, count);
            Array.Copy(entries.Values, entries.Z, values, start, count);
            for (int k = j + 1; k <= ColumnCount; k++) columnStarts[k] = start + count;
            nonzeroCount = start + count;
        }

        /// <summary>An ordering of the columns for the LU decomposition: the columns with the fewest entries first.</summary>
        internal Permutation GetColumnOrdering()
        {
            int n = ColumnCount;
            var order = new int[n];
            for (int j = 0; j < n; j++) order[j] = j;
            Array.Sort(order, (a, b) =>
            {
                int ca = columnStarts[a + 1] - columnStarts[a], cb = columnStarts[b + 1] - columnStarts[b];
                return ca != cb ? ca.CompareTo(cb) : a.CompareTo(b);
            });
            return new Permutation(order);
        }

        public override LUDecomposition<T> GetLUDecomposition(bool overwriteMatrix)
        {
            if (RowCount != ColumnCount) return base.GetLUDecomposition(overwriteMatrix);
            return new CMB<T>(this, overwriteMatrix);
        }

        static T Magnitude(T value)
        {
            return Operations<T>.Abs(value);
        }

        /// <summary>
        /// The LU decomposition of this square matrix with its columns taken in the order
        /// <paramref name="columnOrder"/>, column by column: row i of L·U is row rowPermutation[i] of
        /// the reordered matrix. L has a unit diagonal. Of the rows whose element times
        /// <paramref name="threshold"/> reaches the largest in the column, the pivot is the one with
        /// the fewest elements. Returns 0, or -1 - k when column k has no pivot (the matrix is singular).
        /// </summary>
        internal int RG(T threshold, Permutation columnOrder, out SparseCompressedColumnMatrix<T> lower,
            out SparseCompressedColumnMatrix<T> upper, out Permutation rowPermutation)
        {
            int n = ColumnCount, status = 0;
            T factor = Magnitude(threshold);
            var rowLength = new int[n];
            for (int k = 0; k < NonzeroCount; k++) rowLength[rowIndexes[k]]++;
            var pivotStep = new int[n];
            for (int i = 0; i < n; i++) pivotStep[i] = -1;
            var pivotRow = new int[n];
            var x = new T[n];
            var mark = new int[n];
            var touched = new List<int>();
            var pending = new SortedSet<int>();
            var lRows = new List<int>[n];
            var lValues = new List<T>[n];
            var uRows = new List<int>[n];
            var uValues = new List<T>[n];
            for (int step = 0; step < n; step++)
            {
                int column = columnOrder[step];
                int stamp = step + 1;
                touched.Clear();
                T columnMax = Operations<T>.Zero;
                for (int p = columnStarts[column]; p < columnStarts[column + 1]; p++)
                {
                    int i = rowIndexes[p];
                    x[i] = values[p];
                    mark[i] = stamp;
                    touched.Add(i);
                    columnMax = Operations<T>.Max(columnMax, Magnitude(values[p]));
                    if (pivotStep[i] >= 0) pending.Add(pivotStep[i]);
                }
                uRows[step] = new List<int>();
                uValues[step] = new List<T>();
                // Eliminate with the earlier columns of L, in the order of their steps.
                while (pending.Count > 0)
                {
                    int j = pending.Min;
                    pending.Remove(j);
                    T xj = x[pivotRow[j]];
                    if (Operations<T>.IsZero(xj)) continue;
                    uRows[step].Add(j);
                    uValues[step].Add(xj);
                    for (int t = 1; t < lRows[j].Count; t++)
                    {
                        int i = lRows[j][t];
                        if (mark[i] != stamp)
                        {
                            mark[i] = stamp;
                            x[i] = Operations<T>.Zero;
                            touched.Add(i);
                            if (pivotStep[i] >= 0) pending.Add(pivotStep[i]);
                        }
                        x[i] = Operations<T>.Subtract(x[i], Operations<T>.Multiply(lValues[j][t], xj));
                    }
                }
                // Choose the pivot among the rows not yet pivoted.
                T max = Operations<T>.Zero;
                foreach (int i in touched)
                    if (pivotStep[i] < 0) max = Operations<T>.Max(max, Magnitude(x[i]));
                int row = -1;
                if (Operations<T>.GreaterThan(max, Operations<T>.Multiply(Operations<T>.FromDouble(Operations<double>.Epsilon * n), columnMax)))
                {
                    foreach (int i in touched)
                    {
                        if (pivotStep[i] >= 0) continue;
                        T a = Magnitude(x[i]);
                        if (Operations<T>.LessThan(Operations<T>.Multiply(a, factor), max) || Operations<T>.IsZero(a)) continue;
                        if (row < 0 || rowLength[i] < rowLength[row] || (rowLength[i] == rowLength[row] && Operations<T>.GreaterThan(a, Magnitude(x[row])))) row = i;
                    }
                }
                if (row < 0)
                {
                    if (status == 0) status = -1 - step;
                    foreach (int i in touched)
                        if (pivotStep[i] < 0 && (row < 0 || Operations<T>.GreaterThan(Magnitude(x[i]), Magnitude(x[row])))) row = i;
                    if (row < 0)
                    {
                        row = 0;
                        while (pivotStep[row] >= 0) row++;
                        if (mark[row] != stamp) { mark[row] = stamp; x[row] = Operations<T>.Zero; touched.Add(row); }
                    }
                }
                T pivot = x[row];
                pivotStep[row] = step;
                pivotRow[step] = row;
                uRows[step].Add(step);
                uValues[step].Add(pivot);
                lRows[step] = new List<int> { row };
                lValues[step] = new List<T> { Operations<T>.One };
                if (!Operations<T>.IsZero(pivot))
                    foreach (int i in touched)
                        if (pivotStep[i] < 0 && !Operations<T>.IsZero(x[i]))
                        {
                            lRows[step].Add(i);
                            lValues[step].Add(Operations<T>.Divide(x[i], pivot));
                        }
                foreach (int i in touched) x[i] = Operations<T>.Zero;
            }
            // L's rows go to the step at which they were pivoted.
            var lowerRows = new IList<int>[n];
            var lowerValues = new IList<T>[n];
            for (int j = 0; j < n; j++)
            {
                int[] rows = new int[lRows[j].Count];
                T[] entries = lValues[j].ToArray();
                for (int t = 0; t < rows.Length; t++) rows[t] = pivotStep[lRows[j][t]];
                Array.Sort(rows, entries);
                lowerRows[j] = rows;
                lowerValues[j] = entries;
            }
            lower = FromColumns(n, lowerRows, lowerValues);
            upper = FromColumns(n, uRows, uValues);
            rowPermutation = new Permutation(pivotRow);
            return status;
        }

        /// <summary>
        /// Solves this triangular system in place in <paramref name="x"/> for a right-hand side whose
        /// nonzero elements are at <paramref name="indexes"/>[0..count): visits only the elements the
        /// solution can reach, and leaves their positions in <paramref name="indexes"/>. Returns their number.
        /// </summary>
        internal int RG(int count, int[] indexes, T[] x, YIB work)
        {
            int n = ColumnCount;
            int stamp = work.NextStamp();
            int[] marks = work.Marks, stack = work.Stack, positions = work.Positions, order = work.Order;
            int top = n;
            for (int s = 0; s < count; s++)
            {
                int start = indexes[s];
                if (marks[start] == stamp) continue;
                int depth = 0;
                stack[depth++] = start;
                marks[start] = stamp;
                positions[start] = columnStarts[start];
                while (depth > 0)
                {
                    int j = stack[depth - 1];
                    bool descended = false;
                    while (positions[j] < columnStarts[j + 1])
                    {
                        int i = rowIndexes[positions[j]++];
                        if (i == j || marks[i] == stamp) continue;
                        marks[i] = stamp;
                        positions[i] = columnStarts[i];
                        stack[depth++] = i;
                        descended = true;
                        break;
                    }
                    if (!descended)
                    {
                        depth--;
                        order[--top] = j;
                    }
                }
            }
            for (int t = top; t < n; t++)
            {
                int j = order[t];
                T xj = x[j];
                int d = Array.BinarySearch(rowIndexes, columnStarts[j], columnStarts[j + 1] - columnStarts[j], j);
                if (d < 0 || Operations<T>.IsZero(values[d])) throw new MatrixSingularException();
                xj = Operations<T>.Divide(xj, values[d]);
                x[j] = xj;
                if (Operations<T>.IsZero(xj)) continue;
                for (int p = columnStarts[j]; p < columnStarts[j + 1]; p++)
                    if (p != d) x[rowIndexes[p]] = Operations<T>.Subtract(x[rowIndexes[p]], Operations<T>.Multiply(values[p], xj));
            }
            Array.Copy(order, top, indexes, 0, n - top);
            return n - top;
        }

        /// <summary>1 when every element is on or below the diagonal, 2 when on or above it, 0 otherwise.</summary>
        int TriangleKind()
        {
            bool lower = true, upper = true;
            for (int j = 0; j < ColumnCount && (lower || upper); j++)
            {
                if (columnStarts[j + 1] == columnStarts[j]) continue;
                if (rowIndexes[columnStarts[j]] < j) lower = false;
                if (rowIndexes[columnStarts[j + 1] - 1] > j) upper = false;
            }
            return lower ? 1 : upper ? 2 : 0;
        }

        /// <summary>A triangular matrix is solved by substitution over its columns; any other goes to the general solve.</summary>
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            int kind = RowCount == ColumnCount ? TriangleKind() : 0;
            if (kind == 0) return base.SolveInto(operation, rightHandSide, result);
            if (rightHandSide == null) throw new ArgumentNullException("rightHandSide");
            if (rightHandSide.Length != RowCount) throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            int n = ColumnCount;
            bool transpose = operation.IsTranspose();
            bool conjugate = operation == TransposeOperation.Conjugate || operation == TransposeOperation.ConjugateTranspose;
            T[] x = rightHandSide.ToArray();
            // Solving with the columns forward (lower) or backward (upper); the transposed system
            // reads each column as a row of the transpose, in the other direction.
            bool forward = (kind == 1) != transpose;
            for (int step = 0; step < n; step++)
            {
                int j = forward ? step : n - 1 - step;
                int d = Array.BinarySearch(rowIndexes, columnStarts[j], columnStarts[j + 1] - columnStarts[j], j);
                if (d < 0 || Operations<T>.IsZero(values[d])) throw new MatrixSingularException();
                T diagonal = conjugate ? Operations<T>.Conjugate(values[d]) : values[d];
                if (transpose)
                {
                    T s = x[j];
                    for (int p = columnStarts[j]; p < columnStarts[j + 1]; p++)
                        if (p != d) s = Operations<T>.Subtract(s, Operations<T>.Multiply(conjugate ? Operations<T>.Conjugate(values[p]) : values[p], x[rowIndexes[p]]));
                    x[j] = Operations<T>.Divide(s, diagonal);
                }
                else
                {
                    T xj = Operations<T>.Divide(x[j], diagonal);
                    x[j] = xj;
                    for (int p = columnStarts[j]; p < columnStarts[j + 1]; p++)
                        if (p != d) x[rowIndexes[p]] = Operations<T>.Subtract(x[rowIndexes[p]], Operations<T>.Multiply(conjugate ? Operations<T>.Conjugate(values[p]) : values[p], xj));
                }
            }
            if (result == null) result = new DenseVector<T>(n);
            for (int i = 0; i < n; i++) result.SetValue(x[i], i);
            return result;
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal static partial class LinearAlgebraOperations
    {
        /// <summary>
        /// The plane rotation (c, s) that turns (a, b) into (r, 0) with r = hypot(a, b): a becomes r.
        /// </summary>
        public static void CreateGivensRotation<T>(ref T a, ref T b, ref T c, ref T s)
        {
            if (Operations<T>.IsZero(b))
            {
                c = Operations<T>.One;
                s = Operations<T>.Zero;
                return;
            }
            T r = Operations<T>.Hypot(a, b);
            c = Operations<T>.Divide(a, r);
            s = Operations<T>.Divide(b, r);
            a = r;
        }

        /// <summary>Applies the plane rotation (c, s) to the pairs (x[i], y[i]): x[i] = c x[i] + s y[i], y[i] = c y[i] - s x[i].</summary>
        public static void Rotate<T>(int n, ArraySlice<T> x, ArraySlice<T> y, T c, T s)
        {
            for (int i = 0; i < n; i++)
            {
                T xi = x[i], yi = y[i];
                x[i] = Operations<T>.Add(Operations<T>.Multiply(c, xi), Operations<T>.Multiply(s, yi));
                y[i] = Operations<T>.Subtract(Operations<T>.Multiply(c, yi), Operations<T>.Multiply(s, xi));
            }
        }

        /// <summary>The sum of the magnitudes of the first n elements of x.</summary>
        public static T OneNorm<T>(int n, ArraySlice<T> x)
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < n; i++) sum = Operations<T>.Add(sum, Operations<T>.Abs(x[i]));
            return sum;
        }
    }
}
