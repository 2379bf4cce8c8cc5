using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a real vector of double floating-point numbers that is
    /// stored in a sparse format.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A sparse vector stores only its nonzero component, and thus uses
    /// considerably less memory than a dense vector if most of the vector's
    /// components are zero. Otherwise, the dense representation is preferred.
    /// </para>
    /// <para>
    /// To construct a <B>SparseVector</B> instance, use the static methods in
    /// the <see cref="Vector"/> class.
    /// </para>
    /// <para>
    /// For more information and examples on how to compute with vectors,
    /// please see <A Href="Task_Computing_Vectors.htm">Computing With Vectors</A>.
    /// </para>
    /// </remarks>
    /// <example>
    /// The following code constructs a simple <B>SparseVector</B> instance:
    /// <code lang="CS">
    /// SparseVector v = new SparseVector(10);
    /// v[3] = 2;
    /// v[5] = 3;
    /// v[8] = 1;
    /// Console.WriteLine(v);
    /// </code>
    /// <code lang="VB">
    /// Dim v As New SparseVector(10)
    /// v(3) = 2
    /// v(5) = 3
    /// v(8) = 1
    /// Console.WriteLine(v)
    /// </code>
    /// This example produces the following output:
    /// <pre>
    /// [0 0 0 2 0 3 0 0 0 1]
    /// </pre>
    /// </example>
    [DebuggerTypeProxy(typeof(SparseVector.FV))]
    public sealed class SparseVector : Vector, MU, SK<double>
    {
        /// <summary>
        /// Component values of the stored entries; only the first bnz slots are meaningful, the
        /// rest is spare capacity.
        /// </summary>
        double[] v;
        /// <summary>
        /// Component indexes parallel to v, kept in strictly increasing order over the first bnz
        /// slots so that binary search works.
        /// </summary>
        int[] ix;
        /// <summary>
        /// Number of stored entries. Every loop over the storage stops here, never at the array
        /// length.
        /// </summary>
        int bnz;
        // Indicates whether zero values are kept in the index/value storage
        // when a component is set to zero through SetValue. Unless it is set,
        // such entries are removed from the storage.
        bool isFixed;

        #region Vector constructors

        /// <summary>
        /// Takes ownership of both arrays without copying or checking them, so the caller must pass
        /// sorted, duplicate-free indexes of equal length.
        /// </summary>
        internal SparseVector(int length, double[] elements, int[] indexes)
            : base(length)
        {
            v = elements;
            ix = indexes;
            bnz = elements.Length;
        }

        /// <summary>
        /// Initializes a sparse vector with the given length.
        /// </summary>
        /// <param name="length">
        /// Length of the vector.
        /// </param>
        public SparseVector(int length)
            : this(length, Math.Min(4, length))
        {
        }

        /// <summary>
        /// Initializes a sparse vector with the given length and initial
        /// storage capacity.
        /// </summary>
        /// <param name="length">
        /// Length of the vector.
        /// </param>
        /// <param name="capacity">
        /// The number of nonzero components that can be stored without
        /// reallocation.
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>
        /// The <paramref name="capacity"/> argument is negative.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// The <paramref name="capacity"/> argument is greater than the
        /// value of the <paramref name="length"/> argument.
        /// </para>
        /// </exception>
        public SparseVector(int length, int capacity)
            : base(length)
        {
            // Capacity cannot exceed the length, because a vector of length n has at most n
            // nonzero components.
            if (capacity < 0 || capacity > length)
                throw new ArgumentOutOfRangeException("capacity");

            this.v = new double[capacity];
            this.ix = new int[capacity];
        }

        /// <summary>
        /// Initializes a sparse vector with the given length and initial
        /// storage capacity determined by the fill factor.
        /// </summary>
        /// <param name="length">
        /// Length of the vector.
        /// </param>
        /// <param name="fillFactor">
        /// An expected fill factor for the vector. This is used to determine
        /// the vector's initial capacity (which can be increased later, as
        /// needed).
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// The <paramref name="fillFactor"/> argument is negative or greater
        /// than 1.
        /// </exception>
        public SparseVector(int length, double fillFactor)
            : base(length)
        {
            if (fillFactor <= 0 || fillFactor > 1)
                throw new ArgumentOutOfRangeException("fillFactor");

            // Math.Min caps the capacity at one, so a fill factor of 0.5 on length 100 gives 1,
            // not 50; EnsureCapacity grows it later as needed.
            int capacity = Math.Min(1, (int)(fillFactor * length));
            this.v = new double[capacity];
            this.ix = new int[capacity];
        }

        /// <summary>
        /// Initializes a sparse vector given indexes and values of the
        /// nonzero components.
        /// </summary>
        /// <param name="length">
        /// Length of the vector.
        /// </param>
        /// <param name="indexes">
        /// A sorted array containing the indexes of the nonzero components.
        /// </param>
        /// <param name="values">
        /// An array containing the nonzero values. <paramref name="values"/>[i]
        /// is the value for indexes[i].
        /// </param>
        /// <remarks>
        /// <para>
        /// The <paramref name="indexes"/> and <paramref name="values"/>
        /// parameters should be sorted by the order of the index values.
        /// </para>
        /// <para>
        /// If the entries are not sorted, then this constructor sorts the
        /// entries before creating the instance.
        /// </para>
        /// <para>
        /// This constructor creates copies of the given arrays, so a subsequent
        /// update to the array contents will not affect the new vector
        /// instance. The arrays can thus be freely reused and modified after the
        /// creation of the vector instance.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// One or more index values are less than zero or larger than or equal
        /// to the <paramref name="length"/> argument.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// An argument is a <see langword="null"/> reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The length of the <paramref name="indexes"/> array is different from
        /// the length of the <paramref name="values"/> array.
        /// </exception>
        public SparseVector(int length, int[] indexes, double[] values)
            : base(length)
        {
            if (indexes == null) throw new ArgumentNullException("indexes");
            if (values == null) throw new ArgumentNullException("values");
            if (indexes.Length != values.Length)
                SAB.V("indexes", "values");

            // Each index is checked before sorting, so an invalid entry is rejected before any
            // storage is built.
            int i;
            for (i = 0; i < indexes.Length; i++)
            {
                if (indexes[i] < 0 || indexes[i] >= length)
                {
                    throw new ArgumentException();
                }
            }

            // The inputs are cloned so that sorting and merging below never change the caller's
            // arrays.
            ix = (int[])indexes.Clone();
            this.v = (double[])values.Clone();
            bnz = ix.Length;

            // If there are zero or one entries, just return
            if (bnz <= 1) return;

            // Otherwise, sort all the entries
            PV.BB(ix, this.v, 0, ix.Length);
            // Duplicate indexes are merged by summing their values in place. For example, indexes
            // {2,2,5} with values {1,3,4} become indexes {2,5} with values {4,4} and bnz = 2.
            int prevj = ix[0];
            int sv = 0;
            // sv is the write position of the last distinct index; i reads ahead of it, so the
            // compaction never overwrites an unread entry.
            for (i = 1; i < ix.Length; i++)
            {
                if (ix[i] == prevj)
                {
                    v[sv] += v[i];
                    bnz--;
                }
                else
                {
                    sv++;
                    prevj = ix[i];
                    ix[sv] = ix[i];
                    v[sv] = v[i];
                }
            }

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether zero entries are kept
        /// in storage.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if the vector must remain uncompacted
        /// at all times; otherwise <see langword="false"/>.
        /// </returns>
        /// <value>
        /// <para>
        /// If this value is <see langword="true"/>, compaction will not
        /// be performed. If the value is <see langword="false"/>, and
        /// there are zero entries in the vector, then the storage memory
        /// will be freed during the <see cref="Compact"/> operation.
        /// </para>
        /// </value>
        internal bool Fixed
        {
            // True keeps explicit zero entries in storage, which preserves the sparsity pattern.
            get
            {
                return isFixed;
            }
            set
            {
                isFixed = value;
                // Turning the flag off compacts the storage to release the spare capacity.
                if (value == false)
                    Compact();
            }
        }

        #endregion

        #region Internal and private methods

        // Does a binary search for an entry in the packed
        // index array where the entry is equal to the given 
        // index. The index array is assumed to be sorted.
        // If the entry is not found, the function returns 
        // the position of the first entry after the sought entry.

        bool Find(int i, out int j)
        {
            // Only the first bnz slots are searched; the spare capacity past bnz is ignored.
            return PV.O(ix, 0, bnz, i, out j);
        }

        /// <summary>
        /// Searches only from startindex onward, so the caller must know that the sought index is
        /// not before startindex.
        /// </summary>
        bool Find(int i, int startindex, out int j)
        {
            return PV.O(ix, startindex, bnz - startindex, i, out j);
        }

        /// <summary>
        /// Grows both parallel arrays together so they always keep the same length. Only the first
        /// bnz entries are copied.
        /// </summary>
        internal void EnsureCapacity(int size)
        {
            int prevsize = v.Length;

            if (prevsize < size)
            {
                // The growth starts from at least 4 so that a zero-length array does not loop
                // forever. For example, a size of 10 grows 4, 6, 9, 13.
                prevsize = Math.Max(4, prevsize);
                while (prevsize < size)
                {
                    // Increase the size by 50%
                    prevsize += prevsize / 2;
                }

                var newelements = new double[prevsize];
                Array.Copy(v, 0, newelements, 0, bnz);
                v = newelements;

                var newindexes = new int[prevsize];
                Array.Copy(ix, 0, newindexes, 0, bnz);
                ix = newindexes;
            }
        }

        /// <summary>
        /// Doubles the count, with a minimum of 2, but never asks for more slots than the vector
        /// has components.
        /// </summary>
        int NextCapacity() => Math.Min(Length, Math.Max(2, 2 * bnz));

        /// <summary>
        /// Grows by about 50%, for example bnz = 10 gives 15. It is not capped at Length, since
        /// offset indexes are appended beyond it.
        /// </summary>
        int NextIndexCapacity() => Math.Max(2, (3 * bnz) >> 1);

        /// <summary>
        /// Appends without searching or sorting. The caller must keep the indexes increasing, or
        /// call SortEntries afterwards.
        /// </summary>
        internal void Append(double value, int j)
        {
            int pi = bnz;
            if (pi == ix.Length)
                EnsureCapacity(NextCapacity());
            ix[pi] = j;
            v[pi] = value;
            bnz++;
        }

        /// <summary>
        /// Appends the raw stored entries of another vector. As with Append, the sort order is the
        /// caller's responsibility.
        /// </summary>
        internal void Append(SK<double> vector)
        {
            var text = vector.YD();
            int newsize = bnz + text.Count;
            if (newsize > ix.Length)
                EnsureCapacity(Math.Max(2 * ix.Length, newsize));

            Array.Copy(text.Indexes, text.Offset, ix, bnz, text.Count);
            Array.Copy(text.Values, text.Offset, this.v, bnz, text.Count);
            bnz += text.Count;
        }

        // Used when values are inserted without regard for sort order.
        internal void SortEntries()
        {
            // Sorts indexes and values together, only over the stored entries.
            PV.BB(ix, v, 0, bnz);
        }

        // Insert an element at an indicated position
        void Insert(double value, int j, int i)
        {
            // Inserting a zero is a no-op, so zeros never enter storage through this path.
            if (value == 0)
                return;
            if (bnz == v.Length)
                EnsureCapacity(NextCapacity());
            // Shifts the tail one slot to the right to open position i. The capacity is ensured
            // first so the copy stays within the array.
            Array.Copy(v, i, v, i + 1, bnz - i);
            Array.Copy(ix, i, ix, i + 1, bnz - i);
            v[i] = value;
            ix[i] = j;
            bnz++;
        }

        // Remove an element at an indicated position
        void RemoveAt(int p)
        {
            // bnz is decremented first, so the copy length bnz - p moves exactly the entries after
            // p.
            bnz--;
            Array.Copy(v, p + 1, v, p, bnz - p);
            Array.Copy(ix, p + 1, ix, p, bnz - p);
        }

        /// <summary>
        /// Compacts the vector by removing zero components from storage.
        /// </summary>
        /// <remarks>
        /// This method allows the user to request that memory allocated
        /// by the vector instance be freed.
        /// </remarks>
        public void Compact()
        {
            // Nothing is trimmed when every component is stored. Otherwise the arrays are trimmed
            // to exactly bnz; with bnz = 0 they become empty.
            if (bnz == Length)
                return;
            var newelements = new double[bnz];
            Array.Copy(v, 0, newelements, 0, bnz);
            v = newelements;

            var newindexes = new int[bnz];
            Array.Copy(ix, 0, newindexes, 0, bnz);
            ix = newindexes;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the value of the vector at the indicated position.
        /// </summary>
        /// <param name="index">
        /// The index of the required component.
        /// </param>
        /// <returns>
        /// The value of the vector at the indicated position.
        /// </returns>
        /// <remarks>
        /// The preferred method of indexing vector components is to use the
        /// indexer property.
        /// </remarks>
        public override double GetValue(int index)
        {
            int i;
            // An index that has no stored entry reads as zero.
            if (Find(index, out i))
                return v[i];
            else
                return 0;
        }

        // Alternative access method that combines searching and getting the value
        // from the sparse storage.

        internal double GetValue(int index, ref int ipos)
        {
            // ipos is a cursor kept by sequential callers. It moves forward only, so queries must
            // come in increasing index order.
            if (ipos == bnz)
                return 0;
            int id = ix[ipos];
            // The index lies before the cursor's entry and is therefore not stored; the cursor
            // stays put for the next query.
            if (index < id)
                return 0;
            if (id == index)
                return v[ipos];
            // The search starts past the cursor. On a miss, ipos becomes the insertion point,
            // which is still a valid cursor.
            if (Find(index, ipos + 1, out ipos))
                return v[ipos];
            else
                return 0;
        }

        /// <summary>
        /// Stores a value in the vector at the indicated position.
        /// </summary>
        /// <param name="value">
        /// The value to store in the vector.
        /// </param>
        /// <param name="index">
        /// The index of the component that will be set to <paramref name="value"/>.
        /// </param>
        /// <remarks>
        /// The preferred method of setting vector components is to use the
        /// indexer property. This method is provided to enable the use of
        /// assignment through an anonymous method. Because the indexer has more
        /// than one parameter, it cannot be used directly when passing an
        /// assignment to an APIs method parameter.
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// The <paramref name="index"/> argument is negative or is larger than
        /// or equal to the <see cref="Vector.Length">Length</see> of the vector.
        /// </exception>
        /// <seealso cref="Vector.this[int]"/>
        /// <seealso cref="Vector.this[Int32Sequence]"/>
        public override void SetValue(double value, int index)
        {
            // Writing a zero to an absent entry does nothing, so storage is never created for
            // zeros.
            int pos;
            if (Find(index, out pos))
            { // Keyholder already exists, so set value
                // When isFixed is set, a zero is stored in place, so the index stays in storage.
                if (value == 0 && !isFixed)
                { // Remove value if it's zero
                    RemoveAt(pos);
                }
                else
                {
                    v[pos] = value;
                }
            }
            else
            {
                // Element does not already exist; add it.
                if (value != 0)
                {
                    Insert(value, index, pos);
                }
            }
        }

        /// <summary>
        /// This is a cursor-based setter for sequential writes. position is updated so the next
        /// call can continue from it. Unlike the public overload, it removes zeros even when
        /// isFixed is set.
        /// </summary>
        internal void SetValue(double value, int index, ref int position)
        {

            if (position == 0)
            {
                // The index goes before the first entry, or storage is empty, so position 0 is the
                // insertion point.
                if ((bnz == 0) || (index < ix[0]))
                {
                    if (value != 0)
                    {
                        Insert(value, index, position);
                    }
                    return;
                }
                else
                    position = index > ix[0] ? 1 : 0;
            }
            else if (position < bnz)
            {
                int i = ix[position];
                if (i == index)
                {
                    if (value == 0)
                    {
                        RemoveAt(position);
                    }
                    else
                    {
                        v[position] = value;
                    }
                    return;
                }
                // If the index is past the cursor entry, the search resumes from the next slot.
                if (i < index)
                    position = position + 1;
                else if (ix[position - 1] >= index)
                {
                    position = 0;
                }
                else
                {
                    // The index falls strictly between ix[position-1] and ix[position], so it can
                    // be inserted without searching.
                    if (value != 0)
                    {
                        Insert(value, index, position);
                    }
                    return;
                }
            }
            else
            {
                // The cursor is at the end of storage. Appending there is allowed only when the
                // index is greater than the last stored one.
                if (ix[position - 1] >= index)
                {
                    position = 0;
                }
                else
                {
                    if (value != 0)
                    {
                        Insert(value, index, position);
                    }
                    return;
                }
            }

            // Perform binary search:
            if (Find(index, position, out position))
            { // Keyholder already exists, so set value
                if (value == 0)
                {
                    RemoveAt(position);
                }
                else
                {
                    v[position] = value;
                }
            }
            else
            {
                // Element does not already exist; add it.
                if (value != 0)
                {
                    Insert(value, index, position);
                }
            }

        }

        /// <summary>
        /// Copies the vector to the specified vector, starting at a specified
        /// index.
        /// </summary>
        /// <param name="vector">
        /// The vector which is the target of the method.
        /// </param>
        /// <param name="index">
        /// The index in the target vector at which to begin the copy operation.
        /// </param>
        /// <returns>
        /// The <paramref name="vector">target vector</paramref>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="vector"/> is a <see langword="null"/> reference.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="index"/> is negative.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The length of the current instance is greater than the length
        /// of <paramref name="vector"/> - <paramref name="index"/>.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Successive elements of the current vector are copied to the
        /// <paramref name="vector"/> argument at successive increasing indices
        /// in the <paramref name="vector"/> argument.
        /// </para>
        /// <para>
        /// If the length of the current vector is zero, no copying
        /// occurs and <paramref name="vector"/> is returned. This is not
        /// considered an error condition, so no exception is thrown.
        /// </para>
        /// </remarks>
        public override Vector CopyTo(Vector vector, int index)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            if (index < 0)
                throw new ArgumentOutOfRangeException("index");
            if ((index + Length) > vector.Length)
                throw Vector.WH("vector");

            // When the whole target is covered, it is cleared directly. Otherwise only the range
            // being overwritten is cleared, so that zeros from this vector land in the target.
            if (index == 0 && vector.Length == Length)
            {
                vector.SetToZero();
            }
            else
            {
                vector.GetSubvector(index, (index + Length) - 1).SetToZero();
            }
            // Only stored entries are written, shifted by index.
            for (int i = 0; i < bnz; i++)
                vector.SetValue(v[i], ix[i] + index);

            return vector;
        }

        /// <summary>
        /// Performs in-place element-wise division by a given vector.
        /// </summary>
        /// <param name="vector">The vector divided by.</param>
        /// <returns>
        /// A reference to this vector, after it has been divided by
        /// the specified <paramref name="vector"/>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="vector"/> is a <see langword="null"/> reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The length of <paramref name="vector"/> is different from
        /// the length of this vector.
        /// </exception>
        public override Vector ElementwiseDivideInPlace(Vector vector)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            if (Length != vector.Length)
                SAB.Z("vector");

            // Only stored entries are divided. Zero components stay zero even where the divisor is
            // zero, instead of becoming NaN.
            for (int i = 0; i < bnz; i++)
            {
                v[i] /= vector.GetValue(ix[i]);
            }

            return this;
        }

        /// <summary>
        /// Performs in-place element-wise multiplication with a given vector.
        /// </summary>
        /// <param name="vector">The vector multiplied with.</param>
        /// <returns>
        /// A reference to this vector, after it has been multiplied with
        /// the specified <paramref name="vector"/>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="vector"/> is a <see langword="null"/> reference.
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The length of <paramref name="vector"/> is different from
        /// the length of this vector.
        /// </exception>
        public override Vector ElementwiseMultiplyInPlace(Vector vector)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            if (Length != vector.Length)
                SAB.Z("vector");

            // Entries whose factor is zero are dropped. skip counts them so that the survivors are
            // shifted left in a single pass.
            int skip = 0;
            for (int i = 0; i < bnz; i++)
            {
                double factor = vector.GetValue(ix[i]);
                if (factor == 0)
                    skip++;
                else
                {
                    v[i - skip] = v[i] * factor;
                    ix[i - skip] = ix[i];
                }
            }
            bnz -= skip;
            return this;
        }


        /// <summary>
        /// Adds to a value at the specified index.
        /// </summary>
        /// <param name="index">
        /// The index of the value to modify.
        /// </param>
        /// <param name="value">
        /// The value to add to the current value.
        /// </param>
        public void AddAt(int index, double value)
        {
            // Adding zero does nothing, so no zero entry is inserted. A sum that cancels to zero
            // stays stored.
            if (value == 0)
                return;
            int pos;
            if (Find(index, out pos))
            {
                v[pos] += value;
            }
            else
            {
                Insert(value, index, pos);
            }

        }

        /// <summary>
        /// Subtracts from a value at the specified index.
        /// </summary>
        /// <param name="index">
        /// The index of the value to modify.
        /// </param>
        /// <param name="value">
        /// The value to subtract from the current value.
        /// </param>
        public void SubtractAt(int index, double value)
        {
            if (value == 0)
                return;
            int pos;
            if (Find(index, out pos))
            {
                v[pos] -= value;
            }
            else
            {
                Insert(-value, index, pos);
            }

        }

        /// <summary>
        /// Multiplies a value at the specified index.
        /// </summary>
        /// <param name="index">
        /// The index of the value to modify.
        /// </param>
        /// <param name="value">
        /// The value to multiply the current value with.
        /// </param>
        public void MultiplyAt(int index, double value)
        {
            int pos;
            if (Find(index, out pos))
            {
                v[pos] *= value;
            }
            else
            {
                // An absent entry multiplied by a finite factor stays zero, so only an infinite or
                // NaN factor creates a stored entry.
                if (!Elementary.IsFinite(value))
                    // When multiplying a storage location by infinity,
                    // the result can only be NaN. The location previously
                    // had the value 0 (zero), and is not stored yet.
                    Insert(double.NaN, index, pos);
            }

        }

        /// <summary>
        /// Divides a value at the specified index.
        /// </summary>
        /// <param name="index">
        /// The index of the value to modify.
        /// </param>
        /// <param name="value">
        /// The value to divide the current value by.
        /// </param>
        public void DivideAt(int index, double value)
        {
            int pos;
            if (Find(index, out pos))
            {
                v[pos] /= value;
            }
            else
            {
                // An absent entry divided by a nonzero value stays zero. Only a division by zero
                // produces a stored NaN.
                if (value == 0)
                    // Zero over zero is NaN
                    Insert(double.NaN, index, pos);
            }

        }

        /// <summary>
        /// Returns the sum of the values of vector components.
        /// </summary>
        /// <returns>
        /// A value that represents the sum of all vector components.
        /// </returns>
        /// <example>
        /// The following code prints the sum of a vector's components:
        /// <code lang="CS">
        /// SparseVector v = Vector.CreateSparse(1, 2, 3, 4, 5);
        /// double s = v.Sum();
        /// Console.WriteLine("v.Sum() = " + s.ToString());
        /// </code>
        /// This code produces the following result:
        /// <pre>
        /// v.Sum() = 15
        /// </pre>
        /// </example>
        public override double Sum()
        {
            double result = 0;
            for (int i = 0; i < bnz; i++)
                result += v[i];

            return result;
        }

        /// <summary>
        /// Returns a copy in the form of an array.
        /// </summary>
        /// <returns>An array containing the vector's components.</returns>
        public override double[] ToArray()
        {
            var x = new double[Length];
            // Positions that are not stored are left at the array default of zero.
            for (int i = 0; i < bnz; i++)
                x[ix[i]] = v[i];
            return x;
        }

        /// <summary>
        /// Gets a value indicating whether the vector is represented in
        /// sparse form.
        /// </summary>
        /// <value>
        /// This property is <see langword="true"/> if the vector is represented
        /// in sparse form; otherwise, it is <see langword="false"/>.
        /// </value>
        public override bool IsSparse => true;

        public override int NonzeroCount => bnz;

        /// <inheritdoc cref="Vector.ToSparseVector"/>
        public override SparseVector ToSparseVector()
        {
            // Copies only the stored entries, so the new vector does not share arrays with this
            // one.
            var nix = new int[NonzeroCount];
            Array.Copy(ix, nix, nix.Length);
            var nv = new double[NonzeroCount];
            Array.Copy(v, nv, nv.Length);
            return Vector.CreateSparse(Length, nix, nv);
        }

        /// <summary>
        /// Gets a value indicating whether the vector element at the specified
        /// index can be modified.
        /// </summary>
        /// <param name="index">The index of the element in question.</param>
        /// <returns>
        /// <see langword="true"/> if the element's can be modified;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        public override bool IsElementWritable(int index)
        {
            return true;
        }

        /// <inheritdoc/>
        public override Vector SetValue(double value)
        {
            // A zero fill only resets the count; the arrays keep their capacity.
            if (value == 0)
            {
                bnz = 0;
            }
            else
            {
                // A nonzero fill makes every component stored, so the storage becomes dense with
                // indexes 0..Length-1.
                if (v.Length < Length)
                {
                    v = new double[Length];
                    ix = new int[Length];
                }
                for (int i = 0; i < Length; i++)
                {
                    v[i] = value;
                    ix[i] = i;
                }
                bnz = Length;
            }
            return this;
        }

        /// <inheritdoc/>
        public override void Permute(Permutation permutation, bool inverse)
        {
            // A null permutation is treated as the identity.
            if (permutation == null)
                return;

            if (inverse)
            {
                for (int i = 0; i < bnz; i++)
                    ix[i] = permutation.Inverse(ix[i]);
            }
            else
            {
                for (int i = 0; i < bnz; i++)
                    ix[i] = permutation[ix[i]];
            }

            // Mapping the indexes breaks their order, so they are sorted again together with the
            // values.
            PV.BB<double>(ix, v, 0, bnz);
        }

        /// <summary>
        /// Drops entries with an absolute value below tolerance, using the same one-pass left shift
        /// as ElementwiseMultiplyInPlace. The arrays keep their capacity.
        /// </summary>
        internal SparseVector RemoveSmallEntries(double tolerance)
        {
            int zeros = 0;
            for (int i = 0; i < bnz; i++)
            {
                double element = v[i];
                if (Math.Abs(element) < tolerance)
                {
                    zeros++;
                }
                else if (zeros > 0)
                {
                    v[i - zeros] = element;
                    ix[i - zeros] = ix[i];
                }
            }
            bnz -= zeros;
            
            return this;
        }

        /// <inheritdoc/>
        public void DropEntries(Func<double, bool> condition)
        {
            if (condition == null)
                throw new ArgumentNullException("condition");
            int zeros = 0;
            for (int i = 0; i < bnz; i++)
            {
                double element = v[i];
                if (condition(element))
                {
                    zeros++;
                }
                else if (zeros > 0)
                {
                    v[i - zeros] = element;
                    ix[i - zeros] = ix[i];
                }
            }
            bnz -= zeros;
        }

        /// <inheritdoc/>
        public override Vector AddScaledInPlace(double factor, Vector vector)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            if (Length != vector.Length)
                SAB.Z("vector");

            if (factor == 0)
                return this;

            // A dense operand fills almost every component, so this vector is expanded to dense
            // storage first. After that, v lines up one-to-one with the other vector's elements.
            var dense = vector as DenseVector;
            if (!ReferenceEquals(dense, null))
            {
                // The other vector is dense, so convert this vector
                // to a dense vector.
                EnforceDense();

                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(Length, factor, dense.Storage, v);
                return this;
            }

            var sparse = vector as SparseVector;
            if (!ReferenceEquals(sparse, null))
            {
                // Each entry goes through AddAt, which costs a search and possibly an insertion
                // per entry of the other vector.
                for (int i = 0; i < sparse.bnz; i++)
                {
                    AddAt(sparse.ix[i], factor * sparse.v[i]);
                }
                return this;
            }

            return base.AddScaledInPlace(factor, vector);
        }

        /// <summary>
        /// Scatter-adds into a dense array. The array must cover every stored index.
        /// </summary>
        internal void AddScaledTo(double[] array, double multiplier)
        {
            if (multiplier == 0)
                return;

            var ixa = ix;
            var va = v;
            var n = bnz;
            for (int i = 0; i < n; i++)
                array[ixa[i]] += multiplier * va[i];
        }

        void MU.WD(double[] array, double multiplier)
        {
            AddScaledTo(array, multiplier);
        }

        /// <summary>
        /// Gathers from a dense array at the stored indexes. Absent components contribute nothing.
        /// </summary>
        internal double DotProductWith(double[] array)
        {
            var ixa = ix;
            var va = v;
            var n = bnz;
            double result = 0;
            for (int i = 0; i < n; i++)
            {
                result += array[ixa[i]] * va[i];
            }
            return result;
        }

        double MU.XD(double[] array)
        {
            return DotProductWith(array);
        }

        /// <inheritdoc/>
        public override Vector MultiplyInPlace(double factor)
        {
            // Only the stored entries are scaled. Absent zeros stay zero even for an infinite or
            // NaN factor.
            if (Length > 0)
                CoreImplementations.LinearAlgebra.MultiplyInPlace(bnz, factor, v);
            return this;
        }

        /// <inheritdoc/>
        public override double DotProduct(Vector vector)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            if (Length != vector.Length)
                SAB.Z("vector");

            // Very small vectors are handled by direct lookups, skipping the merge setup.
            switch (bnz)
            {
                case 0:
                    return 0;
                case 1:
                    return v[0] * vector.GetValue(ix[0]);
                case 2:
                    return v[0] * vector.GetValue(ix[0])
                        + v[1] * vector.GetValue(ix[1]);
            }

            var other = vector as SK<double>;
            if (!ReferenceEquals(other, null))
            {
                var oe = other.YD();
                switch (oe.Count)
                {
                    case 0:
                        return 0;
                    // If the other vector has a single stored entry, one search here replaces a
                    // full merge.
                    case 1:
                        int rip = oe.Offset;
                        int rix = oe.Indexes[rip];
                        if (Find(rix, out var posx))
                        {
                            return v[posx] * oe.Values[rip];
                        }
                        else
                        {
                            return 0;
                        }
                    default:
                        return EV.O(this, other);
                }
            }

            // This is the fallback for an operand without sparse storage: one GetValue per stored
            // entry.
            var varray = v;
            var ixa = ix;
            var n = bnz;
            double result = 0;
            for (int i = 0; i < n; i++)
            {
                result += varray[i] * vector.GetValue(ixa[i]);
            }
            return result;
        }

        /// <inheritdoc/>
        public override double DotProduct(DenseVector vector)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");
            if (Length != vector.Length)
                SAB.Z("vector");

            switch (bnz)
            {
                case 0:
                    return 0;
                case 1:
                    return v[0] * vector.GetValue(ix[0]);
                case 2:
                    return v[0] * vector.GetValue(ix[0])
                        + v[1] * vector.GetValue(ix[1]);
            }

            var varray = v;
            var rarray = vector.StorageArray;
            var ixa = ix;
            var n = bnz;
            double result = 0;
            var oArray = vector.Storage;
            // A contiguous view is indexed directly. Otherwise each index is mapped through the
            // offset and stride, for example offset 3 and stride 2 map index 4 to 11.
            if (oArray.Offset == 0 && oArray.Stride == 1)
            {
                for (int i = 0; i < n; i++)
                {
                    result += varray[i] * rarray[ixa[i]];
                }
            }
            else
            {
                var oOffset = vector.Storage.Offset;
                var oStride = vector.Storage.Stride;
                for (int i = 0; i < n; i++)
                {
                    result += varray[i] * rarray[oOffset + oStride * ixa[i]];
                }
            }
            return result;
        }

        /// <inheritdoc/>
        protected override double NormInternal(int order)
        {
            // With nothing stored every component is zero, so every norm is zero.
            if (bnz == 0)
                return 0;

            switch (order)
            {
                case 1:
                    return CoreImplementations.LinearAlgebra.OneNorm(bnz, v);
                case 2:
                    return CoreImplementations.LinearAlgebra.TwoNorm(bnz, v);
            }

            // Absent zeros add nothing to the sum of powers, so only stored entries are visited.
            double result = 0;
            int q = 0;
            for (int i = 0; i < bnz; i++)
            {
                result += Elementary.Pow(Math.Abs(v[q]), order);
                q++;
            }
            return Math.Pow(result, 1.0 / order);
        }

        /// <inheritdoc/>
        protected override double NormInternal(double order)
        {
            double result = 0;
            for (int i = 0; i < bnz; i++)
            {
                result += Math.Pow(Math.Abs(v[i]), order);
            }
            return Math.Pow(result, 1 / order);
        }

        /// <inheritdoc/>
        public override int MaxIndex()
        {
            if (Length == 0)
                return -1;
            if (bnz == 0)
                return 0;

            int res = -1;
            // The start is 0 when some component is absent, so an implicit zero can beat negative
            // entries. When every component is stored, it starts from NaN so the first non-NaN
            // entry wins.
            var max = bnz < Length ? 0 : double.NaN;
            for (int k = 0; k < bnz; k++)
            {
                double e = v[k];
                // The negated comparison accepts any e while max is NaN, and skips NaN entries.
                if (!(e <= max) && !Elementary.IsNaN(e))
                {
                    max = e;
                    res = ix[k];
                }
            }

            // No stored value beat zero, so the result is the first zero component. That is either
            // a position where the stored index has run ahead of the slot number, or a stored
            // zero.
            if (res < 0)
            {
                // No value was found except zero
                for (int k = 0; k < bnz; k++)
                {
                    if (ix[k] > k || v[k] == 0)
                        return k;
                }

                if (bnz >= Length)
                    return -1;
                else
                    // Return the next index after the last stored entry
                    return bnz;
            }
            else
            {
                return res;
            }
        }

        /// <inheritdoc/>
        public override int AbsoluteMaxIndex()
        {
            // With nothing stored, the largest absolute value is the zero at index 0.
            if (bnz == 0)
                return 0;

            // The helper returns a storage slot, which is mapped back to a component index.
            return ix[CoreImplementations.LinearAlgebra.AbsoluteMaxIndex(bnz, v)];
        }

        /// <inheritdoc/>
        public override int MinIndex()
        {
            if (Length == 0)
                return -1;
            if (bnz == 0)
                return 0;

            int res = -1;
            // Same scheme as MaxIndex with the comparisons reversed.
            var min = bnz < Length ? 0 : double.NaN;
            for (int k = 0; k < bnz; k++)
            {
                var e = v[k];
                if (!(e >= min) && !Elementary.IsNaN(e))
                {
                    min = v[k];
                    res = ix[k];
                }
            }

            if (res == -1)
            {
                // No value was found except zero
                for (int k = 0; k < bnz; k++)
                {
                    if (ix[k] > k || v[k] == 0)
                        return k;
                }

                if (bnz >= Length)
                    return -1;
                else
                    // Return the next index after the last stored entry
                    return bnz;
            }
            else
            {
                return res;
            }
        }

        /// <inheritdoc/>
        public override int AbsoluteMinIndex()
        {
            if (Length == 0)
                return -1;
            if (bnz == 0)
                return 0;
            // If index 0 is absent, its zero is the smallest absolute value possible, and the
            // first zero is found at once.
            int i0 = ix[0];

            // If the first index is not zero, then the zero value
            // is the smallest
            if (ix[0] > 0)
                return 0;

            // If there are entries missing, use the first index value to minimize
            if (bnz < Length)
            {
                // The first slot where the stored index exceeds the slot number marks an absent
                // index, whose zero is minimal.
                for (int k = 0; k < bnz; k++)
                {
                    if (ix[k] > k || v[k] == 0)
                        return k;
                }
                return bnz;
            }

            // Every component is stored, so slot k is index k and the slot can be returned
            // directly.
            double amin = Math.Abs(v[0]);
            for (int k = 1; k < bnz; k++)
            {
                if (Math.Abs(v[k]) < amin)
                {
                    amin = Math.Abs(v[k]);
                    i0 = k;
                }
            }
            return i0;
        }

        /// <summary>
        /// Creates a subvector of a vector.
        /// </summary>
        /// <param name="startIndex">Index of first vector element</param>
        /// <param name="endIndex">Index of last vector element</param>
        /// <param name="stride">Stride of the subvector</param>
        /// <param name="intent">The intent, i.e. how the subvector
        /// will be used.</param>
        /// <returns>
        /// A new subvector that maps to the elements in the given range.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <para>
        /// The <paramref name="stride" /> is zero or negative.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// <paramref name="startIndex" /> is less than zero or greater than the
        /// vector's length.
        /// </para>
        /// <para>- or -</para>
        /// <para>
        /// <paramref name="endIndex" /> is less than negative one or greater
        /// than or equal to the vector's length.
        /// </para>
        /// </exception>
        public override Vector GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
        {
            if (startIndex < 0 || startIndex > Length)
                throw new ArgumentOutOfRangeException("startIndex");
            if (endIndex > Length || endIndex < 0)
                throw new ArgumentOutOfRangeException("endIndex");

            // si is the first stored slot at or after startIndex. ei is one past the last slot at
            // or before endIndex, hence the increment on an exact hit.
            Find(startIndex, out int si);
            bool ep = Find(endIndex, out int ei);
            if (ep)
                ei++;

            switch (intent)
            {
                case Intent.ReadOnly:
                case Intent.Writable:
                    if (stride == 1)
                    {
                        return base.GetSubvector(startIndex, endIndex, stride, intent);
                    }
                    else if (si == ei)
                    {
                        // There are no stored entries in range, so the result is an empty sparse
                        // vector of the strided length. For example, start 2, end 9, stride 3
                        // gives length 3.
                        return Vector.CreateSparse(1 + Math.Abs(endIndex - startIndex) / stride);
                    }

                    // The first pass counts the stored indexes that lie on the stride grid, so the
                    // arrays can be allocated at exact size. i2 walks the grid alongside the
                    // stored indexes.
                    int nnz = 0;
                    int i2 = startIndex;
                    for (int k = si; k < ei; k++)
                    {
                        var ixk = ix[k];
                        while (i2 < ixk)
                            i2 += stride;
                        if (i2 == ixk)
                            nnz++;
                    }

                    var nv = new double[nnz];
                    var nix = new int[nnz];
                    nnz = 0;
                    i2 = startIndex;
                    for (int k = si; k < ei; k++)
                    {
                        var ixk = ix[k];
                        while (i2 < ixk)
                            i2 += stride;
                        if (i2 == ixk)
                        {
                            nv[nnz] = v[k];
                            // The position in the subvector is the grid step. For example, start
                            // 2, stride 3 and index 8 give position 2.
                            nix[nnz] = (ixk - startIndex) / stride;
                            nnz++;
                        }
                    }

                    return Vector.CreateSparse(1 + Math.Abs(endIndex - startIndex) / stride, nix, nv);

                case Intent.Copy:
                    if (stride == 1)
                    {
                        // With stride 1 every stored entry in range is kept. The indexes only need
                        // rebasing by startIndex.
                        var nv2 = new double[ei - si];
                        var nix2 = new int[ei - si];
                        Array.Copy(v, si, nv2, 0, ei - si);
                        Array.Copy(ix, si, nix2, 0, ei - si);
                        for (int k = 0; k < nix2.Length; k++)
                            nix2[k] -= startIndex;
                        return Vector.CreateSparse(1 + Math.Abs(endIndex - startIndex), nix2, nv2);
                    }
                    else if (si == ei)
                    {
                        return Vector.CreateSparse(1 + Math.Abs(endIndex - startIndex) / stride);
                    }

                    int nnz2 = 0;
                    int i4 = startIndex;
                    for (int k = si; k < ei; k++)
                    {
                        var ixk = ix[k];
                        while (i4 < ixk)
                            i4 += stride;
                        if (i4 == ixk)
                            nnz2++;
                    }

                    var nv3 = new double[nnz2];
                    var nix3 = new int[nnz2];
                    nnz2 = 0;
                    i4 = startIndex;
                    for (int k = si; k < ei; k++)
                    {
                        var ixk = ix[k];
                        while (i4 < ixk)
                            i4 += stride;
                        if (i4 == ixk)
                        {
                            nv3[nnz2] = v[k];
                            nix3[nnz2] = (ixk - startIndex) / stride;
                            nnz2++;
                        }
                    }

                    return Vector.CreateSparse(1 + Math.Abs(endIndex - startIndex) / stride, nix3, nv3);

                default:
                    throw new ArgumentOutOfRangeException("intent");
            }

        }

        /// <summary>
        /// Makes a copy of the specified vector.
        /// </summary>
        /// <param name="method">The cloning method.</param>
        /// <returns>The new copy of the vector.</returns>
        public override Vector Clone(CloningMethod method)
        {
            // The cloning method is not consulted; the stored entries are always copied.
            var nix = new int[NonzeroCount];
            Array.Copy(ix, nix, NonzeroCount);
            var nv = new double[NonzeroCount];
            Array.Copy(v, nv, NonzeroCount);
            var clone = Vector.CreateSparse(Length, nix, nv);
            return clone;
        }

        /// <inheritdoc/>
        public override void CloneData()
        {
            // Gives this vector private arrays trimmed to bnz, so no other vector shares its
            // storage.
            var newArray = new double[bnz];
            Array.Copy(v, newArray, bnz);
            v = newArray;

            var newIndexes = new int[bnz];
            Array.Copy(ix, newIndexes, bnz);
            ix = newIndexes;
        }

        /// <summary>
        /// Switches to a layout where every component is stored and slot i holds index i.
        /// </summary>
        void EnforceDense()
        {
            var newArray = new double[Length];
            var newIndexes = new int[Length];
            for (int i = 0; i < Length; i++)
                newIndexes[i] = i;
            for (int j = 0; j < bnz; j++)
                newArray[ix[j]] = v[j];
            v = newArray;
            ix = newIndexes;
            bnz = Length;
        }

        /// <summary>
        /// Relabels indexes and changes the length without re-sorting, so map must preserve order.
        /// </summary>
        internal void Permute(int[] map, int newDim)
        {
            O = newDim;
            for (int i = 0; i < bnz; i++)
            {
                ix[i] = map[ix[i]];
            }
        }

        /// <summary>
        /// Exposes the live arrays without copying. Readers must use only the first bnz entries.
        /// </summary>
        DV<double> SK<double>.YD() => new DV<double>(bnz, ix, v);

        #endregion

        /// <inheritdoc/>
        public override IEnumerable<IndexValuePair> NonzeroComponents
        {
            get
            {
                // The count is captured when enumeration starts, so entries appended during
                // enumeration are not visited.
                int count = bnz;
                for (int ip = 0; ip < count; ip++)
                {
                    yield return new IndexValuePair(ix[ip], v[ip]);
                }
            }
        }

        #region Implementation helpers

        class FV
        {
            SparseVector vector;

            public FV(SparseVector vector)
            {
                this.vector = vector;
            }

            public int Dimension => vector.Length;

            public int NonzeroCount => vector.bnz;

            public List<IndexValuePair> Values => new List<IndexValuePair>(vector.NonzeroComponents);
        }

        #endregion

        /// <summary>
        /// Appends an index without setting a value; v at that slot keeps whatever was there
        /// before. Sort order is the caller's responsibility.
        /// </summary>
        internal void AddOffsetIndex(int offsetIndex)
        {
            var newDim = bnz + 1;
            if (newDim > ix.Length)
                EnsureCapacity(NextIndexCapacity());

            ix[bnz] = offsetIndex;
            bnz++;
        }

        /// <summary>
        /// Moves values out of a dense work array into the stored pattern, clearing each source
        /// slot so the array can be reused.
        /// </summary>
        internal void GatherFrom(double[] array)
        {
            int length = bnz;
            var vArray = v;
            var iArray = ix;
            for (int i = 0; i < length; i++)
            {
                var j = iArray[i];
                vArray[i] = array[j];
                array[j] = 0;
            }
        }
    }
}
