/*
 * Represents a dense matrix of any element type whose elements live in one flat array, wrapped by
 * an Array2D that carries the array, a starting offset and a leading dimension. Column-major
 * matrices read storage as [row, column], while row-major ones are marked transposed in Attributes
 * and read storage as [column, row]. Nearly every method therefore branches on IsTransposed to
 * swap row and column roles, dimensions, or the transpose flags handed to the CoreImplementations
 * kernels. Rows, columns, diagonals, submatrices, reshapes and transposes come back as views over
 * the same array, whereas CloneData and ToArray copy it. The IResizableMatrix members grow the
 * array and shift its contents in place, calling CloneData first whenever the offset is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Runtime.Serialization;
using System.Security;
using System.ComponentModel;

using Extreme.Mathematics.Implementation;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.BlockAlgorithms;
using Extreme.Mathematics.Distributed;
using Extreme.Utilities;
using Extreme.Mathematics.Structures;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <remarks/>
	[Serializable]
	public class DenseMatrix<T>
		: Matrix<T>, ICloneable, ISerializable, IResizableMatrix<T>
	{
        /// <summary>
        /// The backing store for every element. The offsets used in GetRow and GetColumn place
        /// element (row, column) of a column-major matrix at Values[Offset + row + column *
        /// LeadingDimension]; a transposed matrix swaps the two indices. Views built from this
        /// matrix wrap the same Values array, so writes through either are visible in both until
        /// CloneData or a resize replaces this field.
        /// </summary>
        Array2D<T> storage;

        #region Constructors

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
        }

        /// <remarks/>
        public DenseMatrix(int rowCount, int columnCount,
            MatrixElementOrder elementOrder)
            : base(rowCount, columnCount, 
            ArrayAttributes.Default | ArrayAttributes.Full | ArrayAttributes.O(elementOrder))
        {
            // Negative sizes are rejected, but zero rows or columns are accepted and give an empty
            // matrix.
            if (rowCount < 0)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < 0)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            // Row-major storage is allocated with its dimensions swapped, so it holds the
            // transpose in column-major form. A 2 by 3 row-major matrix gets a 3 by 2 Array2D and
            // is indexed as storage[column, row].
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                storage = new Array2D<T>(rowCount, columnCount);
            }
            else
            {
                storage = new Array2D<T>(columnCount, rowCount);
            }
        }

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(T[,] values)
            : base(0, 0, ArrayAttributes.Default | ArrayAttributes.Full)
        {
            // The null check comes first because the dimensions are read from the array just
            // below.
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("components");
            }

            // Upper bound plus one is the length of each dimension of a zero-based array. The
            // counts are set here because the base was constructed with zero sizes.
            this.RowCount = values.GetUpperBound(0) + 1;
            this.ColumnCount = values.GetUpperBound(1) + 1;
            this.storage = new Array2D<T>(this.RowCount, this.ColumnCount);
            // Copies the two-dimensional array into packed column-major order. i walks the flat
            // array while k runs down each column j, so element [k, j] lands at j * RowCount + k;
            // a 2 by 2 input {{a, b}, {c, d}} becomes [a, c, b, d].
            int i = 0;
            var components = this.storage.Values;
            for (int j = 0; j < this.ColumnCount; j++)
            {
                for (int k = 0; k < this.RowCount; k++)
                {
                    components[i++] = values[k, j];
                }
            }
        }

        /// <remarks/>
        protected DenseMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base constructor has already restored the dimensions, which the next lines need.
            if (ReferenceEquals(info, null))
            {
                throw new ArgumentNullException("info");
            }

            // Reads back the flat array stored under the same key by GetObjectData and wraps it
            // without copying, at offset 0 with leading dimension RowCount, that is as packed
            // column-major data.
            T[] values = (T[]) info.GetValue("values", typeof(T[]));
            this.storage = new Array2D<T>(values, 0, this.RowCount);
        }

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, T[] values)
            : this(rowCount, columnCount, values, MatrixElementOrder.ColumnMajor)
        {
        }

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, T[] values, bool reuseComponentArray)
            : this(rowCount, columnCount, values, MatrixElementOrder.ColumnMajor, reuseComponentArray)
        {
        }

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, T[] values, MatrixElementOrder elementOrder)
            : this(rowCount, columnCount, values, elementOrder, false)
        {
        }

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, T[] values,
            MatrixElementOrder elementOrder, bool reuseComponentArray)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full | ArrayAttributes.O(elementOrder))
        {
            // All arguments are checked before the array is cloned or wrapped, so a failed call
            // leaves the caller's array untouched.
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }
            if (rowCount < 0)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < 0)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }
            // The product is formed in long so large dimensions cannot overflow int. 50000 by
            // 50000 is 2.5 billion, above int.MaxValue, and would otherwise wrap to a negative
            // number and pass the test. An array longer than needed is accepted, and the matrix
            // never reads its extra elements.
            if (values.Length < ((long) rowCount) * columnCount)
            {
                throw new ArgumentException("The components array does not contain enough elements.");
            }

            // Unless reuse is requested, the caller's array is cloned, so later changes to it do
            // not reach the matrix. With reuse, the matrix and the caller share one array.
            if (!reuseComponentArray)
            {
                values = (T[]) values.Clone();
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // In column-major input each storage column is a matrix column, so the stride
                // between them is RowCount.
                this.storage = new Array2D<T>(values, 0, this.RowCount);
            }
            else
            {
                // In row-major input each storage column is a matrix row, so the stride between
                // them is ColumnCount.
                this.storage = new Array2D<T>(values, 0, this.ColumnCount);
            }
        }

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, T value)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
            // Fills column by column through the vectors yielded by Columns; the value SetValue
            // returns is not used.
            foreach (DenseVector<T> column in this.Columns)
            {
                Vector<T> dummy = column.SetValue(value);
            }
        }

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, Func<int, int, T> filler)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
            // The filler is checked only after the chained constructor has allocated the storage.
            if (ReferenceEquals(filler, null))
            {
                throw new ArgumentNullException("filler");
            }

            // The filler is called exactly once per element, row by row. A filler with side
            // effects therefore sees (0,0), (0,1) and so on before moving to the next row.
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    this.SetValue(filler(i, j), i, j);
                }
            }
        }

        /// <remarks/>
        [Obsolete("Use the corresponding Matrix<T>.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount,
            T[] values, int offset, int stride, MatrixElementOrder elementOrder)
            : base(rowCount, columnCount, ArrayAttributes.Default | ArrayAttributes.Full | ArrayAttributes.O(elementOrder))
        {
            // The caller's array is wrapped as given, without a copy and without checks on its
            // length, the offset, the stride or the dimensions, so the matrix and the caller share
            // it.
            this.storage = new Array2D<T>(values, offset, stride);
        }

        /// <summary>
        /// Wraps an existing Array2D without copying. The element order only sets the transposed
        /// flag, so the storage must already match it: for RowMajor, storage[column, row] must hold
        /// element (row, column).
        /// </summary>
        internal DenseMatrix(int rowCount, int columnCount, Array2D<T> values, 
            MatrixElementOrder elementOrder) 
            : base(rowCount, columnCount,
            ArrayAttributes.Default | ArrayAttributes.Full | ArrayAttributes.O(elementOrder))
        {
            this.storage = values;
        }

        /// <returns/>
        public new static DenseMatrix<T> GetIdentity(int dimension)
        {
            // Starts from a freshly created square matrix and writes One only on the diagonal,
            // leaving every other element as Create produced it.
            DenseMatrix<T> identity = Create(dimension, dimension);
            int offset = identity.Storage.Offset;
            // Walks the diagonal by raw offset, because stepping one row and one column costs 1 +
            // LeadingDimension. For a packed 3 by 3 matrix starting at offset 0, the diagonal sits
            // at 0, 4 and 8.
            for (int i = 0; i < dimension; i++)
            {
                identity.Storage.Values[offset] = Operations<T>.One;
                // Go to next diagonal element.
                offset += 1 + identity.Storage.LeadingDimension;
            }
            return identity;
        }

        #endregion

        #region Properties

        /// <remarks/>
        public override MatrixElementOrder ElementOrder
        {
            get 
            {
                // The element order is not stored separately; it follows from the transposed flag
                // alone, which the constructors, CloneData and Resize set.
                if (!this.Attributes.IsTransposed)
                {
                    return MatrixElementOrder.ColumnMajor;
                }
                else
                {
                    return MatrixElementOrder.RowMajor;
                }
            }
        }

        /// <remarks/>
        public override bool IsSparse
        {
            get
            {
                return false;
            }
        }

        /// <remarks/>
        public override bool CanReshape
        {
            // Reshaping reinterprets the raw array, so it needs column-major storage with no
            // padding between columns. Then all RowCount * ColumnCount elements form one
            // contiguous run starting at Offset.
            get { return storage.LeadingDimension == this.RowCount && !this.Attributes.IsTransposed; }
        }

        #endregion

        #region Methods

        /// <remarks/>
        public override Vector<T> ReshapeAsVector()
        {
            if (!CanReshape)
            {
                throw new InvalidOperationException();
            }

            // The vector wraps the same array slice, so writes through it change the matrix.
            return Vector<T>.Create(this.RowCount * this.ColumnCount, this.Storage.AsArraySlice());
        }

        /// <remarks/>
        public override Matrix<T> Reshape(int rowCount, int columnCount)
        {
            if (!CanReshape)
            {
                throw new InvalidOperationException();
            }

            // Only the total element count must match: a 2 by 6 matrix can become 3 by 4 or 12 by
            // 1, but not 5 by 2.
            if (this.RowCount * this.ColumnCount != rowCount * columnCount)
            {
                throw new DimensionMismatchException();
            }

            // The new matrix shares the array and offset and only changes the leading dimension,
            // so the elements are read again in column-major order. A 2 by 3 matrix stored as [a,
            // b, c, d, e, f] becomes a 3 by 2 matrix with columns [a, b, c] and [d, e, f].
            return Matrix<T>.Create(rowCount, columnCount, new Array2D<T>(storage.Values, storage.Offset, rowCount) , MatrixElementOrder.ColumnMajor);
        }

        /// <remarks/>
        public override bool IsElementWritable(int row, int column)
        {
            // Validates both indices and then always reports true, since every position of a dense
            // matrix is stored.
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            return true;
        }

        /// <remarks/>
        public override T GetValue(int row, int column)
        {
            // No range check is made here; the indices go straight to the Array2D indexer, swapped
            // for transposed storage.
            if (!this.Attributes.IsTransposed)
            {
                return storage[row, column];
            }
            else
            {
                return storage[column, row];
            }
        }

        /// <remarks/>
        public override void SetValue(T value, int row, int column)
        {
            // Mirrors GetValue: transposed storage takes the indices in the order column, row.
            if (!this.Attributes.IsTransposed)
            {
                storage[row, column] = value;
            }
            else
            {
                storage[column, row] = value;
            }
        }

        /// <remarks/>
        public override Matrix<T> SetValue(T value)
        {
            // Array.Clear writes default(T), so it can stand in for writing the value only when
            // both the value and default(T) test as zero.
            if (Operations<T>.IsZero(value) 
                && Operations<T>.IsZero(default(T)))
            {
                // Storage is packed when its leading dimension equals its own row count, which is
                // ColumnCount for transposed storage. Then a single clear covers all RowCount *
                // ColumnCount elements.
                if (storage.LeadingDimension == (this.Attributes.IsTransposed ? this.ColumnCount : this.RowCount))
                {
                    Array.Clear(storage.Values, storage.Offset, this.RowCount * this.ColumnCount);
                }
                else if (!this.Attributes.IsTransposed)
                {
                    // With padding between storage columns, each column is cleared on its own so
                    // padding slots are never touched. Column-major storage has ColumnCount such
                    // columns of RowCount elements.
                    for (int j = 0; j < this.ColumnCount; j++)
                    {
                        Array.Clear(storage.Values, storage.Offset + storage.LeadingDimension * j, this.RowCount);
                    }
                }
                else
                {
                    // For transposed storage each storage column is a matrix row, so there are
                    // RowCount runs of ColumnCount elements.
                    for (int j = 0; j < this.RowCount; j++)
                    {
                        Array.Clear(storage.Values, storage.Offset + storage.LeadingDimension * j, this.ColumnCount);
                    }
                }
            }
            else if (storage.LeadingDimension == (this.Attributes.IsTransposed ? this.ColumnCount : this.RowCount))
            {
                // Packed storage takes a single fill over the flat slice.
                CoreImplementations<T>.VectorFunctions.SetValue(this.RowCount * this.ColumnCount, value, storage.AsArraySlice());
            }
            else
            {
                // Padded storage is filled run by run, by matrix columns when column-major and by
                // matrix rows when transposed, so padding keeps its contents.
                switch (this.Attributes.IsTransposed)
                {
                    case false:
                        for (int j = 0; j < this.ColumnCount; j++)
                        {
                            CoreImplementations<T>.VectorFunctions.SetValue(this.RowCount, value, storage.Column(j));
                        }
                        break;
                    case true:
                        for (int j = 0; j < this.RowCount; j++)
                        {
                            CoreImplementations<T>.VectorFunctions.SetValue(this.ColumnCount, value, storage.Row(j));
                        }
                        break;
                }
            }
            // Returns the same instance so calls can be chained.
            return this;
        }

        /// <remarks/>
        public override Matrix<T> SwapRows(int row1, int row2)
        {
            if (row1 < 0 || row1 >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row1");
            }
            if (row2 < 0 || row2 >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row2");
            }

            // A matrix row is a strided storage row when column-major and a contiguous storage
            // column when transposed. Either way ColumnCount elements are exchanged in place, and
            // views sharing the array see the change.
            if (!this.Attributes.IsTransposed)
            {
                CoreImplementations<T>.LinearAlgebra.Swap(ColumnCount,
                    storage.Row(row1), storage.Row(row2));
            }
            else
            {
                CoreImplementations<T>.LinearAlgebra.Swap(ColumnCount,
                    storage.Column(row1), storage.Column(row2));
            }

            return this;
        }

        /// <remarks/>
        public override Matrix<T> SwapColumns(int column1, int column2)
        {
            if (column1 < 0 || column1 >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column1");
            }
            if (column2 < 0 || column2 >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column2");
            }

            // Mirrors SwapRows: a matrix column is a contiguous storage column when column-major
            // and a strided storage row when transposed, and RowCount elements are exchanged.
            if (!this.Attributes.IsTransposed)
            {
                CoreImplementations<T>.LinearAlgebra.Swap(RowCount,
                    storage.Column(column1), storage.Column(column2));
            }
            else
            {
                CoreImplementations<T>.LinearAlgebra.Swap(RowCount,
                    storage.Row(column1), storage.Row(column2));
            }

            return this;
        }

        /// <remarks/>
        public override Vector<T> GetDiagonal(int index, Intent intent)
        {
            // Index 0 is the main diagonal, positive indexes lie above it and negative ones below.
            // The accepted range is -RowCount < index < ColumnCount, so a 3 by 4 matrix accepts -2
            // through 3.
            if (index <= -this.RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (index >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            bool transposed = this.Attributes.IsTransposed;
            int storageRowCount = transposed ? this.ColumnCount : this.RowCount;
            int storageColumnCount = transposed ? this.RowCount : this.ColumnCount;
            // Storage of a transposed matrix holds its transpose, where a diagonal above the main
            // one appears below it. The index therefore changes sign before the storage offsets
            // are worked out.
            if (transposed)
            {
                index = -index;
            }

            DenseVector<T> result;
            // A diagonal above the main one starts at the top of storage column index and advances
            // by 1 + LeadingDimension. In a 3 by 4 column-major matrix, index 1 starts at Offset +
            // LeadingDimension and has min(3, 4 - 1) = 3 elements.
            if (index > 0)
            {
                result = Vector<T>.Create(
                    Math.Min(storageRowCount, storageColumnCount - index),
                    storage.Values,
                    storage.Offset + index * storage.LeadingDimension,
                    1 + storage.LeadingDimension);
            }
            else
            {
                // A diagonal below the main one starts -index rows down in storage column 0. In a
                // 4 by 3 column-major matrix, index -2 starts at Offset + 2 and has min(4 - 2, 3)
                // = 2 elements.
                result = Vector<T>.Create(
                    Math.Min(storageRowCount + index, storageColumnCount),
                    storage.Values,
                    storage.Offset - index,
                    1 + storage.LeadingDimension);
            }

            // Without the Copy intent the vector is a view over the matrix array, so writing to it
            // changes the diagonal.
            if (intent == Intent.Copy)
            {
                result = (DenseVector<T>)result.Clone();
            }
            return result;
        }

        /// <summary>
        /// Creates a copy of the matrix data that owns the data array.
        /// </summary>
        /// <remarks>
        /// <para>The clone operation creates an independent copy of the matrix 
        /// data. After cloning, the new matrix data is no longer associated with 
        /// the current matrix.</para>
        /// <para>Certain operations may be performed more efficiently on a matrix
        /// with independently owned data. For example, appending a column to a
        /// matrix whose data is obtained from a submatrix operation will require
        /// making a copy of the matrix data. Calling <b>CloneData</b> on
        /// the matrix beforehand will avoid an additional copy operation.</para>
        /// </remarks>
        public override void CloneData()
        {
            // The parameterless form always produces column-major data, so it clears the
            // transposed flag even on a row-major matrix.
            CloneData(MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Creates a copy of the matrix data in the specified element order
        /// that owns the data array.
        /// </summary>
        /// <param name="elementOrder">
        /// The element order of the new data array.
        /// </param>
        /// <remarks>
        /// <para>The clone operation creates an independent copy of the matrix 
        /// data. After cloning, the new matrix data is no longer associated with 
        /// the current matrix.</para>
        /// </remarks>
        public void CloneData(MatrixElementOrder elementOrder)
        {
            int leadingDimension;
            // The new array is packed: exactly RowCount * ColumnCount elements, no padding, offset
            // 0.
            T[] values = new T[RowCount * ColumnCount];
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // Elements are read through the column vectors, which still use the old storage
                // and old transposed flag. The flag changes only after copying; changing it first
                // would make those reads apply the new layout to the old array.
                int i = 0;
                foreach (DenseVector<T> column in this.Columns)
                {
                    for (int j = 0; j < RowCount; j++)
                    {
                        values[i++] = column[j];
                    }
                }
                // The copy is stored in column major order.
                this.Attributes = this.Attributes & ~ArrayAttributes.Transposed;
                leadingDimension = RowCount;
            }
            else
            {
                // The row-major copy walks the rows and writes each one contiguously, so the new
                // array holds the transpose in column-major form.
                int i = 0;
                foreach (DenseVector<T> row in this.Rows)
                {
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        values[i++] = row[j];
                    }
                }
                // The copy is stored in row major order.
                this.Attributes = this.Attributes | ArrayAttributes.Transposed;
                leadingDimension = ColumnCount;
            }
            
            // Replacing the field detaches this matrix from any views or matrices that shared the
            // old array. They keep the old values and no longer see changes made here.
            storage = new Array2D<T>(values, 0, leadingDimension);
        }
        
        /// <remarks/>
        public override T[] ToArray(MatrixElementOrder elementOrder)
        {
            // The result is always a new packed array. For row-major output it is allocated with
            // swapped dimensions, so its storage columns are the matrix rows.
            Array2D<T> result;
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                result = new Array2D<T>(RowCount, ColumnCount);
            }
            else
            {
                result = new Array2D<T>(ColumnCount, RowCount);
            }

            ArrayAttributes strideOrder = ArrayAttributes.O(elementOrder);
            // When the requested order matches how the data is stored, whole storage columns can
            // be block copied. Otherwise the elements must be transposed while copying.
            if (strideOrder.IsTransposed == this.Attributes.IsTransposed)
            {
                int storageRowCount = this.Attributes.IsTransposed ? ColumnCount : RowCount;
                int storageColumnCount = this.Attributes.IsTransposed ? RowCount : ColumnCount;
                // Packed storage is copied in one call whose length is RowCount * ColumnCount.
                if (storage.LeadingDimension == storageRowCount)
                {
                    Array.Copy(storage.Values, storage.Offset, result.Values, 0,
                        result.Values.Length);
                }
                else
                {
                    // Padded storage is copied one storage column at a time, the source advancing
                    // by LeadingDimension and the target by storageRowCount. A 2 by 3 column-major
                    // matrix with leading dimension 4 copies the pairs starting at Offset, Offset
                    // + 4 and Offset + 8 into positions 0, 2 and 4.
                    int rowOffset = storage.Offset;
                    int resultOffset = 0;
                    for (int k = 0; k < storageColumnCount; k++)
                    {
                        Array.Copy(storage.Values, rowOffset, result.Values,
                            resultOffset, storageRowCount);
                        resultOffset += storageRowCount;
                        rowOffset += this.storage.LeadingDimension;
                    }
                }
            }
            else if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // Column-major output from transposed storage: storage column k is matrix row k,
                // of ColumnCount elements, and it is written across result row k.
                for (int k = 0; k < this.RowCount; k++)
                {
                    CoreImplementations<T>.LinearAlgebra.Copy(
                        this.ColumnCount,
                        this.storage.Column(k),
                        result.Row(k));
                }
            }
            else
            {
                // Row-major output from column-major storage: storage column k is matrix column k,
                // of RowCount elements, and it becomes result row k, which is where the transposed
                // result keeps that column.
                for (int k = 0; k < this.ColumnCount; k++)
                {
                    CoreImplementations<T>.LinearAlgebra.Copy(
                        this.RowCount,
                        this.storage.Column(k),
                        result.Row(k));
                }
            }

            return result.Values;
        }

        /// <remarks/>
        public override Matrix<T> CopyTo(Matrix<T> destination, TransposeOperation operation)
        {
            // Only an untransposed copy into a distributed matrix is special-cased; every other
            // destination or operation goes to the base implementation.
            if (operation == TransposeOperation.None && destination is DistributedMatrix<T>)
            {
                DistributedMatrix<T> distMatrix = (DistributedMatrix<T>)destination;
                if (!ReferenceEquals(distMatrix, null))
                {
                    // On the master block the data goes into the local copy and the modified flag
                    // is cleared. On other blocks the matrix is handed to Distribute instead.
                    if (distMatrix.IsMasterBlock)
                    {
                        CopyTo(distMatrix.LocalCopy, operation);
                        distMatrix.IsModified = false;
                    }
                    else
                    {
                        distMatrix.Distribute(this);
                    }
                    return distMatrix;
                }
            }

            return base.CopyTo(destination, operation);
        }

        /// <remarks/>
        public override IEnumerable<T> ColumnwiseComponents
        {
            get 
            {
                // Iterator bodies run lazily, so the array and leading dimension are captured when
                // enumeration starts. If CloneData or a resize later replaces the storage, a
                // running enumeration keeps reading the old array.
                T[] values = storage.Values;
                int leadingDimension = storage.LeadingDimension;
                // Column-major: each column is a contiguous run starting at Offset + j *
                // LeadingDimension.
                if (!this.Attributes.IsTransposed)
                {
                    for (int j = 0; j < this.ColumnCount; j++)
                    {
                        int offset = storage.Offset + j * leadingDimension;
                        for (int i = 0; i < this.RowCount; i++)
                        {
                            yield return values[offset + i];
                        }
                    }
                }
                else
                {
                    // Transposed: matrix column j is storage row j, starting at Offset + j with
                    // elements LeadingDimension apart.
                    for (int j = 0; j < this.ColumnCount; j++)
                    {
                        int offset = storage.Offset + j;
                        for (int i = 0; i < this.RowCount; i++)
                        {
                            yield return values[offset];
                            offset += leadingDimension;
                        }
                    }
                }
            }
        }

        /// <remarks/>
        public override IEnumerable<T> RowwiseComponents
        {
            get 
            {
                // As in ColumnwiseComponents, the array is captured when enumeration starts, not
                // when the property is read.
                T[] values = storage.Values;
                int leadingDimension = storage.LeadingDimension;
                if (!this.Attributes.IsTransposed)
                {
                    // Column-major: a matrix row is spread across storage columns, so consecutive
                    // elements are LeadingDimension apart.
                    for (int i = 0; i < this.RowCount; i++)
                    {
                        int offset = storage.Offset + i;
                        for (int j = 0; j < this.ColumnCount; j++)
                        {
                            yield return values[offset];
                            offset += leadingDimension;
                        }
                    }
                }
                else
                {
                    // Transposed: a matrix row is a contiguous storage column starting at Offset +
                    // i * LeadingDimension.
                    for (int i = 0; i < this.RowCount; i++)
                    {
                        int offset = storage.Offset + i * leadingDimension;
                        for (int j = 0; j < this.ColumnCount; j++)
                        {
                            yield return values[offset + j];
                        }
                    }
                }
            }
        }

        #region VectorEnumerator methods
        #region Non-blocked

        /// <summary>
        /// Yields rows over the half-open range from startRow up to, but not including, endRow,
        /// fetching each row only when the enumerator advances. An empty range yields nothing, and
        /// the parallel partitions below use this for their blocks.
        /// </summary>
        internal IEnumerator<Vector<T>> GetRowEnumerator(
            int startRow, int endRow)
        {
            for (int i = startRow; i < endRow; i++)
            {
                yield return GetRow(i);
            }
        }

        /// <summary>
        /// Column counterpart of the range row enumerator, with the same half-open range and lazy
        /// fetching.
        /// </summary>
        internal IEnumerator<Vector<T>> GetColumnEnumerator(
            int startColumn, int endColumn)
        {
            for (int i = startColumn; i < endColumn; i++)
            {
                yield return GetColumn(i);
            }
        }

        /// <remarks/>
        public override IEnumerator<Vector<T>> GetRowEnumerator(Intent intent)
        {
            // The intent argument is ignored; every row of the matrix is enumerated.
            return GetRowEnumerator(0, this.RowCount);
        }

        /// <remarks/>
        public override IEnumerator<Vector<T>> GetColumnEnumerator(Intent intent)
        {
            return GetColumnEnumerator(0, this.ColumnCount);
        }

        #endregion

        /// <remarks/>
        public override Partitioner<Vector<T>> GetParallelRowEnumerator()
        {
            // The element order passed to the partitioner only chooses between splitting by rows
            // and by columns; it does not describe how the matrix is stored.
            return new RowPartitioner(this, MatrixElementOrder.RowMajor);
        }

        /// <remarks/>
        public override Partitioner<Vector<T>> GetParallelColumnEnumerator()
        {
            // RowPartitioner also serves columns: ColumnMajor here makes it split the column
            // range.
            return new RowPartitioner(this, MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Static partitioner that cuts the row or column range into contiguous blocks of nearly
        /// equal size, one enumerator per block.
        /// </summary>
        class RowPartitioner : Partitioner<Vector<T>>
        {
            DenseMatrix<T> source;
            MatrixElementOrder elementOrder;

            public RowPartitioner(DenseMatrix<T> source, MatrixElementOrder elementOrder)
            {
                this.source = source;
                this.elementOrder = elementOrder;
            }
            /// <summary>
            /// The list returned always has exactly partitionCount enumerators, even when that
            /// exceeds the number of rows or columns.
            /// </summary>
            public override IList<IEnumerator<Vector<T>>> GetPartitions(int partitionCount)
            {
                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    return GetColumnPartitions(partitionCount);
                }
                else
                {
                    return GetRowPartitions(partitionCount);
                }
            }

            IList<IEnumerator<Vector<T>>> GetRowPartitions(int partitionCount)
            {
                var result = new IEnumerator<Vector<T>>[partitionCount];
                // Ceiling division gives the block size: 10 rows over 4 partitions gives 3 per
                // block, that is [0,3), [3,6), [6,9) and [9,10). With 2 rows over 4 partitions the
                // blocks are [0,1), [1,2), [2,2) and [2,2), so trailing partitions are empty. A
                // partitionCount of zero throws DivideByZeroException here.
                var rowsPerPartition = (source.RowCount + partitionCount - 1) / partitionCount;
                var startRow = 0;
                for (int i = 0; i < partitionCount; i++)
                {
                    // Clamping to RowCount keeps the final block inside the matrix and makes later
                    // blocks empty once the rows run out.
                    var endRow = Math.Min(source.RowCount, startRow + rowsPerPartition);
                    result[i] = source.GetRowEnumerator(startRow, endRow);
                    startRow = endRow;
                }
                return result;
            }

            IList<IEnumerator<Vector<T>>> GetColumnPartitions(int partitionCount)
            {
                var result = new IEnumerator<Vector<T>>[partitionCount];
                // Same ceiling division for columns: 7 columns over 3 partitions gives blocks of
                // 3, namely [0,3), [3,6) and [6,7).
                var columnsPerPartition = (source.ColumnCount + partitionCount - 1) / partitionCount;
                var startColumn = 0;
                for (int i = 0; i < partitionCount; i++)
                {
                    var endColumn = Math.Min(source.ColumnCount, startColumn + columnsPerPartition);
                    result[i] = source.GetColumnEnumerator(startColumn, endColumn);
                    startColumn = endColumn;
                }
                return result;
            }
        }
        #endregion

        /// <remarks/>
        public override Vector<T> GetRow(int row, int startColumn, 
            int endColumn, int columnStride, Intent intent)
        {
            // endColumn is inclusive, so both ends must be valid column indexes.
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (startColumn < 0 || startColumn >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("startColumn");
            }
            if (endColumn < 0 || endColumn >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("endColumn");
            }

            // The element count is the inclusive span divided by the stride, plus one. Columns 1
            // to 7 with stride 3 give 6 / 3 + 1 = 3 elements, at columns 1, 4 and 7. With stride
            // 1, an endColumn equal to startColumn - 1 gives an empty vector.
            int elementCount = endColumn - startColumn;
            if (columnStride != 1)
            {
                elementCount /= columnStride;
            }
            elementCount++;

            DenseVector<T> result;
            if (!this.Attributes.IsTransposed)
            {
                // Column-major: consecutive columns of a row are LeadingDimension apart, so the
                // vector stride is LeadingDimension * columnStride, starting at the row in the
                // first requested column.
                result = Vector<T>.Create(elementCount,
                    storage.Values, storage.Offset + row + storage.LeadingDimension * startColumn,
                    storage.LeadingDimension * columnStride);
            }
            else
            {
                // Transposed: the row is contiguous in storage, so the vector stride is just
                // columnStride.
                result = Vector<T>.Create(elementCount,
                    storage.Values, storage.Offset + storage.LeadingDimension * row + startColumn,
                    columnStride);
            }

            // The vector keeps the matching slice of the column labels, so labels stay aligned
            // with elements. The intent is not consulted, and the result is always a view.
            if (this.ColumnIndex != null)
            {
                result.Index = this.ColumnIndex.GetSlice(startColumn, endColumn, columnStride);
            }

            return result;
        }

        /// <remarks/>
        public override Vector<T> GetColumn(int column, int startRow,
            int endRow, int rowStride, Intent intent)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (startRow < 0 || startRow >= RowCount)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }
            if (endRow < 0 || endRow >= RowCount)
            {
                throw new ArgumentOutOfRangeException("endRow");
            }

            // Same counting rule as GetRow: the inclusive span over the stride, plus one.
            int elementCount = endRow - startRow;
            if (rowStride != 1)
            {
                elementCount /= rowStride;
            }
            elementCount++;

            DenseVector<T> result;
            if (!this.Attributes.IsTransposed)
            {
                // Column-major: the column is contiguous, so the stride is rowStride from the
                // start row.
                result = Vector<T>.Create(elementCount,
                    storage.Values, storage.Offset + startRow + storage.LeadingDimension * column,
                    rowStride);
            }
            else
            {
                // Transposed: the column runs across storage columns LeadingDimension apart, so
                // the stride is LeadingDimension times rowStride.
                result = Vector<T>.Create(elementCount,
                    storage.Values, storage.Offset + storage.LeadingDimension * startRow + column,
                    storage.LeadingDimension * rowStride);
            }

            if (this.RowIndex != null)
            {
                result.Index = this.RowIndex.GetSlice(startRow, endRow, rowStride);
            }

            return result;
        }

        /// <remarks/>
        public override Matrix<T> GetSubmatrix(int startRow, int endRow, int rowStride,
            int startColumn, int endColumn, int columnStride, TransposeOperation transposeOperation)
        {
            // A single offset and leading dimension cannot describe a stride along the contiguous
            // direction of storage, so those requests go to the base implementation. Only a stride
            // across storage columns is folded into the view.
            if ((!this.Attributes.IsTransposed && rowStride != 1) || (this.Attributes.IsTransposed && columnStride != 1))
            {
                return base.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);
            }

            int subRowCount = endRow - startRow;
            int subColumnCount = endColumn - startColumn;
            // Both ends are inclusive. When either span is -1, meaning the end lies one before the
            // start, the bounds checks are skipped. This allows an empty range even at the edges,
            // such as startRow = RowCount with endRow = RowCount - 1.
            if (subRowCount != -1 && subColumnCount != -1)
            {
                if (startRow < 0 || startRow >= RowCount)
                {
                    throw new ArgumentOutOfRangeException("startRow");
                }
                if (endRow < 0 || endRow >= RowCount)
                {
                    throw new ArgumentOutOfRangeException("endRow");
                }
                if (startColumn < 0 || startColumn >= ColumnCount)
                {
                    throw new ArgumentOutOfRangeException("startColumn");
                }
                if (endColumn < 0 || endColumn >= ColumnCount)
                {
                    throw new ArgumentOutOfRangeException("endColumn");
                }
            }

            Matrix<T> result;
            if (!this.Attributes.IsTransposed)
            {
                // Column-major view: the offset points at (startRow, startColumn) and the leading
                // dimension is multiplied by columnStride to skip columns. Rows 0 to 2 with
                // columns 0 to 4 by 2 give a 3 by 3 view with leading dimension 2 *
                // LeadingDimension, sharing the array.
                result = Matrix<T>.Create(1 + subRowCount,
                    1 + subColumnCount / columnStride,
                    storage.Values, storage.Offset + startRow + storage.LeadingDimension * startColumn,
                    storage.LeadingDimension * columnStride,
                    MatrixElementOrder.ColumnMajor);

            }
            else
            {
                // Transposed view: the same construction with rows and columns exchanged, built as
                // row-major over the same array.
                result = Matrix<T>.Create(1 + subRowCount / rowStride,
                    1 + subColumnCount,
                    storage.Values, storage.Offset + startRow * storage.LeadingDimension + startColumn,
                    storage.LeadingDimension * rowStride,
                    MatrixElementOrder.RowMajor);
            }

            // The row and column label slices follow the same ranges and strides as the data.
            if (this.ColumnIndex != null)
            {
                result.ColumnIndex = this.ColumnIndex.GetSlice(startColumn, endColumn, columnStride);
            }
            if (this.RowIndex != null)
            {
                result.RowIndex = this.RowIndex.GetSlice(startRow, endRow, rowStride);
            }

            return result;
        }

        /// <remarks/>
		public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
		{
            // An LU decomposition is requested on every call and does the solving; nothing here
            // keeps the factorization between calls.
            return this.GetLUDecomposition().SolveInto(operation, rightHandSide, result);
		}

        /// <remarks/>
		public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
		{
            return this.GetLUDecomposition().SolveInto(operation, rightHandSide, result);
		}

        /// <remarks/>
        public override Matrix<T> Transpose()
		{
            // No data is copied: the result wraps the same storage with swapped dimensions and the
            // opposite element order. A 2 by 3 column-major matrix becomes a 3 by 2 row-major
            // matrix whose storage[column, row] is the original [row, column]. The row and column
            // indexes swap as well, and writes through either matrix show in both.
            return Matrix<T>.Create(this.ColumnCount, this.RowCount, this.storage,
                this.Attributes.IsTransposed ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor)
                .WithMetaData(metaData.WithIndexes(this.ColumnIndex, this.RowIndex));
		}

        /// <summary>
        /// Sorts the rows of the matrix according to the values in the specified column.
        /// </summary>
        /// <param name="column">
        /// The column whose values will be used to determine the sort order.
        /// </param>
        public void Sort(int column)
        {
            // The sort works directly on storage columns, which is only possible when they are
            // matrix columns.
            if (this.Attributes.IsTransposed)
            {
                throw new NotSupportedException("Sorting is only supported on matrices stored in column major order.");
            }

            // The sort below works from position 0 of the array, so storage with an offset is
            // first copied into a packed array.
            if (storage.Offset != 0)
            {
                CloneData();
            }

            // index starts as the identity permutation. index[0] is already 0 from array
            // initialization, so the loop begins at 1.
            var index = new int[RowCount];
            for (int i = 1; i < index.Length; i++)
            {
                index[i] = i;
            }

            // The key column is swapped into column 0 because IntroSort below works on the first
            // RowCount values of the array, which are column 0 once the offset is 0. The swap is
            // undone at the end.
            if (column > 0)
            {
                CoreImplementations<T>.LinearAlgebra.Swap(RowCount, storage.Column(0), storage.Column(column));
            }
            
            // Sorts column 0 with the index array carried along. Afterwards, index[i] is read as
            // the original position of the row that now sits at position i.
            ArrayHelper.IntroSort(storage.Values, index, 0, RowCount);
            // Applies the same permutation to the remaining columns by following cycles: from each
            // start, rows are swapped along the chain index[k] until it returns. Visited entries
            // are set to -1, and positions whose entry is already -1 are skipped.
            for (int i = 0; i < RowCount; i++)
            {
                int j = index[i];
                if (j >= 0)
                {
                    int k = j;
                    int ip = index[j];
                    while (j != ip)
                    {
                        index[k] = -1;
                        // RowFrom(k, 1) takes row k from column 1 on, ColumnCount - 1 elements,
                        // since column 0 was already put in order by the sort.
                        CoreImplementations<T>.LinearAlgebra.Swap(ColumnCount - 1, storage.RowFrom(k, 1), storage.RowFrom(ip, 1));                                               
                        k = ip;
                        ip = index[k];
                    }
                    index[k] = -1;
                }
            }

            // Swaps the sorted key column back to its own position. The original column 0,
            // permuted along with the other columns, returns to column 0.
            if (column > 0)
            {
                CoreImplementations<T>.LinearAlgebra.Swap(RowCount, storage.Column(0), storage.Column(column));
            }
        }

        /// <remarks/>
        protected override T NormInternal(MatrixNorm norm)
        {
            int rowCount = RowCount;
            int columnCount = ColumnCount;

            // For transposed storage the kernel sees the stored transpose. The one norm (largest
            // column sum) of a matrix equals the infinity norm (largest row sum) of its transpose,
            // so the two norms trade places and the dimensions swap. Other norms pass unchanged.
            if (this.Attributes.IsTransposed)
            {
                rowCount = ColumnCount;
                columnCount = RowCount;
                if (norm == MatrixNorm.OneNorm)
                {
                    norm = MatrixNorm.InfinityNorm;
                }
                else if (norm == MatrixNorm.InfinityNorm)
                {
                    norm = MatrixNorm.OneNorm;
                }
            }

            return CoreImplementations<T>.LinearAlgebra.FullMatrixNorm(
                norm,
                rowCount,
                columnCount,
                storage);
        }

        /// <remarks/>
        protected override Matrix<T> AddScaledAsLeftCore(T factor, Matrix<T> right, Matrix<T> result)
        {
            // Computes this + factor * right into a dense target. A right operand or a supplied
            // result that is not dense goes to the base implementation.
            DenseMatrix<T> r = right as DenseMatrix<T>;
            if (ReferenceEquals(r, null))
            {
                return base.AddScaledAsLeftCore(factor, right, result);
            }

            DenseMatrix<T> target;
            if (ReferenceEquals(result, null))
            {
                // Without a result, a new dense matrix of this matrix's size receives the sum.
                target = (DenseMatrix<T>)Matrix<T>.Create(RowCount, ColumnCount);
            }
            else
            {
                target = result as DenseMatrix<T>;
                if (ReferenceEquals(target, null))
                {
                    return base.AddScaledAsLeftCore(factor, right, result);
                }
            }

            // A zero factor makes the sum a copy of this matrix.
            if (Operations<T>.IsZero(factor))
            {
                Matrix<T> dummy = CopyTo(target);
                return target;
            }

            var algorithms = CoreImplementations<T>.LinearAlgebra;
            var x = this.Storage;
            var y = r.Storage;
            var z = target.Storage;
            int rowCount = this.RowCount;
            int columnCount = this.ColumnCount;
            // Counts are taken in the target's storage orientation, so for a row-major target
            // rowCount is the number of matrix columns.
            if (target.ElementOrder == MatrixElementOrder.RowMajor)
            {
                rowCount = this.ColumnCount;
                columnCount = this.RowCount;
            }
            // A single pass over flat arrays works only when all three matrices share an element
            // order and are packed, with each leading dimension equal to the storage row count.
            bool useFullVectors = 
                this.ElementOrder == r.ElementOrder
                && this.ElementOrder == target.ElementOrder
                && x.LeadingDimension == rowCount
                && y.LeadingDimension == rowCount
                && z.LeadingDimension == rowCount;
            if (useFullVectors)
            {
                int elementCount = rowCount * columnCount;
                // When the target is this matrix the copy is skipped, since its contents already
                // hold the left operand.
                if (x != z)
                {
                    algorithms.Copy(elementCount, x.AsArraySlice(), z.AsArraySlice());
                }
                algorithms.MultiplyAndAddInPlace(elementCount, factor, y.AsArraySlice(), z.AsArraySlice());
            }
            else 
            {
                // Otherwise the sum is built one target storage column at a time. An operand
                // stored the same way as the target supplies a storage column; one stored the
                // other way supplies a storage row, which holds the same matrix elements.
                if (this.ElementOrder == target.ElementOrder)
                {
                    if (r.ElementOrder == target.ElementOrder)
                    {
                        for (int i = 0; i < columnCount; i++)
                        {
                            var pz = z.Column(i);
                            algorithms.Copy(rowCount, x.Column(i), pz);
                            algorithms.MultiplyAndAddInPlace(rowCount, factor, y.Column(i), pz);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < columnCount; i++)
                        {
                            var pz = z.Column(i);
                            algorithms.Copy(rowCount, x.Column(i), pz);
                            algorithms.MultiplyAndAddInPlace(rowCount, factor, y.Row(i), pz);
                        }
                    }
                }
                else if (right.ElementOrder == target.ElementOrder)
                {
                    for (int i = 0; i < columnCount; i++)
                    {
                        var pz = z.Column(i);
                        algorithms.Copy(rowCount, x.Row(i), pz);
                        algorithms.MultiplyAndAddInPlace(rowCount, factor, y.Column(i), pz);
                    }
                }
                else
                {
                    for (int i = 0; i < columnCount; i++)
                    {
                        var pz = z.Column(i);
                        algorithms.Copy(rowCount, x.Row(i), pz);
                        algorithms.MultiplyAndAddInPlace(rowCount, factor, y.Row(i), pz);
                    }
                }
            }

            return target;
        }

        /// <remarks/>
        [Obsolete("Use the AddProductInPlace method instead.")]
        public DenseMatrix<T> AddProduct(DenseMatrix<T> matrix1, DenseMatrix<T> matrix2)
        {
            return (DenseMatrix<T>)this.AddScaledProductInPlace(Operations<T>.One, matrix1, matrix2);
        }

        /// <remarks/>
        [Obsolete("Use the AddProductInPlace method instead.")]
        public DenseMatrix<T> AddProduct(T factor, DenseMatrix<T> matrix1, DenseMatrix<T> matrix2)
        {
            return (DenseMatrix<T>)this.AddScaledProductInPlace(factor, matrix1, TransposeOperation.None, matrix2, TransposeOperation.None);
        }

        /// <remarks/>
        public override Matrix<T> AddProductInPlace(Matrix<T> matrix1, TransposeOperation operation1, Matrix<T> matrix2, TransposeOperation operation2)
        {
            // Adds matrix1 * matrix2, each under its operation, to this matrix. The call is
            // dispatched to matrix1 so its type picks the algorithm, and this matrix is passed as
            // both the addend and the result.
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }

            return matrix1.MultiplyAndAddAsLeftFactorCore(
                this, Operations<T>.One, operation1,
                matrix2, operation2, this);
        }

        /// <remarks/>
        public DenseMatrix<T> SubtractProduct(DenseMatrix<T> matrix1, DenseMatrix<T> matrix2)
        {
            // A factor of MinusOne turns the added product into a subtraction.
            return (DenseMatrix<T>)this.AddScaledProductInPlace(Operations<T>.MinusOne, matrix1, matrix2);
        }

        /// <summary>
        /// Computes result = left + factor * op(leftFactor) * op(rightFactor), where leftOperation
        /// goes with leftFactor and rightOperation with rightFactor despite the parameter order.
        /// </summary>
        static Matrix<T> MultiplyAndAddAsLeftFactorCore(
            Matrix<T> left, T factor, DenseMatrix<T> rightFactor, TransposeOperation leftOperation, 
            DenseMatrix<T> leftFactor, TransposeOperation rightOperation, Matrix<T> result)
        {
            int leftRowCount = left.RowCount;
            int leftColumnCount = left.ColumnCount;

            // A missing result is created with the size of left; a supplied one must match it.
            if (ReferenceEquals(result, null))
            {
                result = Matrix<T>.Create(leftRowCount, leftColumnCount);
            }
            else
            {
                MatrixOperation.EnsureCompatibleMatrices("left", left, "result", result);
            }

            // The kernel accumulates into dense storage with beta One, so the addend is placed
            // there first. It is copied into the result when that is dense, or into a dense copy
            // that is written back at the end. When left and result are the same matrix, the copy
            // is onto itself.
            DenseMatrix<T> resultArray = result as DenseMatrix<T>;
            if (ReferenceEquals(resultArray, null))
            {
                resultArray = (DenseMatrix<T>)left.ToDenseMatrix();
            }
            else
            {
                left.CopyTo(resultArray, TransposeOperation.None);
            }

            // k is the inner dimension of the product, as reported by CheckMultiplyOperation for
            // the left factor.
            int k = leftFactor.CheckMultiplyOperation(leftOperation);
            var leftTransform = leftFactor.Attributes; 
            // A factor whose storage holds its transpose has its operation flipped with XOR, so
            // the kernel reads the stored array correctly.
            if (leftTransform.IsTransposed)
            {
                leftOperation = leftOperation ^ TransposeOperation.Transpose;
            }
            if (rightFactor.Attributes.IsTransposed)
            {
                rightOperation = rightOperation ^ TransposeOperation.Transpose;
            }
            
            if (result.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                    leftOperation, rightOperation, resultArray.RowCount, resultArray.ColumnCount,
                    k, factor, leftFactor.Storage, rightFactor.Storage, Operations<T>.One,
                    resultArray.Storage);
            }
            else
            {
                // A row-major result stores the transpose, and (A B) transposed equals B
                // transposed times A transposed. So the factors trade places, both operations
                // flip, and the result dimensions swap before the same kernel is called.
                leftOperation = leftOperation ^ TransposeOperation.Transpose;
                rightOperation = rightOperation ^ TransposeOperation.Transpose;
                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                    rightOperation, leftOperation, resultArray.ColumnCount, resultArray.RowCount,
                    k, factor, rightFactor.Storage, leftFactor.Storage, Operations<T>.One,
                    resultArray.Storage);
            }

            // The dense scratch matrix is copied into the caller's result only when the two
            // differ.
            if (!ReferenceEquals(result, resultArray))
            {
                resultArray.CopyTo(result);
            }

            return result;
        }

        /// <remarks/>
        protected internal override Matrix<T> MultiplyAndAddAsLeftFactorCore(
            Matrix<T> left, T factor, TransposeOperation leftOperation, 
            Matrix<T> rightFactor, TransposeOperation rightOperation, 
            Matrix<T> result)
        {
            // This matrix is the left factor. The right factor is converted with AsDenseMatrix
            // before the shared static routine runs.
            return MultiplyAndAddAsLeftFactorCore(
                left, factor, 
                rightFactor.AsDenseMatrix(), leftOperation, 
                this, rightOperation, result);
        }

        /// <remarks/>
        public override Matrix<T> MultiplyAndAddAsRightFactorCore(
            Matrix<T> left, 
            T factor, 
            Matrix<T> leftFactor, 
            TransposeOperation leftOperation, 
            TransposeOperation rightOperation, 
            Matrix<T> result)
        {
            // This matrix is the right factor here, and the left factor is converted with
            // AsDenseMatrix.
            return MultiplyAndAddAsLeftFactorCore(
                left, factor,
                this, leftOperation,
                leftFactor.AsDenseMatrix(), rightOperation, result);
        }

        /// <remarks/>
        public DenseMatrix<T> AddOuterProduct(Vector<T> vector)
        {
            // The symmetric update adds the vector's outer product with itself, with factor One.
            return this.AddOuterProduct(Operations<T>.One, vector, vector);
        }
        
        /// <remarks/>
        public DenseMatrix<T> AddOuterProduct(T factor, Vector<T> left, Vector<T> right)
        {
            // Arguments are checked before any update; a zero factor then returns the matrix
            // unchanged.
            if (ReferenceEquals(left, null))
            {
                throw new ArgumentNullException("left");
            }
            if (ReferenceEquals(right, null))
            {
                throw new ArgumentNullException("right");
            }
            if (left.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "left", DimensionType.Row);
            }
            if (right.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "right", DimensionType.Column);
            }
            if (Operations<T>.IsZero(factor))
            {
                return this;
            }

            // With two dense vectors, a single rank update kernel covers the whole matrix, from
            // row 0 and column 0 to the vector lengths.
            DenseVector<T> leftDense = left as DenseVector<T>;
            DenseVector<T> rightDense = right as DenseVector<T>;
            if (leftDense != null && rightDense != null)
            {
                int firstRow = 0;
                int lastRow = left.Length;
                int firstColumn = 0;
                int lastColumn = right.Length;
                if (!this.Attributes.IsTransposed)
                {
                    CoreImplementations<T>.LinearAlgebra.RankUpdate(
                        lastRow - firstRow,
                        lastColumn - firstColumn,
                        factor,
                        leftDense.Storage,
                        rightDense.Storage,
                        storage.From(firstRow, firstColumn));
                }
                else
                {
                    // Transposed storage holds the transpose, and the transpose of left times
                    // right transposed is right times left transposed. So the vectors trade places
                    // and so do the dimensions.
                    CoreImplementations<T>.LinearAlgebra.RankUpdate(
                        lastColumn - firstColumn,
                        lastRow - firstRow,
                        factor,
                        rightDense.Storage,
                        leftDense.Storage,
                        storage.From(firstColumn, firstRow));
                }
                return this;
            }

            // For other vector types, each column j is updated through its column vector with left
            // scaled by right[j].
            int j = 0;
            foreach (DenseVector<T> column in Columns)
            {
                Vector<T> dummy = column.AddScaledInPlace(right[j++], left);
            }

            return this;
        }

        /// <remarks/>
        public DenseMatrix<T> AddConjugateOuterProduct(T factor, Vector<T> left, Vector<T> right)
        {
            // For real element types conjugation changes nothing, so the plain outer product is
            // used.
            if (Operations<T>.IsReal)
            {
                return AddOuterProduct(factor, left, right);
            }

            if (ReferenceEquals(left, null))
            {
                throw new ArgumentNullException("left");
            }
            if (ReferenceEquals(right, null))
            {
                throw new ArgumentNullException("right");
            }
            if (left.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "left", DimensionType.Row);
            }
            if (right.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "right", DimensionType.Column);
            }
            if (Operations<T>.IsZero(factor))
            {
                return this;
            }

            DenseVector<T> leftDense = left as DenseVector<T>;
            DenseVector<T> rightDense = right as DenseVector<T>;
            if (leftDense != null)
            {
                if (rightDense != null)
                {
                    int firstRow = 0;
                    int lastRow = left.Length;
                    int firstColumn = 0;
                    int lastColumn = right.Length;
                    if (!this.Attributes.IsTransposed)
                    {
                        CoreImplementations<T>.LinearAlgebra.ConjugateRankUpdate(
                            lastRow - firstRow,
                            lastColumn - firstColumn,
                            factor,
                            leftDense.Storage,
                            rightDense.Storage,
                            storage.From(firstRow, firstColumn));
                    }
                    else
                    {
                        // As in AddOuterProduct, transposed storage swaps the vector roles and the
                        // dimensions.
                        CoreImplementations<T>.LinearAlgebra.ConjugateRankUpdate(
                            lastColumn - firstColumn,
                            lastRow - firstRow,
                            factor,
                            rightDense.Storage,
                            leftDense.Storage,
                            storage.From(firstColumn, firstRow));
                    }
                    return this;
                }
            }

            // For other vector types, each column j is updated with left scaled by the conjugate
            // of right[j].
            int j = 0;
            foreach (DenseVector<T> column in Columns)
            {
                Vector<T> dummy = column.AddScaledInPlace(Operations<T>.Conjugate(right[j++]), left);
            }

            return this;
        }

        /// <remarks/>
        public DenseMatrix<T> AddOuterProduct(T factor, Vector<T> vector)
        {
            if (ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            // A zero factor returns before the two-vector overload repeats its checks.
            if (Operations<T>.IsZero(factor))
            {
                return this;
            }

            return this.AddOuterProduct(factor, vector, vector);
        }

        /// <remarks/>
        public DenseMatrix<T> PreMultiply(Matrix<T> matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            // The product replaces this matrix in place, so matrix must be square, with RowCount
            // rows and columns.
            if (matrix.ColumnCount != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
            }
            if (matrix.RowCount != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Row);
            }

            // A single buffer is reused for every column. Each column is still being read while
            // its product is formed, so the result goes to the buffer first and is copied back
            // into the column afterwards.
            var buffer = Vector<T>.Create(this.RowCount);
            foreach (DenseVector<T> column in Columns)
            {
                Vector<T> dummy = LinearOperator<T>.MultiplyInto(matrix, column, buffer);
                dummy = buffer.CopyTo(column);
            }
            return this;
        }

        /// <remarks/>
        public DenseMatrix<T> Multiply(Matrix<T> matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            matrix.EnsureValid();
            if (ColumnCount != matrix.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
            }

            // Each row is replaced by matrix transposed times the row, which is the row times
            // matrix. The buffer holds the product while the row is still being read, then it is
            // copied back into the row.
            var buffer = Vector<T>.Create(this.ColumnCount);
            foreach (DenseVector<T> row in Rows)
            {
                Vector<T> dummy = LinearOperator<T>.MultiplyInto(matrix, TransposeOperation.Transpose, row, buffer);
                dummy = buffer.CopyTo(row);
            }
            return this;
        }

        /// <remarks/>
        [Obsolete("Use the SymmetricMatrix<T>.FromOuterProduct method instead.")]
        public SymmetricMatrix<T> MultiplyByTranspose()
        {
            return SymmetricMatrix<T>.FromOuterProduct(this);
        }

        /// <remarks/>
        public override LUDecomposition<T> GetLUDecomposition(bool overwriteMatrix)
        {
            // The factory builds the decomposition, and overwriteMatrix is passed through
            // unchanged.
            return DecompositionFactory<T>.Instance.GetLUDecomposition(
                this,
                overwriteMatrix);
        }

        /// <remarks/>
        public override QRDecomposition<T> GetQRDecomposition(bool overwriteMatrix)
        {
            return DecompositionFactory<T>.Instance.GetQRDecomposition(
                this,
                overwriteMatrix);
        }

        /// <remarks/>
        public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
        {
            // Cholesky needs a symmetric matrix, so a non-symmetric one throws before anything is
            // extracted.
            if (!this.IsSymmetrical)
            {
                throw new InvalidOperationException();
            }
            // The upper triangle of the full square matrix, starting at (0, 0), is taken as a
            // symmetric matrix before the factory builds the decomposition.
            var symmetricMatrix = SymmetricMatrix<T>.Extract(this, RowCount, 0, 0,
                MatrixTriangle.Upper);
            return DecompositionFactory<T>.Instance.GetCholeskyDecomposition(symmetricMatrix, overwriteMatrix);
        }

        /// <remarks/>
        public override SingularValueDecomposition<T> GetSingularValueDecomposition(
            Mathematics.LinearAlgebra.SingularValueDecompositionFactors requestedFactors, bool overwriteMatrix)
        {
            return DecompositionFactory<T>.Instance.GetSingularValueDecomposition(
                this, requestedFactors, overwriteMatrix);
        }

        /// <remarks/>
        public override EigenvalueDecomposition<T> GetEigenvalueDecomposition(bool overwriteMatrix)
        {
            return DecompositionFactory<T>.Instance.GetEigenvalueDecomposition(
                this, overwriteMatrix);
        }
        /// <remarks/>
        public static DenseMatrix<T> Add(DenseMatrix<T> matrix1, T factor, DenseMatrix<T> matrix2, DenseMatrix<T> resultMatrix)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }
            if (ReferenceEquals(resultMatrix, null))
            {
                throw new ArgumentNullException("resultMatrix{T}");
            }

            // Both operands and the result must all have the same dimensions.
            if (matrix1.RowCount != matrix2.RowCount)
            {
                throw MatrixOperation.RowCountMismatch("matrix1", "matrix2");
            }
            if (matrix1.ColumnCount != matrix2.ColumnCount)
            {
                throw MatrixOperation.ColumnCountMismatch("matrix1", "matrix2");
            }
            if (matrix1.RowCount != resultMatrix.RowCount)
            {
                throw MatrixOperation.RowCountMismatch("resultMatrix{T}", "matrix1");
            }
            if (matrix1.ColumnCount != resultMatrix.ColumnCount)
            {
                throw MatrixOperation.ColumnCountMismatch("resultMatrix{T}", "matrix1");
            }

            // With a zero factor the result is simply a copy of matrix1.
            if (Operations<T>.IsZero(factor))
            {
                matrix1.CopyTo(resultMatrix);
            }
            else
            {
                int firstRow = 0;
                int lastRow = matrix1.RowCount;
                int firstColumn = 0;
                int lastColumn = matrix1.ColumnCount;

                // Each column j of the result's storage gets column j of matrix1's storage, then
                // factor times column j of matrix2's storage. When resultMatrix is matrix1, the
                // copy is onto itself.
                for (int j = firstColumn; j < lastColumn; j++)
                {
                    Array1D<T> pmat1, pmat2, poutmat;
                    pmat1 = matrix1.Storage.Column(j);
                    pmat2 = matrix2.Storage.Column(j);
                    poutmat = resultMatrix.Storage.Column(j);

                    CoreImplementations<T>.LinearAlgebra.Copy(lastRow - firstRow, pmat1, poutmat);
                    CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(lastRow - firstRow, factor, pmat2, poutmat);
                }
            }

            return resultMatrix;
        }

        /// <remarks/>
        public static DenseMatrix<T> Subtract(DenseMatrix<T> matrix1, DenseMatrix<T> matrix2)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }

            if (matrix1.RowCount != matrix2.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix2", DimensionType.Column, "matrix1");
            }
            if (matrix1.ColumnCount != matrix2.ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix2", DimensionType.Column, "matrix1");
            }

            // A new result is created with matrix1's size, and the work goes to Add with a factor
            // of MinusOne.
            DenseMatrix<T> result = (DenseMatrix<T>)Matrix<T>.Create(matrix1.RowCount, matrix2.ColumnCount);
            return DenseMatrix<T>.Add(matrix1, Operations<T>.MinusOne, matrix2, result);
        }

        /// <remarks/>
        public static DenseMatrix<T> Subtract(DenseMatrix<T> matrix1, DenseMatrix<T> matrix2, DenseMatrix<T> resultMatrix)
        {
            return DenseMatrix<T>.Add(matrix1, Operations<T>.MinusOne, matrix2, resultMatrix);
        }

        /// <remarks/>
        public override Matrix<T> MultiplyInPlace(T factor)
        {
            // Zero and one are handled without a pass over the data: zero goes to SetToZero and
            // one leaves the matrix as it is.
            if (Operations<T>.IsZero(factor))
            {
                SetToZero();
                return this;
            }
            else if (Operations<T>.IsOne(factor))
            {
                return this;
            }
            else
            {
                if (!this.Attributes.IsTransposed)
                {
                    // Packed storage is scaled in one pass over RowCount * ColumnCount elements.
                    // Padded storage is scaled column by column, so padding is left alone.
                    if (RowCount == storage.LeadingDimension)
                    {
                        CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(
                            RowCount * ColumnCount, factor, storage.AsArraySlice());
                    }
                    else
                    {
                        for (int j = 0; j < ColumnCount; j++)
                        {
                            CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(
                                RowCount, factor, storage.Column(j));
                        }
                    }
                }
                else
                {
                    // Transposed storage is packed when its leading dimension equals ColumnCount.
                    // Otherwise each of its RowCount storage columns, one matrix row of
                    // ColumnCount elements, is scaled on its own.
                    if (ColumnCount == storage.LeadingDimension)
                    {
                        CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(
                            RowCount * ColumnCount, factor, storage.AsArraySlice());
                    }
                    else
                    {
                        for (int j = 0; j < RowCount; j++)
                        {
                            CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(
                                ColumnCount, factor, storage.Column(j));
                        }
                    }
                }
            }

            return this;
        }

        /// <remarks/>
        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            MatrixOperation.EnsureCompatibleMatrixAndVector(this, right, transpose, result);
            // The operation is masked with Operations<T>.TransposeMask before any comparison, so
            // later tests see only the bits that mask keeps.
            transpose = transpose & Operations<T>.TransposeMask;

            var rightDense = right as DenseVector<T>;
            if (!ReferenceEquals(rightDense, null))
            {
                // y = A*x

                // Handle row or column vectors by adjusting dimensions for transpose.
                int rowCount = this.RowCount;
                int columnCount = this.ColumnCount;
                var thisTransform = this.Attributes;
                // Storage of a transposed matrix holds its transpose, so the dimensions swap and
                // the operation flips before the kernel sees them.
                if (thisTransform.IsTransposed)
                {
                    rowCount = ColumnCount;
                    columnCount = RowCount;
                    transpose = transpose ^ TransposeOperation.Transpose;
                }

                // A pure conjugate operation, after flipping, is not passed to the kernel. The
                // base implementation gets the operation as the caller gave it, with the flip
                // undone.
                if (transpose == TransposeOperation.Conjugate)
                {
                    return base.MultiplyAsLeftCore(thisTransform.IsTransposed ? transpose ^ TransposeOperation.Transpose : transpose, right, result);
                }

                // The result length is the storage row count without transposition and the storage
                // column count with it, which after the flip gives the logical length.
                int resultLength = transpose == TransposeOperation.None ? rowCount : columnCount;
                if (ReferenceEquals(result, null)) result = Vector<T>.Create(resultLength);
                var resultDense = result as DenseVector<T>;
                // A result that is not dense gets a dense scratch vector, copied into it at the
                // end.
                if (ReferenceEquals(resultDense, null))
                {
                    resultDense = Vector<T>.Create(resultLength);
                }
                else if (ReferenceEquals(rightDense, resultDense))
                {
                    rightDense = rightDense.ToDenseVector();
                }

                // Computes y = 1 * op(A) x + 0 * y, so any previous result contents are
                // overwritten.
                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                    transpose,
                    rowCount, columnCount,
                    Operations<T>.One,
                    this.storage,
                    rightDense.Storage,
                    Operations<T>.Zero,
                    resultDense.Storage);

                return resultDense.CopyTo(result);
            }

            // For a band vector, only the part of storage meeting its nonzero range, from
            // startIndex to endIndex, is passed to the kernel. The operation and the matching
            // dimension are chosen per storage orientation.
            var rightBand = right as BandVector<T>;
            if (!ReferenceEquals(rightBand, null))
            {
                // y = A*x

                var resultDense1 = result as DenseVector<T>;
                // A result that is not dense is replaced by a new vector of the product's length,
                // and the answer is copied back at the end.
                if (ReferenceEquals(resultDense1, null)) resultDense1 = Vector<T>.Create(this.GetResultLength(transpose));

                int rowCount = this.RowCount;
                int columnCount = this.ColumnCount;
                Array2D<T> submatrix;
                if (transpose == TransposeOperation.None
                    || transpose == TransposeOperation.Conjugate)
                {
                    var thisTransform = this.Attributes;
                    if (!thisTransform.IsTransposed)
                    {
                        transpose = TransposeOperation.None;
                        submatrix = this.storage.From(rightBand.startIndex, 0);
                    }
                    else
                    {
                        transpose = TransposeOperation.Transpose;
                        submatrix = this.storage.From(0, rightBand.startIndex);
                    }
                    rowCount = rightBand.endIndex - rightBand.startIndex;
                }
                else
                {
                    var thisTransform = this.Attributes;
                    if (!thisTransform.IsTransposed)
                    {
                        transpose = TransposeOperation.Transpose;
                        submatrix = this.storage.From(rightBand.startIndex, 0);
                    }
                    else
                    {
                        transpose = TransposeOperation.None;
                        submatrix = this.storage.From(0, rightBand.startIndex);
                    }

                    columnCount = rightBand.endIndex - rightBand.startIndex;
                }

                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                    transpose,
                    rowCount, columnCount,
                    Operations<T>.One,
                    submatrix,
                    rightBand.Storage,
                    Operations<T>.Zero,
                    resultDense1.Storage);

                return resultDense1.CopyTo(result);
            }

            return base.MultiplyAsLeftCore(transpose, right, result);
        }

        /// <remarks/>
        protected internal override Vector<T> MultiplyAndAddAsLeftFactorCore(
            T leftFactor, Vector<T> left, T productFactor, TransposeOperation transpose, Vector<T> rightFactor, Vector<T> result)
        {
            // The kernel forms productFactor * op(A) x + leftFactor * y, where y is the current
            // content of the dense result.
            MatrixOperation.EnsureCompatibleMatrixAndVector(this, rightFactor, transpose, result);

            var rightDense = rightFactor as DenseVector<T>;
            if (!ReferenceEquals(rightDense, null))
            {
                // y = A*x

                // Handle row or column vectors by adjusting dimensions for transpose.
                int rowCount = this.RowCount;
                int columnCount = this.ColumnCount;
                var transform = this.Attributes;
                // Transposed storage again flips the operation and swaps the dimensions.
                if (transform.IsTransposed)
                {
                    transpose = transpose ^ TransposeOperation.Transpose;
                    rowCount = ColumnCount;
                    columnCount = RowCount;
                }

                var resultDense = result.AsDenseVector();

                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                    transpose,
                    rowCount, columnCount,
                    productFactor,
                    storage,
                    rightDense.Storage,
                    leftFactor,
                    resultDense.Storage);

                return resultDense.CopyTo(result);
            }

            // Band vectors restrict the storage block to their nonzero range, as in
            // MultiplyAsLeftCore, with the same scalar factors as the dense case.
            var rightBand = rightFactor as BandVector<T>;
            if (!ReferenceEquals(rightBand, null))
            {
                // y = A*x

                var resultDense = result as DenseVector<T>;
                if (ReferenceEquals(resultDense, null))
                    resultDense = Vector<T>.Create(this.GetResultLength(transpose));

                int rowCount = this.RowCount;
                int columnCount = this.ColumnCount;
                Array2D<T> submatrix;
                if (transpose == TransposeOperation.None
                    || transpose == TransposeOperation.Conjugate)
                {
                    if (!this.Attributes.IsTransposed)
                        submatrix = this.storage.From(rightBand.startIndex, 0);
                    else
                    {
                        transpose = transpose ^ TransposeOperation.Transpose;
                        submatrix = this.storage.From(0, rightBand.startIndex);
                    }
                    rowCount = rightBand.endIndex - rightBand.startIndex;
                }
                else
                {
                    if (!this.Attributes.IsTransposed)
                    {
                        transpose = TransposeOperation.Transpose;
                        submatrix = this.storage.From(rightBand.startIndex, 0);
                    }
                    else
                    {
                        transpose = TransposeOperation.None;
                        submatrix = this.storage.From(0, rightBand.startIndex);
                    }

                    columnCount = rightBand.endIndex - rightBand.startIndex;
                }

                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                    transpose,
                    rowCount, columnCount,
                    productFactor,
                    submatrix,
                    rightBand.Storage,
                    leftFactor,
                    resultDense.Storage);

                return resultDense.CopyTo(result);
            }

            return base.MultiplyAndAddAsLeftFactorCore(leftFactor, left, productFactor, transpose, rightFactor, result);
        }

        /// <remarks/>
        protected internal override Matrix<T> MultiplyCore(MatrixOperationSide side, TransposeOperation leftOperation, Matrix<T> matrix, TransposeOperation rightOperation, Matrix<T> result)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            // A right operand that is not dense is converted to a dense matrix first.
            DenseMatrix<T> rightFactor = matrix as DenseMatrix<T>;
            if (ReferenceEquals(rightFactor, null))
            {
                rightFactor = matrix.ToDenseMatrix();
            }

            if (!ReferenceEquals(rightFactor, null))
            {
                DenseMatrix<T> leftFactor = this;
                // When this matrix is the right operand, the factors and their operations trade
                // places, so from here on leftFactor is always the left operand.
                if (side == MatrixOperationSide.Right)
                {
                    leftFactor = rightFactor;
                    rightFactor = this;

                    var swap = leftOperation;
                    leftOperation = rightOperation;
                    rightOperation = swap;
                }

                // Result size and inner dimension come from the logical operations, before storage
                // flips. A 3 by 4 left factor under Transpose gives 4 result rows and an inner
                // dimension of 3, so the right factor needs 3 rows, or 3 columns if it is
                // transposed too.
                int resultRowCount = leftOperation == TransposeOperation.None ? leftFactor.RowCount : leftFactor.ColumnCount;
                int resultColumnCount;
                int inner = (leftOperation == TransposeOperation.None ? leftFactor.ColumnCount : leftFactor.RowCount);
                if (rightOperation == TransposeOperation.None)
                {
                    if (inner != rightFactor.RowCount)
                    {
                        throw new DimensionMismatchException();
                    }

                    resultColumnCount = rightFactor.ColumnCount;
                }
                else
                {
                    if (inner != rightFactor.ColumnCount)
                    {
                        throw new DimensionMismatchException();
                    }

                    resultColumnCount = rightFactor.RowCount;
                }

                // Handle row or column vectors by adjusting dimensions for transpose.
                var leftFactorTransforms = leftFactor.Attributes;
                // For transposed storage, any operation other than None becomes None and None
                // becomes Transpose, since the stored array already holds the transpose.
                if (leftFactorTransforms.IsTransposed)
                {
                    leftOperation = leftOperation != TransposeOperation.None ? TransposeOperation.None : TransposeOperation.Transpose;
                }
                var rightFactorTransform = rightFactor.Attributes;
                if (rightFactorTransform.IsTransposed)
                {
                    rightOperation = rightOperation != TransposeOperation.None ? TransposeOperation.None : TransposeOperation.Transpose;
                }

                // Create new matrix if necessary.
                result = CreateResult(result, resultRowCount, resultColumnCount);

                var resultMatrix = result.AsDenseMatrix();

                // The kernel writes op(A) op(B) with beta Zero, so the dense result is overwritten
                // and then copied into the caller's result.
                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                        leftOperation, rightOperation,
                        resultRowCount, resultColumnCount,
                        inner,
                        Operations<T>.One,
                        leftFactor.Storage, rightFactor.Storage,
                        Operations<T>.Zero,
                        resultMatrix.Storage);

                return resultMatrix.CopyTo(result);
            }
            else
            {
                // This branch hands the product to the other matrix, flipping the side so that it
                // is described from that matrix's point of view.
                side = (side == MatrixOperationSide.Right) ? MatrixOperationSide.Left : MatrixOperationSide.Right;
                return matrix.MultiplyCore(side, rightOperation, this, leftOperation, result);
            }
        }

        /// <remarks/>
        public static DenseMatrix<T> Multiply(DenseMatrix<T> matrix1, DenseMatrix<T> matrix2)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }

            if (matrix1.ColumnCount != matrix2.RowCount)
            {
                throw new DimensionMismatchException();
            }

            // A new result with matrix1's row count and matrix2's column count is created for the
            // three-argument overload.
            DenseMatrix<T> resultMatrix = (DenseMatrix<T>)Matrix<T>.Create(matrix1.RowCount, matrix2.ColumnCount);
            return DenseMatrix<T>.Multiply(matrix1, matrix2, resultMatrix);
        }

        /// <remarks/>
        public static DenseMatrix<T> Multiply(DenseMatrix<T> matrix1, DenseMatrix<T> matrix2, DenseMatrix<T> resultMatrix)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }
            if (ReferenceEquals(resultMatrix, null))
            {
                throw new ArgumentNullException("resultMatrix{T}");
            }

            if (matrix1.RowCount != resultMatrix.RowCount)
            {
                throw MatrixOperation.RowCountMismatch("matrix1", "resultMatrix{T}");
            }
            if (matrix2.ColumnCount != resultMatrix.ColumnCount)
            {
                throw MatrixOperation.ColumnCountMismatch("matrix2", "resultMatrix{T}");
            }
            if (matrix1.ColumnCount != matrix2.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix2", DimensionType.Row, "matrix1");
            }

            // With accumulate false the result is overwritten rather than added to.
            return MultiplyAndAddAsRightFactorCore(matrix1, matrix2, resultMatrix, false);
        }

        /// <summary>
        /// Shared product routine that makes no checks of its own. It takes the sizes from
        /// resultMatrix and the inner dimension from matrix1.ColumnCount, so callers validate
        /// dimensions first.
        /// </summary>
        internal static DenseMatrix<T> MultiplyAndAddAsRightFactorCore(
            DenseMatrix<T> matrix1, DenseMatrix<T> matrix2,
            DenseMatrix<T> resultMatrix, bool accumulate)
        {
            // beta One adds the product to the result's contents, while Zero overwrites them.
            T beta = accumulate ? Operations<T>.One : Operations<T>.Zero;
            // A row-major factor stores its transpose, so the kernel is told to transpose it back.
            TransposeOperation leftOperation = matrix1.ElementOrder == MatrixElementOrder.ColumnMajor
                ? TransposeOperation.None : TransposeOperation.Transpose;
            TransposeOperation rightOperation = matrix2.ElementOrder == MatrixElementOrder.ColumnMajor
                ? TransposeOperation.None : TransposeOperation.Transpose;

            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                    leftOperation, rightOperation,
                    resultMatrix.RowCount, resultMatrix.ColumnCount,
                    matrix1.ColumnCount,
                    Operations<T>.One,
                    matrix1.Storage, matrix2.Storage,
                    beta,
                    resultMatrix.Storage);

            return resultMatrix;
        }

        /// <summary>
        /// Populates a serialization information data object with
        /// all data that is necessary to deserialize this
        /// instance.
        /// </summary>
        /// <param name="info">
        /// The serialization info data object.
        /// </param>
        /// <param name="context">
        /// The serialization streaming context.
        /// </param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (ReferenceEquals(info, null))
            {
                throw new ArgumentNullException("info");
            }

            // Base data goes in first. The elements are then stored under the key values, which
            // the serialization constructor reads back as packed data with leading dimension
            // RowCount.
            base.GetObjectData(info, context);

            T[] values = this.ToArray();
            info.AddValue("values", values, values.GetType());
        }
        #endregion

        #region Properties

        /// <remarks/>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public Array2D<T> Storage
        {
            // Gives direct access to the raw storage. The setter replaces it with no check that
            // its size or layout matches the dimensions or the transposed flag.
            get { return storage; }
            set { storage = value; }
        }

        /// <summary>
        /// For column-major matrices the storage itself is returned, so writes go straight into the
        /// matrix. For transposed ones, Array2D.Transpose supplies column-major data.
        /// </summary>
        internal Array2D<T> GetColumnMajorStorage()
        {
            if (!this.Attributes.IsTransposed)
            {
                return storage;
            }
            else
            {
                return storage.Transpose(this.ColumnCount, this.RowCount);
            }
        }

        /// <summary>
        /// Pairs with GetColumnMajorStorage. For column-major matrices the storage itself was
        /// handed out, so writes already landed and nothing is done; transposed matrices need the
        /// data transposed back into storage.
        /// </summary>
        internal void SetFromColumnMajorStorage(Array2D<T> source)
        {
            if (this.Attributes.IsTransposed)
            {
                source.TransposeTo(RowCount, ColumnCount, this.storage);
            }
        }

        /// <remarks/>
        object ICloneable.Clone()
        {
            // Cloning gives a dense copy through ToDenseMatrix.
            return this.ToDenseMatrix();
        }

        /// <remarks/>
        void IResizableMatrix<T>.Resize(int rowCount, int columnCount)
        {
            if (rowCount < 0)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < 0)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            // Only growth in either direction reallocates: a new matrix of the target size takes
            // the overlapping top-left block, and this matrix adopts its storage and transform
            // flags. Going from 3 by 3 to 2 by 4 copies rows 0 to 1 and columns 0 to 2.
            if (rowCount > this.RowCount || columnCount > ColumnCount)
            {
                DenseMatrix<T> result = (DenseMatrix<T>)Matrix<T>.Create(rowCount, columnCount);
                // The end indexes are inclusive, hence the - 1 after the minimum of the old and
                // new sizes.
                Matrix<T> dummy = GetSubmatrix(
                    0, Math.Min(rowCount, RowCount) - 1,
                    0, Math.Min(columnCount, ColumnCount) - 1)
                    .CopyTo(result);
                this.storage = result.storage;
                this.Attributes = (this.Attributes & ~ArrayAttributes.TransformMask)
                    | (result.Attributes & ArrayAttributes.TransformMask);
            }

            // When shrinking, only the counts change; the array and leading dimension stay, and
            // the dropped elements remain in the array.
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        /// <summary>
        /// Deletes one row by shifting later data within the existing array. The array never
        /// shrinks.
        /// </summary>
        void IResizableMatrix<T>.DeleteRow(int row)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            // CloneData packs the data at offset 0 and also makes it column-major, so the
            // transposed test below sees the layout after the copy.
            if (storage.Offset != 0)
            {
                CloneData();
            }

            // The count is decremented first, so in the loops below RowCount is the new count.
            RowCount--;
            if (this.Attributes.IsTransposed)
            {
                // Transposed: matrix rows are storage columns, so each later row moves back one
                // storage column, from row + 1 up to the old last row.
                for (int i = row + 1; i <= RowCount; i++)
                {
                    Array.Copy(storage.Values, storage.Offset + i * storage.LeadingDimension,
                        storage.Values, storage.Offset + (i - 1) * storage.LeadingDimension, ColumnCount);
                }
            }
            else
            {
                // Shift values starting from the specified row past the row we are deleting.
                for (int j = 0; j < ColumnCount; j++)
                {
                    // Column-major: within each column, the RowCount - row elements after the
                    // deleted one move up one slot. In a 4-row matrix, deleting row 1 moves two
                    // elements per column, and the last slot of each column becomes padding.
                    int ii = storage.Offset + j * storage.LeadingDimension + row;
                    Array.Copy(storage.Values, ii + 1, storage.Values, ii, RowCount - row);
                }
            }
        }

        /// <summary>
        /// Deletes one column by shifting later data within the existing array, which never
        /// shrinks.
        /// </summary>
        void IResizableMatrix<T>.DeleteColumn(int column)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            // As in DeleteRow, CloneData packs the data and makes it column-major before the
            // layout test.
            if (storage.Offset != 0)
            {
                CloneData();
            }

            // Column-major storage moves each later column one storage column back. Transposed
            // storage shifts, within each storage column, the elements after the deleted column up
            // one slot.
            ColumnCount--;
            if (!this.Attributes.IsTransposed)
            {
                // Shift values starting from the specified column past the column we are deleting.
                for (int j = column + 1; j <= ColumnCount; j++)
                {
                    Array.Copy(storage.Values, storage.Offset + j * storage.LeadingDimension,
                        storage.Values, storage.Offset + (j - 1) * storage.LeadingDimension, RowCount);
                }
            }
            else
            {
                for (int i = 0; i < RowCount; i++)
                {
                    int shiftStart = storage.Offset + i * storage.LeadingDimension + column;
                    Array.Copy(storage.Values, shiftStart + 1, storage.Values, shiftStart, ColumnCount - column);
                }
            }
        }

        /// <remarks/>
        void IResizableMatrix<T>.DeleteRows(int row, int count)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            // count may be zero but may not reach past the last row.
            if (count < 0 || count > RowCount - row)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (storage.Offset != 0)
            {
                CloneData();
            }

            // Transposed: one copy moves the whole tail of storage columns back by count columns,
            // covering the full columns in between plus the last partial one. Deleting 2 of 5 rows
            // at row 1 leaves RowCount 3 and copies LeadingDimension + ColumnCount elements,
            // moving old rows 3 and 4 to rows 1 and 2.
            RowCount -= count;
            if (this.Attributes.IsTransposed)
            {
                Array.Copy(storage.Values, storage.Offset + (row + count) * storage.LeadingDimension,
                    storage.Values, storage.Offset + row * storage.LeadingDimension,
                    storage.LeadingDimension * (RowCount - row - 1) + ColumnCount);
            }
            else
            {
                // Column-major: within each column, the elements below the deleted block move up
                // by count slots.
                for (int j = 0; j < ColumnCount; j++)
                {
                    Array.Copy(storage.Values, storage.Offset + row + count + j * storage.LeadingDimension,
                        storage.Values, storage.Offset + row + j * storage.LeadingDimension,
                        RowCount - row);
                }
            }
        }

        /// <remarks/>
        void IResizableMatrix<T>.DeleteColumns(int column, int count)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (count < 0 || count > ColumnCount - column)
            {
                throw new ArgumentOutOfRangeException("count");
            }
            if (storage.Offset != 0)
            {
                CloneData();
            }

            // Mirror of DeleteRows for columns: column-major storage moves its tail in one copy,
            // while transposed storage shifts within each storage column.
            ColumnCount -= count;
            if (!this.Attributes.IsTransposed)
            {
                Array.Copy(storage.Values, storage.Offset + (column + count) * storage.LeadingDimension,
                    storage.Values, storage.Offset + column * storage.LeadingDimension,
                    storage.LeadingDimension * (ColumnCount - column - 1) + RowCount);
            }
            else
            {
                for (int j = 0; j < RowCount; j++)
                {
                    Array.Copy(storage.Values, storage.Offset + column + count + j * storage.LeadingDimension,
                        storage.Values, storage.Offset + column + j * storage.LeadingDimension, 
                        ColumnCount - column);
                }
            }
        }

        /// <remarks/>
        void IResizableMatrix<T>.AppendRow()
        {
            // CloneData packs the data at offset 0 and makes it column-major, which the layout
            // tests below rely on.
            if (storage.Offset != 0)
            {
                CloneData();
            }

            if (this.Attributes.IsTransposed)
            {
                // Transposed: the new row is a new storage column starting at RowCount *
                // LeadingDimension, so the array must hold that position plus ColumnCount
                // elements.
                int neededSize = RowCount * storage.LeadingDimension + ColumnCount;
                if (storage.Values.Length < neededSize)
                {
                    T[] values = storage.Values;
                    ArrayUtilities.EnlargeArray(ref values, neededSize);
                    storage = new Array2D<T>(values, storage.Offset, storage.LeadingDimension);
                }
                else
                {
                    // When the array is already large enough, the slot may hold stale values from
                    // earlier deletions, so it is cleared to give a zero row.
                    Array.Clear(storage.Values, RowCount * storage.LeadingDimension, ColumnCount);
                }
            }
            else
            {
                // Column-major: with no spare slot in each column, the leading dimension must grow
                // by one, which moves every column except the first.
                if (RowCount == storage.LeadingDimension)
                {
                    int neededSize = ColumnCount * (storage.LeadingDimension + 1);
                    if (storage.Values.Length < neededSize)
                    {
                        T[] values = storage.Values;
                        ArrayUtilities.EnlargeArray(ref values, neededSize);
                        storage = new Array2D<T>(values, storage.Offset, storage.LeadingDimension);
                    }
                    // Columns move from last to first because each destination lies above its
                    // source, so moving the first columns first would overwrite columns not yet
                    // moved. For a packed 2 by 3 matrix, column 2 moves from 4 to 6 and column 1
                    // from 2 to 3, while column 0 stays.
                    for (int j = ColumnCount - 1; j > 0; j--)
                    {
                        // Shift values starting from the column up to make room for the row we are adding.
                        Array.Copy(storage.Values, storage.Offset + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + j * (storage.LeadingDimension + 1), RowCount);
                    }
                    storage = new Array2D<T>(storage.Values, storage.Offset, 
                        storage.LeadingDimension + 1);
                }
                // The new row is zeroed column by column, whether it went into existing padding or
                // into the slots just opened.
                for (int j = 0; j < ColumnCount; j++)
                {
                    storage[RowCount, j] = Operations<T>.Zero;
                }
            }
            RowCount++;
        }

        /// <remarks/>
        void IResizableMatrix<T>.AppendRow(Vector<T> values)
        {
            // The row is appended as zeros and then filled through the last row. RowCount has
            // already grown when GetRow is called.
            if (values.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Column);
            }

            ((IResizableMatrix<T>)this).AppendRow();
            var dummy = values.CopyTo(GetRow(RowCount - 1));
        }

        /// <remarks/>
        void IResizableMatrix<T>.AppendColumn()
        {
            // Mirror of AppendRow: CloneData first, then either a new storage column at the end or
            // a wider leading dimension for transposed storage.
            if (storage.Offset != 0)
            {
                CloneData();
            }

            if (!this.Attributes.IsTransposed)
            {
                // Column-major: the new column starts at ColumnCount * LeadingDimension and needs
                // RowCount elements there.
                int neededSize = ColumnCount * storage.LeadingDimension + RowCount;
                if (storage.Values.Length < neededSize)
                {
                    T[] values = storage.Values;
                    ArrayUtilities.EnlargeArray(ref values, neededSize);
                    storage = new Array2D<T>(values, storage.Offset, storage.LeadingDimension);
                }
                else
                {
                    // Stale data left by earlier deletions is cleared so the new column starts at
                    // zero.
                    Array.Clear(storage.Values, ColumnCount * storage.LeadingDimension, RowCount);
                }
            }
            else
            {
                if (ColumnCount == storage.LeadingDimension)
                {
                    int neededSize = RowCount * (storage.LeadingDimension + 1);
                    if (storage.Values.Length < neededSize)
                    {
                        T[] values = storage.Values;
                        ArrayUtilities.EnlargeArray(ref values, neededSize);
                        storage = new Array2D<T>(values, storage.Offset, storage.LeadingDimension);
                    }
                    // Storage columns, which here are matrix rows, move from last to first so no
                    // unmoved data is overwritten.
                    for (int j = RowCount - 1; j > 0; j--)
                    {
                        // Shift values starting from the row up to make room for the column we are adding.
                        Array.Copy(storage.Values, storage.Offset + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + j * (storage.LeadingDimension + 1), ColumnCount);
                    }
                    storage = new Array2D<T>(storage.Values, storage.Offset, 
                        storage.LeadingDimension + 1);
                }
                for (int j = 0; j < RowCount; j++)
                {
                    storage[j, ColumnCount] = Operations<T>.Zero;
                }
            }
            ColumnCount++;
        }

        /// <remarks/>
        void IResizableMatrix<T>.AppendColumn(Vector<T> values)
        {
            // The zero column is appended first, then the values are copied into the new last
            // column.
            if (values.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Row);
            }

            ((IResizableMatrix<T>)this).AppendColumn();
            var dummy = values.CopyTo(GetColumn(ColumnCount - 1));
        }

        /// <remarks/>
        void IResizableMatrix<T>.AppendRows(Matrix<T> values)
        {
            ((IResizableMatrix<T>)this).InsertRows(RowCount, values);
        }

        /// <remarks/>
        void IResizableMatrix<T>.AppendColumns(Matrix<T> values)
        {
            ((IResizableMatrix<T>)this).InsertColumns(ColumnCount, values);
        }

        /// <remarks/>
        void IResizableMatrix<T>.InsertRow(int index, Vector<T> values)
        {
            // Inserting at the end is handled as an append, which performs its own checks.
            if (index == RowCount)
            {
                ((IResizableMatrix<T>)this).AppendRow(values);
                return;
            }

            if (index < 0 || index > RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (values.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Column);
            }
            // CloneData packs the data and makes it column-major, which the layout test below
            // depends on.
            if (storage.Offset != 0)
            {
                CloneData();
            }

            // Transposed: everything from storage column index to the end of the array moves one
            // storage column on. Elements pushed past the array end are dropped, and the opened
            // column receives the values at the end of the method.
            if (this.Attributes.IsTransposed)
            {
                int neededSize = RowCount * storage.LeadingDimension + ColumnCount;
                if (storage.Values.Length < neededSize)
                {
                    T[] array = storage.Values;
                    ArrayUtilities.EnlargeArray(ref array, neededSize);
                    storage = new Array2D<T>(array, storage.Offset, storage.LeadingDimension);
                }

                // Shift values starting from the specified row up to make room for the row we are adding.
                Array.Copy(
                    storage.Values, storage.Offset + index * storage.LeadingDimension,
                    storage.Values, storage.Offset + (index + 1) * storage.LeadingDimension,
                    storage.Values.Length - storage.Offset - (index + 1) * storage.LeadingDimension);
            }
            else
            {
                // When the padding already has a spare slot, the rows from index on move down one
                // slot within each column.
                if (RowCount == storage.LeadingDimension)
                {
                    // Column-major with no spare slot in each column: the leading dimension grows
                    // by one.
                    int neededSize = ColumnCount * (storage.LeadingDimension + 1);
                    if (storage.Values.Length < neededSize)
                    {
                        T[] array = storage.Values;
                        ArrayUtilities.EnlargeArray(ref array, neededSize);
                        storage = new Array2D<T>(array, storage.Offset, storage.LeadingDimension);
                    }
                    // Walking columns from last to first, each column's part from index on moves
                    // to its new place one slot further on, then its part above index moves to the
                    // new column start. Column 0 keeps its top part, hence the break. For a packed
                    // 3 by 2 matrix inserting at row 1, column 1's rows 1 to 2 go from 4 and 5 to
                    // 6 and 7, its row 0 goes from 3 to 4, then column 0's rows 1 to 2 go from 1
                    // and 2 to 2 and 3.
                    for (int j = ColumnCount - 1; j >= 0; j--)
                    {
                        // Shift values starting from the row up to make room for the row we are adding.
                        Array.Copy(
                            storage.Values, storage.Offset + index + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + index + 1 + j * (storage.LeadingDimension + 1),
                            RowCount - index);

                        if (j == 0)
                        {
                            break;
                        }

                        Array.Copy(storage.Values, storage.Offset + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + j * (storage.LeadingDimension + 1),
                            index);
                    }
                    storage = new Array2D<T>(storage.Values, storage.Offset, 
                        storage.LeadingDimension + 1);
                }
                else
                {
                    // With a spare slot already there, each column just shifts its elements from
                    // index on down one slot within its own span.
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        Array.Copy(
                            storage.Values, storage.Offset + index + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + index + 1 + j * storage.LeadingDimension,
                            RowCount - index);
                    }
                }
            }
            // RowCount grows before the copy because GetRow validates the index against it.
            RowCount++;

            var dummy = values.CopyTo(GetRow(index));
        }

        /// <remarks/>
        void IResizableMatrix<T>.InsertColumn(int index, Vector<T> values)
        {
            if (index == ColumnCount)
            {
                ((IResizableMatrix<T>)this).AppendColumn(values);
                return;
            }

            if (index < 0 || index > ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (values.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Row);
            }
            if (storage.Offset != 0)
            {
                CloneData();
            }

            // Column-major: the storage columns from index on move one column on, and elements
            // pushed past the array end are dropped.
            if (!this.Attributes.IsTransposed)
            {
                int neededSize = ColumnCount * storage.LeadingDimension + RowCount;
                if (storage.Values.Length < neededSize)
                {
                    T[] array = storage.Values;
                    ArrayUtilities.EnlargeArray(ref array, neededSize);
                    storage = new Array2D<T>(array, storage.Offset, storage.LeadingDimension);
                }

                // Shift values starting from the specified column up to make room for the column we are adding.
                Array.Copy(
                    storage.Values, storage.Offset + index * storage.LeadingDimension,
                    storage.Values, storage.Offset + (index + 1) * storage.LeadingDimension,
                    storage.Values.Length - storage.Offset - (index + 1) * storage.LeadingDimension);
            }
            else
            {
                // Transposed without a spare slot: the leading dimension grows by one, and storage
                // columns (matrix rows) move from last to first, each split at index as in
                // InsertRow.
                if (ColumnCount == storage.LeadingDimension)
                {
                    int neededSize = RowCount * (storage.LeadingDimension + 1);
                    if (storage.Values.Length < neededSize)
                    {
                        T[] array = storage.Values;
                        ArrayUtilities.EnlargeArray(ref array, neededSize);
                        storage = new Array2D<T>(array, storage.Offset, storage.LeadingDimension);
                    }
                    for (int j = RowCount - 1; j >= 0; j--)
                    {
                        // Shift values starting from the column up to make room for the column we are adding.
                        Array.Copy(
                            storage.Values, storage.Offset + index + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + index + 1 + j * (storage.LeadingDimension + 1),
                            ColumnCount - index);

                        if (j == 0)
                        {
                            break;
                        }

                        Array.Copy(storage.Values, storage.Offset + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + j * (storage.LeadingDimension + 1),
                            index);
                    }
                    storage = new Array2D<T>(storage.Values, storage.Offset, 
                        storage.LeadingDimension + 1);
                }
            }
            ColumnCount += 1;

            // The new column is filled once ColumnCount includes it.
            Vector<T> dummy = values.CopyTo(GetColumn(index));     
        }

        /// <remarks/>
        void IResizableMatrix<T>.InsertRows(int index, Matrix<T> values)
        {
            // index may equal RowCount, which appends the rows at the end.
            if (index < 0 || index > RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (values.ColumnCount != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "values", DimensionType.Column);
            }
            if (storage.Offset != 0)
            {
                CloneData();
            }

            if (this.Attributes.IsTransposed)
            {
                // Transposed: the last row needed is a storage column that starts at (RowCount +
                // values.RowCount - 1) * LeadingDimension and holds ColumnCount elements.
                int neededSize = (RowCount + values.RowCount - 1) * storage.LeadingDimension + ColumnCount;
                if (storage.Values.Length < neededSize)
                {
                    T[] array = storage.Values;
                    ArrayUtilities.EnlargeArray(ref array, neededSize);
                    storage = new Array2D<T>(array, storage.Offset, storage.LeadingDimension);
                }

                // Inserting at the end leaves existing rows in place, so no shift is needed.
                if (index < RowCount)
                {
                    // Shift values starting from the specified row up to make room for the rows we are adding.
                    Array.Copy(
                        storage.Values, storage.Offset + index * storage.LeadingDimension,
                        storage.Values, storage.Offset + (index + values.RowCount) * storage.LeadingDimension,
                        storage.Values.Length - storage.Offset - (index + values.RowCount) * storage.LeadingDimension);
                }
            }
            else
            {
                // Column-major: when the spare slots cannot hold the new rows, the leading
                // dimension grows by the full number of inserted rows. Columns then move from last
                // to first, split at index, as in InsertRow.
                if (RowCount + values.RowCount > storage.LeadingDimension)
                {
                    int neededSize = ColumnCount * (storage.LeadingDimension + values.RowCount);
                    if (storage.Values.Length < neededSize)
                    {
                        T[] array = storage.Values;
                        ArrayUtilities.EnlargeArray(ref array, neededSize);
                        storage = new Array2D<T>(array, storage.Offset, storage.LeadingDimension);
                    }
                    for (int j = ColumnCount - 1; j >= 0; j--)
                    {
                        // Shift values starting from the row up to make room for the rows we are adding.
                        Array.Copy(
                            storage.Values, storage.Offset + index + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + index + values.RowCount + j * (storage.LeadingDimension + values.RowCount),
                            RowCount - index);

                        if (j == 0)
                        {
                            break;
                        }

                        Array.Copy(storage.Values, storage.Offset + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + j * (storage.LeadingDimension + values.RowCount),
                            index);
                    }
                    storage = new Array2D<T>(storage.Values, storage.Offset, 
                        storage.LeadingDimension + values.RowCount);
                }
                else
                {
                    // The padding holds the new rows, so the rows from index on move down within
                    // each column.
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        Array.Copy(
                            storage.Values, storage.Offset + index + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + index + values.RowCount + j * storage.LeadingDimension,
                            RowCount - index);
                    }
                }
            }
            // RowCount grows before the copy so the target submatrix lies inside the matrix.
            RowCount += values.RowCount;

            // The target covers rows index through index + values.RowCount - 1 inclusive.
            // Inserting zero rows gives an end one before the start, the empty-range case that the
            // strided GetSubmatrix exempts from bounds checks.
            var dummy = values.CopyTo(GetSubmatrix(index, index + values.RowCount - 1, 0, ColumnCount - 1));
        }

        /// <remarks/>
        void IResizableMatrix<T>.InsertColumns(int index, Matrix<T> values)
        {
            // index may equal ColumnCount, which appends at the end.
            if (index < 0 || index > ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (values.RowCount != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "values", DimensionType.Row);
            }
            if (storage.Offset != 0)
            {
                CloneData();
            }

            if (!this.Attributes.IsTransposed)
            {
                // Column-major: the last column needed starts at (ColumnCount + values.ColumnCount
                // - 1) * LeadingDimension and holds RowCount elements.
                int neededSize = (ColumnCount + values.ColumnCount - 1) * storage.LeadingDimension + RowCount;
                if (storage.Values.Length < neededSize)
                {
                    T[] array = storage.Values;
                    ArrayUtilities.EnlargeArray(ref array, neededSize);
                    storage = new Array2D<T>(array, storage.Offset, storage.LeadingDimension);
                }

                if (index < ColumnCount)
                {
                    // Shift values starting from the specified column up to make room for the columns we are adding.
                    Array.Copy(
                        storage.Values, storage.Offset + index * storage.LeadingDimension,
                        storage.Values, storage.Offset + (index + values.ColumnCount) * storage.LeadingDimension,
                        storage.Values.Length - storage.Offset - (index + values.ColumnCount) * storage.LeadingDimension);
                }
            }
            else
            {
                // Transposed: when the spare slots in each storage column cannot hold the new
                // columns, the leading dimension grows by the full count. Storage columns then
                // move from last to first, split at index.
                if (ColumnCount + values.ColumnCount > storage.LeadingDimension)
                {
                    int neededSize = RowCount * (storage.LeadingDimension + values.ColumnCount);
                    if (storage.Values.Length < neededSize)
                    {
                        T[] array = storage.Values;
                        ArrayUtilities.EnlargeArray(ref array, neededSize);
                        storage = new Array2D<T>(array, storage.Offset, storage.LeadingDimension);
                    }
                    for (int j = RowCount - 1; j >= 0; j--)
                    {
                        // Shift values starting from the column up to make room for the columns we are adding.
                        Array.Copy(
                            storage.Values, storage.Offset + index + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + index + values.ColumnCount + j * (storage.LeadingDimension + values.ColumnCount),
                            ColumnCount - index);

                        if (j == 0)
                        {
                            break;
                        }

                        Array.Copy(storage.Values, storage.Offset + j * storage.LeadingDimension,
                            storage.Values, storage.Offset + j * (storage.LeadingDimension + values.ColumnCount),
                            index);
                    }
                    storage = new Array2D<T>(storage.Values, storage.Offset, storage.LeadingDimension + values.ColumnCount);
                }
            }
            // The count grows before the copy so the target submatrix lies inside the matrix.
            ColumnCount += values.ColumnCount;

            var dummy = values.CopyTo(GetSubmatrix(0, RowCount - 1, index, index + values.ColumnCount - 1));
        }

        /// <remarks/>
        void IResizableMatrix<T>.ReplaceRows(int index, int count, Matrix<T> values)
        {
            ((IResizableMatrix<T>)this).DeleteRows(index, count);
            ((IResizableMatrix<T>)this).InsertRows(index, values);
        }

        /// <remarks/>
        void IResizableMatrix<T>.ReplaceColumns(int index, int count, Matrix<T> values)
        {
            ((IResizableMatrix<T>)this).DeleteColumns(index, count);
            ((IResizableMatrix<T>)this).InsertColumns(index, values);
        }
        #endregion
    }
}
