using System;
using System.Collections.Generic;
using System.Text;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    /// <summary>
    /// The members of <see cref="Matrix{T}"/> that all matrices share: element access, views of
    /// rows, columns and diagonals, copies, products and the dense solvers (LU with partial
    /// pivoting, least squares through Householder QR).
    /// </summary>
    public abstract partial class Matrix<T> : LinearOperator<T>
    {
        ArrayAttributes attributes;

        protected Matrix(int rowCount, int columnCount) : this(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full) { }

        protected Matrix(int rowCount, int columnCount, ArrayAttributes attributes) : base(rowCount, columnCount)
        {
            this.attributes = attributes;
        }

        public ArrayAttributes Attributes { get { return attributes; } protected internal set { attributes = value; } }
        public virtual MatrixElementOrder ElementOrder { get { return MatrixElementOrder.ColumnMajor; } }
        public virtual MatrixStructure Structure { get { return attributes.Structure == 0 ? MatrixStructure.General : attributes.Structure; } }
        public virtual bool IsSparse { get { return false; } }
        public virtual bool IsUnitDiagonal { get { return attributes.IsUnitDiagonal; } }
        public bool IsReadOnly { get { return attributes.IsReadOnly; } }
        public bool IsSquare { get { return RowCount == ColumnCount; } }
        public virtual bool IsUpperTriangular { get { return IsTriangular(true); } }
        public virtual bool IsLowerTriangular { get { return IsTriangular(false); } }

        public virtual bool IsSymmetrical
        {
            get
            {
                if (!IsSquare) return false;
                for (int j = 0; j < ColumnCount; j++)
                    for (int i = j + 1; i < RowCount; i++)
                        if (!Operations<T>.EqualTo(GetValue(i, j), GetValue(j, i))) return false;
                return true;
            }
        }

        /// <summary>Whether each element is the conjugate of its mirror (symmetric for real elements).</summary>
        public virtual bool IsHermitian
        {
            get
            {
                if (!IsSquare) return false;
                if (Structure == MatrixStructure.Hermitian || Operations<T>.IsReal && Structure == MatrixStructure.Symmetric) return true;
                for (int j = 1; j < RowCount; j++)
                    for (int i = 0; i < j; i++)
                        if (!Operations<T>.EqualTo(GetValue(j, i), Operations<T>.Conjugate(GetValue(i, j)))) return false;
                return true;
            }
        }

        bool IsTriangular(bool upper)
        {
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    if ((upper ? i > j : i < j) && !Operations<T>.IsZero(GetValue(i, j))) return false;
            return true;
        }

        public abstract T GetValue(int row, int column);
        public abstract void SetValue(T value, int row, int column);

        public T this[int row, int column]
        {
            get
            {
                if ((uint)row >= (uint)RowCount) throw new ArgumentOutOfRangeException("row");
                if ((uint)column >= (uint)ColumnCount) throw new ArgumentOutOfRangeException("column");
                return GetValue(row, column);
            }
            set
            {
                if ((uint)row >= (uint)RowCount) throw new ArgumentOutOfRangeException("row");
                if ((uint)column >= (uint)ColumnCount) throw new ArgumentOutOfRangeException("column");
                SetValue(value, row, column);
            }
        }

        public virtual bool IsElementWritable(int row, int column) { return !IsReadOnly; }
        public virtual bool TryEnsureWritable(int row, int column) { return IsElementWritable(row, column); }
        public virtual bool TryEnsureWritable(int startRow, int endRow, int startColumn, int endColumn) { return !IsReadOnly; }
        public virtual void CloneData() { }
        public virtual void BeginUpdate() { }
        public virtual void EndUpdate() { }

        // Views

        public Vector<T> GetColumn(int column) { return GetColumn(column, 0, RowCount - 1, 1, Intent.WritableView); }
        public Vector<T> GetColumn(int column, int startRow, int endRow) { return GetColumn(column, startRow, endRow, 1, Intent.WritableView); }
        public Vector<T> GetColumn(int column, Intent intent) { return GetColumn(column, 0, RowCount - 1, 1, intent); }

        public virtual Vector<T> GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            if ((uint)column >= (uint)ColumnCount) throw new ArgumentOutOfRangeException("column");
            int length = Math.Max(0, (endRow - startRow) / rowStride + 1);
            Vector<T> view = new ElementView(this, startRow, column, rowStride, 0, length);
            return IsCopy(intent) ? view.ToDenseVector() : view;
        }

        public Vector<T> GetRow(int row) { return GetRow(row, 0, ColumnCount - 1, 1, Intent.WritableView); }
        public Vector<T> GetRow(int row, int startColumn, int endColumn) { return GetRow(row, startColumn, endColumn, 1, Intent.WritableView); }
        public Vector<T> GetRow(int row, Intent intent) { return GetRow(row, 0, ColumnCount - 1, 1, intent); }

        public virtual Vector<T> GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            if ((uint)row >= (uint)RowCount) throw new ArgumentOutOfRangeException("row");
            int length = Math.Max(0, (endColumn - startColumn) / columnStride + 1);
            Vector<T> view = new ElementView(this, row, startColumn, 0, columnStride, length);
            return IsCopy(intent) ? view.ToDenseVector() : view;
        }

        public Vector<T> GetDiagonal() { return GetDiagonal(0, Intent.WritableView); }
        public Vector<T> GetDiagonal(int index) { return GetDiagonal(index, Intent.WritableView); }

        /// <summary>Diagonal <paramref name="index"/>: 0 the main one, positive above it, negative below.</summary>
        public virtual Vector<T> GetDiagonal(int index, Intent intent)
        {
            int row = index < 0 ? -index : 0, column = index > 0 ? index : 0;
            int length = Math.Max(0, Math.Min(RowCount - row, ColumnCount - column));
            Vector<T> view = new ElementView(this, row, column, 1, 1, length);
            return IsCopy(intent) ? view.ToDenseVector() : view;
        }

        static bool IsCopy(Intent intent) { return intent == Intent.ReadOnlyCopy || intent == Intent.WritableCopy; }

        public Matrix<T> SetColumn(int column, Vector<T> values) { values.CopyTo(GetColumn(column)); return this; }
        public Matrix<T> SetRow(int row, Vector<T> values) { values.CopyTo(GetRow(row)); return this; }

        public ColumnCollection<T> Columns { get { return new ColumnCollection<T>(this); } }
        public RowCollection<T> Rows { get { return new RowCollection<T>(this); } }

        public virtual Matrix<T> GetSubmatrix(int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            int rows = Math.Max(0, (endRow - startRow) / rowStride + 1), columns = Math.Max(0, (endColumn - startColumn) / columnStride + 1);
            var result = new DenseMatrix<T>(rows, columns);
            for (int j = 0; j < columns; j++)
                for (int i = 0; i < rows; i++)
                    result.SetValue(GetValue(startRow + i * rowStride, startColumn + j * columnStride), i, j);
            return result;
        }

        public Matrix<T> GetSubmatrix(int startRow, int endRow, int startColumn, int endColumn)
        {
            return GetSubmatrix(startRow, endRow, 1, startColumn, endColumn, 1, Intent.WritableCopy);
        }

        public Matrix<T> GetSubmatrix(Range rows, Range columns)
        {
            rows = rows == Range.All ? new Range(0, RowCount - 1) : rows;
            columns = columns == Range.All ? new Range(0, ColumnCount - 1) : columns;
            return GetSubmatrix(rows.StartIndex, rows.EndIndex, Math.Max(1, rows.Stride), columns.StartIndex, columns.EndIndex, Math.Max(1, columns.Stride), Intent.WritableCopy);
        }

        // Copies

        public T[] ToArray() { return ToArray(MatrixElementOrder.ColumnMajor); }

        public virtual T[] ToArray(MatrixElementOrder elementOrder)
        {
            T[] result = new T[RowCount * ColumnCount];
            bool rowMajor = elementOrder == MatrixElementOrder.RowMajor;
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    result[rowMajor ? i * ColumnCount + j : i + j * RowCount] = GetValue(i, j);
            return result;
        }

        public T[,] ToArray2D()
        {
            T[,] result = new T[RowCount, ColumnCount];
            // Read through ToArray: a decomposition's implicit factor gives its elements only there.
            T[] values = ToArray(MatrixElementOrder.ColumnMajor);
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    result[i, j] = values[i + j * RowCount];
            return result;
        }

        public Matrix<T> CopyTo(Matrix<T> destination) { return CopyTo(destination, TransposeOperation.None); }

        public virtual Matrix<T> CopyTo(Matrix<T> destination, TransposeOperation operation)
        {
            if (destination == null) throw new ArgumentNullException("destination");
            bool transposed = operation == TransposeOperation.Transpose || operation == TransposeOperation.ConjugateTranspose;
            bool conjugate = operation == TransposeOperation.Conjugate || operation == TransposeOperation.ConjugateTranspose;
            T[] values = ToArray(MatrixElementOrder.ColumnMajor);
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                {
                    T value = values[i + j * RowCount];
                    if (conjugate) value = Operations<T>.Conjugate(value);
                    if (transposed) destination.SetValue(value, j, i); else destination.SetValue(value, i, j);
                }
            return destination;
        }

        public DenseMatrix<T> ToDenseMatrix()
        {
            var result = new DenseMatrix<T>(RowCount, ColumnCount);
            CopyTo(result);
            return result;
        }

        /// <summary>This matrix when it is dense, otherwise a dense copy.</summary>
        public virtual DenseMatrix<T> AsDenseMatrix() { return ToDenseMatrix(); }

        public virtual Matrix<T> Clone() { return ToDenseMatrix(); }

        /// <summary>Copies into <paramref name="destination"/>, or into a new matrix when it is null.</summary>
        public Matrix<T> CopyToOrClone(Matrix<T> destination) { return destination == null ? Clone() : CopyTo(destination); }
        public Matrix<T> CopyToOrClone(Matrix<T> destination, CloningMethod method) { return CopyToOrClone(destination); }

        /// <summary>Reorders the rows: row i becomes the old row permutation[i].</summary>
        public Matrix<T> PermuteRowsInPlace(Permutation permutation)
        {
            for (int j = 0; j < ColumnCount; j++) GetColumn(j).Permute(permutation, false);
            return this;
        }

        public Matrix<T> PermuteRows(Permutation permutation) { return PermuteRowsInPlace(permutation); }

        /// <summary>Throws when the matrix is not square.</summary>
        public void ThrowIfMatrixIfNotSquare() { if (!IsSquare) throw Matrix.NotSquareException(); }

        /// <summary>Reorders the columns: column j becomes the old column permutation[j].</summary>
        public Matrix<T> PermuteColumnsInPlace(Permutation permutation)
        {
            for (int i = 0; i < RowCount; i++) GetRow(i).Permute(permutation, false);
            return this;
        }

        public virtual Matrix<T> Transpose()
        {
            var result = new DenseMatrix<T>(ColumnCount, RowCount);
            return CopyTo(result, TransposeOperation.Transpose);
        }

        public virtual Matrix<T> ConjugateTranspose()
        {
            var result = new DenseMatrix<T>(ColumnCount, RowCount);
            return CopyTo(result, TransposeOperation.ConjugateTranspose);
        }

        // Arithmetic

        /// <summary>The end of the rows of <paramref name="column"/> that a loop over the elements visits: a symmetric or
        /// Hermitian matrix stores (i, j) and (j, i) once, so only its upper triangle is visited.</summary>
        int StoredRowEnd(int column)
        {
            return Structure == MatrixStructure.Symmetric || Structure == MatrixStructure.Hermitian ? column + 1 : RowCount;
        }

        public virtual Matrix<T> MultiplyInPlace(T factor)
        {
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < StoredRowEnd(j); i++)
                    SetValue(Operations<T>.Multiply(factor, GetValue(i, j)), i, j);
            return this;
        }

        public Matrix<T> AddInPlace(Matrix<T> matrix) { return AddScaledInPlace(Operations<T>.One, matrix); }
        public Matrix<T> SubtractInPlace(Matrix<T> matrix) { return AddScaledInPlace(Operations<T>.MinusOne, matrix); }

        public virtual Matrix<T> AddScaledInPlace(T factor, Matrix<T> matrix)
        {
            RequireSameSize(matrix, "matrix");
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < StoredRowEnd(j); i++)
                    SetValue(Operations<T>.Add(GetValue(i, j), Operations<T>.Multiply(factor, matrix.GetValue(i, j))), i, j);
            return this;
        }

        public Matrix<T> ScaleRowsInPlace(Vector<T> factors) { return Scale(factors, true, false); }
        public Matrix<T> ScaleColumnsInPlace(Vector<T> factors) { return Scale(factors, false, false); }
        public Matrix<T> UnscaleRowsInPlace(Vector<T> factors) { return Scale(factors, true, true); }
        public Matrix<T> UnscaleColumnsInPlace(Vector<T> factors) { return Scale(factors, false, true); }

        Matrix<T> Scale(Vector<T> factors, bool rows, bool divide)
        {
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                {
                    T f = factors.GetValue(rows ? i : j);
                    SetValue(divide ? Operations<T>.Divide(GetValue(i, j), f) : Operations<T>.Multiply(GetValue(i, j), f), i, j);
                }
            return this;
        }

        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            bool transposed = transpose == TransposeOperation.Transpose || transpose == TransposeOperation.ConjugateTranspose;
            bool conjugate = transpose == TransposeOperation.Conjugate || transpose == TransposeOperation.ConjugateTranspose;
            int m = transposed ? ColumnCount : RowCount, n = transposed ? RowCount : ColumnCount;
            T[] x = right.ToArray();
            for (int i = 0; i < m; i++)
            {
                T sum = Operations<T>.Zero;
                for (int k = 0; k < n; k++)
                {
                    T a = transposed ? GetValue(k, i) : GetValue(i, k);
                    if (conjugate) a = Operations<T>.Conjugate(a);
                    sum = Operations<T>.Add(sum, Operations<T>.Multiply(a, x[k]));
                }
                result.SetValue(sum, i);
            }
            return result;
        }

        public Matrix<T> Multiply(Matrix<T> matrix) { return Matrix.Multiply(this, matrix); }

        /// <summary>A copy of <paramref name="matrix"/> that can hold the result of an operation with <paramref name="other"/>:
        /// it keeps the structure only when <paramref name="other"/> has the same one and the diagonal is not fixed to ones.</summary>
        static Matrix<T> CloneFor(Matrix<T> matrix, Matrix<T> other)
        {
            return matrix.Structure == other.Structure && !matrix.IsUnitDiagonal ? matrix.Clone() : matrix.ToDenseMatrix();
        }

        public static Matrix<T> operator +(Matrix<T> left, Matrix<T> right) { return CloneFor(left, right).AddInPlace(right); }
        public static Matrix<T> operator -(Matrix<T> left, Matrix<T> right) { return CloneFor(left, right).SubtractInPlace(right); }
        public static Matrix<T> operator -(Matrix<T> matrix) { return CloneFor(matrix, matrix).MultiplyInPlace(Operations<T>.MinusOne); }
        public static Matrix<T> operator *(T factor, Matrix<T> matrix) { return CloneFor(matrix, matrix).MultiplyInPlace(factor); }
        public static Matrix<T> operator *(Matrix<T> matrix, T factor) { return CloneFor(matrix, matrix).MultiplyInPlace(factor); }
        public static Matrix<T> operator *(Matrix<T> left, Matrix<T> right) { return Matrix.Multiply(left, right); }

        // Norms

        public virtual T OneNorm()
        {
            T max = Operations<T>.Zero;
            for (int j = 0; j < ColumnCount; j++)
            {
                T sum = Operations<T>.Zero;
                for (int i = 0; i < RowCount; i++) sum = Operations<T>.Add(sum, Operations<T>.Abs(GetValue(i, j)));
                if (Operations<T>.GreaterThan(sum, max)) max = sum;
            }
            return max;
        }

        public virtual T InfinityNorm() { return Transpose().OneNorm(); }

        public T FrobeniusNorm()
        {
            T sum = Operations<T>.Zero;
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++) { T a = Operations<T>.Abs(GetValue(i, j)); sum = Operations<T>.Add(sum, Operations<T>.Multiply(a, a)); }
            return Operations<T>.Sqrt(sum);
        }

        // Solvers (dense, managed)

        /// <summary>LU factors of a square matrix with partial pivoting; singular is true when a pivot is zero.</summary>
        internal static T[,] Factor(Matrix<T> matrix, TransposeOperation operation, int[] pivots, out bool singular, out int swaps)
        {
            int n = matrix.RowCount;
            bool transposed = operation == TransposeOperation.Transpose || operation == TransposeOperation.ConjugateTranspose;
            bool conjugate = operation == TransposeOperation.Conjugate || operation == TransposeOperation.ConjugateTranspose;
            T[,] a = new T[n, n];
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    T v = transposed ? matrix.GetValue(j, i) : matrix.GetValue(i, j);
                    a[i, j] = conjugate ? Operations<T>.Conjugate(v) : v;
                }
            singular = false; swaps = 0;
            for (int k = 0; k < n; k++)
            {
                int p = k;
                for (int i = k + 1; i < n; i++)
                    if (Operations<T>.GreaterThan(Operations<T>.Abs(a[i, k]), Operations<T>.Abs(a[p, k]))) p = i;
                pivots[k] = p;
                if (p != k)
                {
                    swaps++;
                    for (int j = 0; j < n; j++) { T t = a[k, j]; a[k, j] = a[p, j]; a[p, j] = t; }
                }
                if (Operations<T>.IsZero(a[k, k])) { singular = true; continue; }
                for (int i = k + 1; i < n; i++)
                {
                    a[i, k] = Operations<T>.Divide(a[i, k], a[k, k]);
                    for (int j = k + 1; j < n; j++)
                        a[i, j] = Operations<T>.Subtract(a[i, j], Operations<T>.Multiply(a[i, k], a[k, j]));
                }
            }
            return a;
        }

        internal static void LUSolve(T[,] a, int[] pivots, T[] b)
        {
            int n = pivots.Length;
            for (int k = 0; k < n; k++) if (pivots[k] != k) { T t = b[k]; b[k] = b[pivots[k]]; b[pivots[k]] = t; }
            for (int i = 0; i < n; i++)
                for (int k = 0; k < i; k++) b[i] = Operations<T>.Subtract(b[i], Operations<T>.Multiply(a[i, k], b[k]));
            for (int i = n - 1; i >= 0; i--)
            {
                for (int k = i + 1; k < n; k++) b[i] = Operations<T>.Subtract(b[i], Operations<T>.Multiply(a[i, k], b[k]));
                b[i] = Operations<T>.Divide(b[i], a[i, i]);
            }
        }

        public LUDecomposition<T> GetLUDecomposition() { return GetLUDecomposition(false); }
        public CholeskyDecomposition<T> GetCholeskyDecomposition() { return GetCholeskyDecomposition(false); }

        /// <summary>The Cholesky decomposition A = L L^H of this symmetric (Hermitian) positive definite matrix.</summary>
        public virtual CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
        {
            if (!IsSquare) throw Matrix.NotSquareException();
            return new ManagedCholeskyDecomposition<T>(this, overwriteMatrix);
        }

        /// <summary>
        /// The LU decomposition P A = L U of this square matrix, computed with partial pivoting
        /// (L has a unit diagonal; the column permutation is the identity).
        /// </summary>
        public virtual LUDecomposition<T> GetLUDecomposition(bool overwriteMatrix)
        {
            if (!IsSquare) throw Matrix.NotSquareException();
            if (ProviderDecompositions.Serves<T>()) return new DenseLUDecomposition<T>(this, overwriteMatrix);
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null) return ProviderDecompositions.Create<LUDecomposition<T>>(typeof(CLB<>), part, this, overwriteMatrix);
            int n = RowCount;
            int[] pivots = new int[n];
            T[,] lu = Factor(this, TransposeOperation.None, pivots, out _, out _);
            int[] rows = new int[n];
            for (int i = 0; i < n; i++) rows[i] = i;
            for (int k = 0; k < n; k++) { int t = rows[k]; rows[k] = rows[pivots[k]]; rows[pivots[k]] = t; }
            var lower = new TriangularMatrix<T>(MatrixTriangle.Lower, n, n, MatrixDiagonal.UnitDiagonal);
            var upper = new TriangularMatrix<T>(MatrixTriangle.Upper, n, n);
            for (int j = 0; j < n; j++)
                for (int i = 0; i < n; i++)
                {
                    if (i > j) lower.SetValue(lu[i, j], i, j);
                    else upper.SetValue(lu[i, j], i, j);
                }
            return LUDecomposition<T>.Create(this, overwriteMatrix, new Permutation(rows), lower, upper, null);
        }

        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            if (rightHandSide == null) throw new ArgumentNullException("rightHandSide");
            if (!IsSquare) throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
            if (rightHandSide.Length != RowCount) throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            int[] pivots = new int[RowCount];
            T[,] lu = Factor(this, operation, pivots, out bool singular, out _);
            if (singular) throw new MatrixSingularException();
            T[] x = rightHandSide.ToArray();
            LUSolve(lu, pivots, x);
            if (result == null) result = new DenseVector<T>(x.Length);
            for (int i = 0; i < x.Length; i++) result.SetValue(x[i], i);
            return result;
        }

        /// <summary>The least squares solution through Householder QR of this matrix.</summary>
        public override Vector<T> LeastSquaresSolveInto(Vector<T> rightHandSide, Vector<T> result)
        {
            if (rightHandSide == null) throw new ArgumentNullException("rightHandSide");
            if (rightHandSide.Length != RowCount) throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            int m = RowCount, n = ColumnCount;
            T[,] a = ToArray2D();
            T[] b = rightHandSide.ToArray();
            for (int k = 0; k < Math.Min(m, n); k++)
            {
                T norm = Operations<T>.Zero;
                for (int i = k; i < m; i++) { T v = Operations<T>.Abs(a[i, k]); norm = Operations<T>.Add(norm, Operations<T>.Multiply(v, v)); }
                norm = Operations<T>.Sqrt(norm);
                if (Operations<T>.IsZero(norm)) continue;
                T absAkk = Operations<T>.Abs(a[k, k]);
                // alpha = -sign(a[k,k]) * norm, with the phase of a[k,k] for complex numbers.
                T phase = Operations<T>.IsZero(absAkk) ? Operations<T>.One : Operations<T>.Divide(a[k, k], absAkk);
                T alpha = Operations<T>.Negate(Operations<T>.Multiply(phase, norm));
                a[k, k] = Operations<T>.Subtract(a[k, k], alpha);
                T vnorm = Operations<T>.Zero;
                for (int i = k; i < m; i++) { T v = Operations<T>.Abs(a[i, k]); vnorm = Operations<T>.Add(vnorm, Operations<T>.Multiply(v, v)); }
                for (int j = k + 1; j < n; j++) Reflect(a, k, m, vnorm, i => a[i, j], (i, v) => a[i, j] = v);
                Reflect(a, k, m, vnorm, i => b[i], (i, v) => b[i] = v);
                a[k, k] = alpha;
                for (int i = k + 1; i < m; i++) a[i, k] = Operations<T>.Zero;
            }
            T[] x = new T[n];
            for (int i = Math.Min(m, n) - 1; i >= 0; i--)
            {
                T s = b[i];
                for (int j = i + 1; j < n; j++) s = Operations<T>.Subtract(s, Operations<T>.Multiply(a[i, j], x[j]));
                if (Operations<T>.IsZero(a[i, i])) throw new MatrixSingularException();
                x[i] = Operations<T>.Divide(s, a[i, i]);
            }
            if (result == null) result = new DenseVector<T>(n);
            for (int i = 0; i < n; i++) result.SetValue(x[i], i);
            return result;
        }

        // Applies I - 2 v v^H / (v^H v) (v is column k of a from row k on) to the column get/set describes.
        static void Reflect(T[,] a, int k, int m, T vnorm, Func<int, T> get, Action<int, T> set)
        {
            T dot = Operations<T>.Zero;
            for (int i = k; i < m; i++) dot = Operations<T>.Add(dot, Operations<T>.ConjugateMultiply(a[i, k], get(i)));
            T f = Operations<T>.Divide(Operations<T>.Add(dot, dot), vnorm);
            for (int i = k; i < m; i++) set(i, Operations<T>.Subtract(get(i), Operations<T>.Multiply(f, a[i, k])));
        }

        public override T GetDeterminant()
        {
            if (!IsSquare) throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
            int[] pivots = new int[RowCount];
            T[,] lu = Factor(this, TransposeOperation.None, pivots, out bool singular, out int swaps);
            if (singular) return Operations<T>.Zero;
            T det = swaps % 2 == 0 ? Operations<T>.One : Operations<T>.MinusOne;
            for (int i = 0; i < RowCount; i++) det = Operations<T>.Multiply(det, lu[i, i]);
            return det;
        }

        public override Matrix<T> GetInverse(bool overwrite)
        {
            if (!IsSquare) throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
            int n = RowCount;
            int[] pivots = new int[n];
            T[,] lu = Factor(this, TransposeOperation.None, pivots, out bool singular, out _);
            if (singular) throw new MatrixSingularException();
            Matrix<T> result = overwrite ? this : new DenseMatrix<T>(n, n);
            for (int j = 0; j < n; j++)
            {
                T[] e = new T[n];
                for (int i = 0; i < n; i++) e[i] = i == j ? Operations<T>.One : Operations<T>.Zero;
                LUSolve(lu, pivots, e);
                for (int i = 0; i < n; i++) result.SetValue(e[i], i, j);
            }
            return result;
        }

        public override bool IsSingular()
        {
            if (!IsSquare) return true;
            Factor(this, TransposeOperation.None, new int[RowCount], out bool singular, out _);
            return singular;
        }

        /// <summary>The condition number in the one-norm.</summary>
        public override T EstimateConditionNumber()
        {
            if (IsSingular()) return Operations<T>.PositiveInfinity;
            return Operations<T>.Multiply(OneNorm(), GetInverse().OneNorm());
        }

        // Checks used by derived classes

        protected void RequireNonNull() { }

        protected void RequireSameSize(Matrix<T> matrix, string paramName)
        {
            if (matrix == null) throw new ArgumentNullException(paramName);
            if (matrix.RowCount != RowCount) throw new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row);
            if (matrix.ColumnCount != ColumnCount) throw new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column);
        }

        protected void RequireMultiplicationPossible(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            bool transposed = transpose == TransposeOperation.Transpose || transpose == TransposeOperation.ConjugateTranspose;
            if (right == null) throw new ArgumentNullException("right");
            if (right.Length != (transposed ? RowCount : ColumnCount)) throw new DimensionMismatchException(DimensionType.Length, "right", DimensionType.Column);
            if (result != null && result.Length != (transposed ? ColumnCount : RowCount)) throw new DimensionMismatchException(DimensionType.Length, "result", DimensionType.Row);
        }

        // Summaries and equality

        public string Summarize() { return Summarize(SummaryOptions.Descriptives); }

        public virtual string Summarize(SummaryOptions options)
        {
            return string.Format("{0}x{1} {2}", RowCount, ColumnCount, GetType().Name);
        }

        public virtual bool Equals(Matrix<T> other)
        {
            if (ReferenceEquals(other, null) || other.RowCount != RowCount || other.ColumnCount != ColumnCount) return false;
            for (int j = 0; j < ColumnCount; j++)
                for (int i = 0; i < RowCount; i++)
                    if (!Operations<T>.EqualTo(GetValue(i, j), other.GetValue(i, j))) return false;
            return true;
        }

        public override bool Equals(object obj) { return Equals(obj as Matrix<T>); }
        public override int GetHashCode() { return RowCount * 397 ^ ColumnCount; }

        public override string ToString()
        {
            var sb = new StringBuilder("[");
            for (int i = 0; i < RowCount; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(GetRow(i).ToString());
            }
            return sb.Append(']').ToString();
        }

        /// <summary>Elements (row + i * rowStride, column + i * columnStride) of a matrix as a vector.</summary>
        sealed class ElementView : Vector<T>
        {
            readonly Matrix<T> matrix;
            readonly int row, column, rowStride, columnStride;

            public ElementView(Matrix<T> matrix, int row, int column, int rowStride, int columnStride, int length)
                : base(length, matrix.Attributes)
            {
                this.matrix = matrix; this.row = row; this.column = column; this.rowStride = rowStride; this.columnStride = columnStride;
            }

            public override T GetValue(int index) { return matrix.GetValue(row + index * rowStride, column + index * columnStride); }
            public override void SetValue(T value, int index) { matrix.SetValue(value, row + index * rowStride, column + index * columnStride); }
            public override bool IsElementWritable(int index) { return matrix.IsElementWritable(row + index * rowStride, column + index * columnStride); }
        }
    }
}
