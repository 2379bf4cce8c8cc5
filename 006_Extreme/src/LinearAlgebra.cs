using Extreme.Statistics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme
{
    #region SliceVector

    /// <summary>
    /// Represents a slice of a vector.
    /// </summary>
    /// <typeparam name="A">The type of which slice and base vector consist of.</typeparam>
    sealed class SliceVector<A> : Extreme.Mathematics.Vector<A>
    {
        #region Private fields
        Extreme.Mathematics.Vector<A> baseVect;
        #endregion

        #region Private properties
        int start, stride;
        #endregion

        #region Constructors
        internal SliceVector(Extreme.Mathematics.Vector<A> vector, Extreme.Mathematics.Slice slice, Extreme.Mathematics.Intent intent)
                : base(slice.Length, vector.Attributes.ForView(intent))
        {
            baseVect = vector;
            start = slice.Start;
            stride = slice.Stride;

            // Is it a writable view? We need to ensure that the original vector is marked as writable.
            if (intent == Extreme.Mathematics.Intent.WritableView)
            {
                // The mutability check runs before the base is flagged as having a writable view.
                // A failing check therefore leaves the base's attributes unchanged.
                vector.Attributes.EnsurePropertyValue(Extreme.Mathematics.ArrayMutability.MutableValues);
                vector.Attributes = vector.Attributes.WithWritableView();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SliceVector&lt;A&gt;" /> class.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <param name="start">The start.</param>
        /// <param name="length">The length.</param>
        /// <param name="stride">The stride.</param>
        /// <param name="intent">The intent.</param>
        internal SliceVector(Extreme.Mathematics.Vector<A> vector, int start, int length, int stride, Extreme.Mathematics.Intent intent)
            : this(vector, new Extreme.Mathematics.Slice(start, length, stride), intent)
        {
        }
        #endregion

        #region IsElementWritable method
        /// <summary>
        /// Determines whether an element can be written.
        /// </summary>
        /// <param name="index"></param>
        /// <returns><c>true</c> if the element can be written; otherwise <c>false</c>.</returns>
        public override bool IsElementWritable(int index)
        {
            if (this.IsReadOnly)
                return false;
            if (index < 0 || index >= this.Length)
                throw new ArgumentOutOfRangeException("index");
            // Maps the slice index to the base index. With start 2 and stride 3, index 4 maps to
            // 14.
            return baseVect.IsElementWritable(start + index * stride);
        }
        #endregion

        #region TryEnsureWritable methods
        /// <summary>
        /// Makes the whole vector writable, if possible.
        /// </summary>
        /// <returns><c>true</c> if the vector is writable; otherwise <c>false</c>.</returns>
        public override bool TryEnsureWritable()
        {
            if (this.Attributes.IsReadOnly)
                return false;
            // If the slice is copy-on-write, or the base cannot be made writable, the slice clones
            // the base with every element writable. It then writes through its own copy and no
            // longer affects the original vector. Marking copy as not avoidable records that a
            // private copy now exists.
            if (this.Attributes.CopyOnWrite || !baseVect.TryEnsureWritable())
            {
                baseVect = baseVect.Clone(Mathematics.LinearAlgebra.CloningMethod.AllElementsWritable);
                this.Attributes = this.Attributes.WithCopyAvoidable(false);
            }
            return true;
        }

        /// <summary>
        /// Makes the slice writable, if possible.
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns><c>true</c> if the range is writable; otherwise <c>false</c>.</returns>
        public override bool TryEnsureWritable(int startIndex, int endIndex)
        {
            if (this.Attributes.IsReadOnly)
                return false;
            // Same rule as the whole-vector overload, but only the requested range is asked of the
            // base first. On failure the entire base is still cloned.
            int baseFirst = start + startIndex * stride, baseLast = start + endIndex * stride;
            if (this.Attributes.CopyOnWrite || !baseVect.TryEnsureWritable(Math.Min(baseFirst, baseLast), Math.Max(baseFirst, baseLast)))
            {
                baseVect = baseVect.Clone(Mathematics.LinearAlgebra.CloningMethod.AllElementsWritable);
                this.Attributes = this.Attributes.WithCopyAvoidable(false);
            }
            return true;
        }

        /// <summary>
        /// Makes an element writable, if possible.
        /// </summary>
        /// <param name="index"></param>
        /// <returns><c>true</c> if the element is writable; otherwise <c>false</c>.</returns>
        public override bool TryEnsureWritable(int index)
        {
            if (this.Attributes.IsReadOnly)
                return false;
            // Same rule as above, applied to a single element.
            if (this.Attributes.CopyOnWrite || !baseVect.TryEnsureWritable(start + index * stride))
            {
                baseVect = baseVect.Clone(Mathematics.LinearAlgebra.CloningMethod.AllElementsWritable);
                this.Attributes = this.Attributes.WithCopyAvoidable(false);
            }
            return true;
        }
        #endregion

        #region GetValue(int index) method
        /// <summary>
        /// Gets the value of an element at given position.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>Value at given position.</returns>
        public override A GetValue(int index)
        {
            // There is no bounds check here, so the base vector's indexer decides what happens for
            // out-of-range positions.
            return baseVect[start + index * stride];
        }
        #endregion

        #region SetValue(int index) method
        /// <summary>
        /// Sets the value of an element at given position. <para/>
        /// This always throws for write-protected vectors.
        /// </summary>
        /// <param name="value">Value to be set.</param>
        /// <param name="index">Index of the element.</param>
        public override void SetValue(A value, int index)
        {
            // Only the read-only flag is checked. Per-element writability is left to the base
            // vector's indexer.
            if (this.Attributes.IsReadOnly)
                throw new Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException();
            baseVect[start + index * stride] = value;
        }
        #endregion

        #region CloneData() method
        /// <summary>
        /// Clones the data of the slice.
        /// </summary>
        public override void CloneData()
        {
            // ToArray returns the list of this slice.
            baseVect = Extreme.Mathematics.ArrayMath.AsVector<A>(this.ToArray(), Extreme.Mathematics.ArrayMutability.MutableStructure);
            // ToArray produced a fresh contiguous copy of just the slice, so the mapping into it
            // becomes the identity.
            start = 0;
            stride = 1;
        }
        #endregion
    }
    #endregion

    #region SparseIterator
    /// <summary>
    /// Provides a way to efficiently iterate over sparse vector elements.
    /// </summary>
    /// <typeparam name="A">Array element type.</typeparam>
    struct SparseIterator<A>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SparseIterator{A}"/> structure.
        /// </summary>
        /// <param name="length">Length or array slice to iterate.</param>
        /// <param name="sparseArray1D">Sparse array with indices to iterate.</param>
        /// <param name="values">Array of values corresponding to the indices set in <paramref name="sparseArray1D"/>.</param>
        public SparseIterator(int length, Extreme.Collections.Array1D<int> sparseArray1D, A[] values)
        {
            this.start = sparseArray1D.Offset;
            // end is exclusive. Length entries are taken from the index array starting at its
            // offset.
            this.end = this.start + length;
            this.indexes = sparseArray1D.Values;
            this.values = values;
        }

        private readonly int start, end;
        private readonly int[] indexes;
        private readonly A[] values;

        /// <summary>
        /// Gets all values from the fibers according to its indices.
        /// </summary>
        /// <param name="start">Array slice start.</param>
        /// <param name="end">Array slice past-the-end index.</param>
        /// <param name="indexes">Indices of the values.</param>
        /// <param name="values">The values of the fiber.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        internal void GetValues(out int start, out int end, out int[] indexes, out A[] values)
        {
            start = this.start;
            end = this.end;
            indexes = this.indexes;
            values = this.values;
        }

        /// <summary>
        /// Gets the index-value pairs.
        /// </summary>
        public IEnumerable<Extreme.Mathematics.LinearAlgebra.IndexValuePair<A>> Pairs
        {
            get
            {
                for (int i = start; i < end; i++)
                {
                    A value = values[i];
                    // Stored zeros are skipped, so Pairs can yield fewer pairs than Length.
                    if (!Extreme.Mathematics.Operations<A>.IsZero(value))
                        yield return new Extreme.Mathematics.LinearAlgebra.IndexValuePair<A>(indexes[i], value);
                }
            }
        }

        /// <summary>
        /// Gets the number of values stored in the <see cref="SparseIterator{A}"/>.
        /// </summary>
        public int Length { get { return this.end - this.start; } }

        /// <summary>
        /// Gets the start position of the slice.
        /// </summary>
        public int Start { get { return this.start; } }

        /// <summary>
        /// Gets the past end position of the slice.
        /// </summary>
        public int End { get { return this.end; } }

        /// <summary>
        /// Gets the array of indices.
        /// </summary>
        public int[] Indices { get { return indexes; } }

        /// <summary>
        /// Gets the array of values.
        /// </summary>
        public A[] Values { get { return values; } }

        /// <summary>
        /// Places all values according to its indexes in the given array.
        /// </summary>
        /// <param name="array">The array.</param>
        public void CopyTo(A[] array)
        {
            for (int i = start; i < end; i++)
            {
                int index = indexes[i];
                array[index] = values[i - start];
            }
        }

        /// <summary>
        /// Places all values according to their permuted indexes in the given array.
        /// </summary>
        /// <param name="permutation">The permutation applied to the indexes.</param>
        /// <param name="array">The array.</param>
        public void CopyTo(Extreme.Mathematics.Permutation permutation, A[] array)
        {
            // The identity permutation takes the shorter path without looking up each index.
            if (permutation.IsIdentity)
            {
                CopyTo(array);
                return;
            }
            for (int i = start; i < end; i++)
            {
                int index = indexes[i];
                array[permutation[index]] = values[i - start];
            }
        }

        /// <summary>
        /// Moves all values at the stored indexes from the given array, clearing them there.
        /// </summary>
        /// <param name="array">The array.</param>
        public void MoveFrom(A[] array)
        {
            for (int i = start; i < end; i++)
            {
                int index = indexes[i];
                values[i - start] = array[index];
                // Each source slot is reset to default(A) after its value is taken, leaving the
                // dense array cleared at the stored positions.
                array[index] = default(A);
            }
        }
    }
    #endregion

    #region FiberOperations
    static class FiberOperations
    {
        /// <summary>
        /// Computes the inner product of two fibers.
        /// </summary>
        /// <param name="a">The first fiber.</param>
        /// <param name="b">The second fiber.</param>
        public static double InnerProduct(SparseCompressedVector<double> a, SparseCompressedVector<double> b)
        {
            var p = a.Iterator();
            var q = b.Iterator();

            int aStart, aEnd, bStart, bEnd;
            p.GetValues(out aStart, out aEnd, out var ai, out _);
            q.GetValues(out bStart, out bEnd, out var bi, out _);

            int m = aEnd - aStart;
            int n = bEnd - bStart;

            // Make sure we arrange sparse vectors in the correct order, because
            // we have two specialised implementations, depending on the ratio
            // of non-zero elements.
            if (m == 0 || n == 0)
                return 0;
            if (12 * m < n)
                return UnbalancedInnerProduct(a, b);
            if (12 * n < m)
                return UnbalancedInnerProduct(b, a);

            // Sparse vectors ar of comparable size, so we merge them.
            double s = 0;
            double[] av = p.Values;
            double[] bv = q.Values;
            // The merge walks both index arrays in step, so each must be sorted ascending. i and j
            // always hold the current index of a and b.
            int i = ai[aStart], j = bi[bStart];

            while (true)
            {
                // a is behind, so move a forward. Running out of a ends the product, because
                // nothing left in b can match.
                if (i < j)
                {
                    if (++aStart == aEnd)
                        break;
                    i = ai[aStart];
                    continue;
                }
                // b is behind, so skip b forward until it reaches or passes i. Running out of b
                // means no further matches.
                while (j < i)
                {
                    if (++bStart == bEnd)
                        return s;
                    j = bi[bStart];
                }
                // j passed i, so i has no partner in b. Go back to the outer loop to move a
                // forward.
                if (i != j)
                    continue;
                // Equal indices contribute one product term, and both cursors move past the
                // matched pair.
                s += av[aStart++] * bv[bStart++];
                if (aStart == aEnd || bStart == bEnd)
                    break;
                i = ai[aStart];
                j = bi[bStart];
            }
            return s;
        }

        /// <summary>
        /// Computes the inner product of two extremely different-sized fibers.
        /// </summary>
        /// <param name="a">The first fiber.</param>
        /// <param name="b">The second fiber.</param>
        static double UnbalancedInnerProduct(SparseCompressedVector<double> a, SparseCompressedVector<double> b)
        {
            var p = a.Iterator();
            var q = b.Iterator();

            double s = 0;
            p.GetValues(out var aStart, out var aEnd, out var ai, out var av);
            q.GetValues(out var bStart, out var bEnd, out var bi, out var bv);

            // Stops early once b's window is empty, since no remaining index of a can match.
            for (int i = aStart; i < aEnd && bStart < bEnd; i++)
            {
                int index = ai[i];
                // TryFindIndex writes its result back into bStart, so each later search starts
                // there and the window only shrinks. This relies on ai being ascending too. After
                // a hit, bStart++ skips the entry just used.
                if (SortedSearch.TryFindIndex(bi, bStart, bEnd - bStart, index, out bStart))
                    s += av[i] * bv[bStart++];
            }
            return s;
        }
    }
    #endregion

    #region SparseArrays
    /// <summary>
    /// Represents a subarray of an array structured in a way that
    /// is convenient for the implementation of some algorithms like Cholesky decomposition.
    /// </summary>
    /// <typeparam name="A">The element type of the array.</typeparam>
    class BandArray<A>
    {
        #region Private and public fields
        Extreme.Collections.Array2D<A> array2D;
        readonly int halfBandwidth;
        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="BandArray{A}" /> class.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="halfBandwidth">The half bandwidth.</param>
        public BandArray(int size, int halfBandwidth)
        {
            this.halfBandwidth = halfBandwidth;
            // Each column stores 1 + halfBandwidth entries. Size 5 with half bandwidth 2 needs 15
            // elements and has leading dimension 3.
            array2D = new Extreme.Collections.Array2D<A>(new A[(1 + halfBandwidth) * size], 0, 1 + halfBandwidth);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandArray{A}" /> class.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="halfBandwidth">The half bandwidth.</param>
        /// <param name="start">The start.</param>
        /// <param name="startBand">if set to <c>true</c> [start band].</param>
        public BandArray(int size, int halfBandwidth, int start, bool startBand)
        {
            this.halfBandwidth = start;
            // With start 1 and half bandwidth 2, each column holds 4 rows. When startBand is set,
            // 2 extra leading slots are reserved, giving 6 columns-worth of stride per column, an
            // offset of 2 and a buffer of 6 * size.
            int rows = start + 1 + halfBandwidth;
            int vStart = startBand ? halfBandwidth : 0;
            int cols = vStart + rows;
            array2D = new Extreme.Collections.Array2D<A>(new A[cols * size], vStart, cols);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandArray{A}" /> class.
        /// </summary>
        /// <param name="band">The band.</param>
        /// <param name="forward">The forward.</param>
        /// <param name="backward">The backward.</param>
        public BandArray(int band, A[] forward, int backward, int stride1)
        {
            this.halfBandwidth = band;
            this.array2D = new Extreme.Collections.Array2D<A>(forward, backward, stride1);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BandArray{A}" /> class.
        /// </summary>
        /// <param name="band">The band.</param>
        /// <param name="array">The array.</param>
        public BandArray(int band, Extreme.Collections.Array2D<A> array)
        {
            this.halfBandwidth = band;
            this.array2D = array;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the array.
        /// </summary>
        public Extreme.Collections.Array2D<A> Array { get { return array2D; } }
        /// <summary>
        /// Gets the half bandwidth of the array.
        /// The total bandwidth is twice this value plus one.
        /// </summary>
        public int HalfBandwidth { get { return halfBandwidth; } }
        #endregion

        #region Array dependent properties
        /// <summary>
        /// Gets the half bandwidth reduced by the given number of columns, but not less than zero.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <returns>The remaining half bandwidth.</returns>
        public int MaxBandwidth(int columns)
        {
            // The result is never negative. With half bandwidth 3, 5 columns gives 0 and 1 column
            // gives 2.
            return Math.Max(halfBandwidth - columns, 0);
        }
        #endregion

        /// <summary>
        /// Clones the underlying array.
        /// </summary>
        /// <returns>A copy of this <see cref="BandArray{A}" />.</returns>
        public BandArray<A> Clone()
        {
            // MemberwiseClone would share array2D with the original, so the storage is cloned
            // separately. halfBandwidth is copied by value.
            var copy = (BandArray<A>)this.MemberwiseClone();
            copy.array2D = array2D.Clone();
            return copy;
        }

        /// <summary>
        /// Gets or sets an item by the specified rows.
        /// </summary>
        /// <value>
        /// The item.
        /// </value>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        public A this[int row, int column]
        {
            // Element (row, column) lives at storage row row + halfBandwidth - column of the same
            // column. With halfBandwidth 2, element (3, 1) is at storage (4, 1), and every
            // diagonal element (k, k) is at storage row 2.
            get { return array2D[row + halfBandwidth - column, column]; }

            set { array2D[row + halfBandwidth - column, column] = value; }
        }

        public Extreme.Collections.ArraySlice<A> RowFrom(int row, int column)
        {
            // A stride of LeadingDimension - 1 moves one column right while keeping the same
            // matrix row under the row + halfBandwidth - column mapping.
            return array2D.VectorFrom(row + halfBandwidth - column, column, array2D.LeadingDimension - 1);
        }

        public Extreme.Collections.ArraySlice<A> DiagonalFrom(int row)
        {
            // Starts at column 0 and uses the same stride as RowFrom, so it walks along matrix row
            // `row`.
            return array2D.VectorFrom(row + halfBandwidth, 0, array2D.LeadingDimension - 1);
        }

        public Extreme.Collections.ArraySlice<A> ColumnFrom(int row, int column)
        {
            // Walks down one stored column from the given matrix row.
            return (Extreme.Collections.ArraySlice<A>)array2D.ColumnFrom(row + halfBandwidth - column, column);
        }

        public Extreme.Collections.ArraySlice<A> ColumnBackwards(int column)
        {
            // Starts at matrix row 0 of the column, which is the top of the stored band for that
            // column.
            return (Extreme.Collections.ArraySlice<A>)array2D.ColumnFrom(halfBandwidth - column, column);
        }

        public Extreme.Collections.ArraySlice<A> BandColumn(int column)
        {
            // Reads along the storage row of the given column, in the storage's own row direction
            // rather than the matrix's.
            return array2D.RowFrom(halfBandwidth - column, column);
        }
    }
    #endregion
}
