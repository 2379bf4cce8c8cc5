/*
 * Stores a vector of fixed Length as two parallel arrays, indices and values, whose first count
 * slots hold the elements that are kept; every other element reads as zero. Lookups, inserts and
 * removals find a slot through FindIndex, and InsertAt and RemoveAt shift the tail of both arrays
 * together so each index stays paired with its value, growing the arrays through EnsureCapacity
 * when they fill. The cursor methods GetValueFrom and SetValueFrom take a position that the caller
 * keeps between calls, so a walk in increasing index order avoids a full search on each step.
 * Arithmetic, norms and extreme-value searches work over the stored entries only and handle the
 * implicit zeros on their own, while internal helpers such as Append, AppendIndex and GatherFrom
 * write the arrays directly, without the checks that SetValue makes.
 */
namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Generic;
    using Extreme.Mathematics.LinearAlgebra;
    using Extreme.Mathematics.LinearAlgebra.Implementation;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    [DebuggerTypeProxy(typeof(SparseVector<>.DebuggerProxy))]
    public sealed class SparseVector<T> : Vector<T>, SK<T>, LK<T>
    {
        /// <summary>
        /// Stored values, paired slot for slot with indices; only the first count slots are
        /// meaningful, and any slots beyond them are spare capacity.
        /// </summary>
        private T[] values;
        /// <summary>
        /// Element index of each stored value. Cursor code such as GetValueFrom and SetValueFrom
        /// compares neighbouring entries, so it relies on these being in increasing order.
        /// </summary>
        private int[] indices;
        /// <summary>
        /// Number of stored entries. This can be less than the array lengths, and it is what
        /// NonzeroCount reports.
        /// </summary>
        private int count;
        /// <summary>
        /// When set, SetValue overwrites an existing entry with zero instead of removing it.
        /// InsertAt never adds a zero, so this only affects entries that are already stored.
        /// </summary>
        private bool keepZeros;

        /// <summary>
        /// Adopts both arrays as given and treats every slot as stored, so the caller must pass
        /// arrays of equal length holding valid indices.
        /// </summary>
        internal SparseVector(int length, T[] values, int[] indices) : base(length)
        {
            this.values = values;
            this.indices = indices;
            this.count = values.Length;
        }

        /// <summary>
        /// Starting capacity is at most 4 and never more than length, so the capacity check in the
        /// next constructor passes even for very short vectors.
        /// </summary>
        public SparseVector(int length) : this(length, Math.Min(4, length))
        {
        }

        public SparseVector(int length, int capacity) : base(length)
        {
            // Capacity above length is rejected because a vector can never store more entries than
            // it has elements.
            if (capacity < 0 || capacity > length)
            {
                throw new ArgumentOutOfRangeException("capacity");
            }
            this.values = new T[capacity];
            this.indices = new int[capacity];
        }

        public SparseVector(int length, double fillFactor) : base(length)
        {
            // The fill factor must lie in (0, 1]; zero and negative values throw here.
            if (fillFactor <= 0.0 || fillFactor > 1.0)
            {
                throw new ArgumentOutOfRangeException("fillFactor");
            }
            int capacity = Math.Min(1, (int) (fillFactor * length));
            this.values = new T[capacity];
            this.indices = new int[capacity];
        }

        /// <summary>
        /// Builds the vector from index/value pairs that may repeat an index; both input arrays are
        /// cloned, so later changes by the caller do not reach this vector.
        /// </summary>
        public SparseVector(int length, int[] indexes, T[] values) : base(length)
        {
            if (ReferenceEquals(indexes, null))
            {
                throw new ArgumentNullException("indexes");
            }
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }
            if (indexes.Length != values.Length)
            {
                SAB.V("indexes", "values");
            }
            // Every index is range-checked before anything is stored, so a bad pair leaves no
            // partly built state.
            for (int i = 0; i < indexes.Length; i++)
            {
                if ((indexes[i] < 0) || (indexes[i] >= length))
                {
                    throw new ArgumentException();
                }
            }
            this.indices = (int[]) indexes.Clone();
            this.values = (T[]) values.Clone();
            this.count = this.indices.Length;
            // With zero or one pair there is nothing to merge.
            if (this.count > 1)
            {
                // The merge loop below only combines equal indices that sit next to each other
                // once this call returns.
                PV.BB(this.indices, this.values, 0, this.indices.Length);
                int current = this.indices[0];
                int position = 0;
                // Example: if the arrays now hold indices {1,3,3} with values {b,a,c}, the loop
                // keeps {1,3} with {b,a+c}, and count drops from 3 to 2. Slots past count keep
                // stale data that nothing reads.
                for (int j = 1; j < this.indices.Length; j++)
                {
                    if (this.indices[j] == current)
                    {
                        this.values[position] = Operations<T>.Add(this.values[position], this.values[j]);
                        this.count--;
                    }
                    else
                    {
                        position++;
                        current = this.indices[j];
                        this.indices[position] = current;
                        this.values[position] = this.values[j];
                    }
                }
            }
        }

        /// <summary>
        /// Turning the flag off also calls Compact.
        /// </summary>
        internal bool KeepExplicitZeros
        {
            get
            {
                return this.keepZeros;
            }
            set
            {
                this.keepZeros = value;
                if (!value)
                {
                    this.Compact();
                }
            }
        }

        /// <summary>
        /// Searches the first count indices. Callers use the returned position as the slot to read
        /// when the result is true and as the insertion slot when it is false.
        /// </summary>
        private bool FindIndex(int index, out int position)
        {
            return PV.O(this.indices, 0, this.count, index, out position);
        }

        /// <summary>
        /// Same as FindIndex, but the search starts at start, which lets cursor methods skip
        /// entries they have already passed.
        /// </summary>
        private bool FindIndex(int index, int start, out int position)
        {
            return PV.O(this.indices, start, this.count - start, index, out position);
        }

        /// <summary>
        /// Grows both arrays to at least capacity, copying only the count live entries. Example:
        /// from length 4 with capacity 10 needed, the size goes 4, 6, 9, 13.
        /// </summary>
        internal void EnsureCapacity(int capacity)
        {
            int newCapacity = this.values.Length;
            if (newCapacity < capacity)
            {
                // Starting from at least 4 keeps the 1.5x step from stalling when the current size
                // is 0 or 1.
                newCapacity = Math.Max(4, newCapacity);
                while (newCapacity < capacity)
                {
                    newCapacity += newCapacity / 2;
                }
                T[] newValues = new T[newCapacity];
                Array.Copy(this.values, 0, newValues, 0, this.count);
                this.values = newValues;
                int[] newIndices = new int[newCapacity];
                Array.Copy(this.indices, 0, newIndices, 0, this.count);
                this.indices = newIndices;
            }
        }

        /// <summary>
        /// Doubles the stored count, with a floor of 2, and caps the result at Length, since no
        /// more than Length entries can ever be stored. Example: count 5, Length 8 gives 8.
        /// </summary>
        private int GrowthCapacity()
        {
            return Math.Min(base.Length, Math.Max(2, 2 * this.count));
        }

        /// <summary>
        /// 1.5x growth with a floor of 2, not capped by Length. Example: count 6 gives 9.
        /// </summary>
        private int AppendCapacity()
        {
            return Math.Max(2, (3 * this.count) / 2);
        }

        /// <summary>
        /// Writes the pair at the end without checking index order, duplicates or zero values, so
        /// the caller is responsible for keeping the entries in a usable order.
        /// </summary>
        internal void Append(T value, int index)
        {
            int position = this.count;
            if (position == this.indices.Length)
            {
                this.EnsureCapacity(this.GrowthCapacity());
            }
            this.indices[position] = index;
            this.values[position] = value;
            this.count++;
        }

        /// <summary>
        /// Copies the other vector's stored pairs, starting at its offset, onto the end of this
        /// vector. The capacity at least doubles, so repeated appends do not reallocate on every
        /// call.
        /// </summary>
        internal void Append(SK<T> other)
        {
            DV<T> entries = other.YD();
            int required = this.count + entries.Count;
            if (required > this.indices.Length)
            {
                this.EnsureCapacity(Math.Max((int) (2 * this.indices.Length), required));
            }
            Array.Copy(entries.Indices, entries.Offset, this.indices, this.count, entries.Count);
            Array.Copy(entries.Values, entries.Offset, this.values, this.count, entries.Count);
            this.count += entries.Count;
        }

        /// <summary>
        /// Applies PV.BB to the live entries only, passing both arrays so that values move with
        /// their indices.
        /// </summary>
        internal void SortEntries()
        {
            PV.BB(this.indices, this.values, 0, this.count);
        }

        /// <summary>
        /// Opens a slot at position by shifting the tail of both arrays right by one. A zero value
        /// returns at once, so this method never stores an explicit zero.
        /// </summary>
        private void InsertAt(T value, int index, int position)
        {
            if (Operations<T>.IsZero(value))
            {
                return;
            }
            if (this.count == this.values.Length)
            {
                this.EnsureCapacity(this.GrowthCapacity());
            }
            Array.Copy(this.values, position, this.values, position + 1, this.count - position);
            Array.Copy(this.indices, position, this.indices, position + 1, this.count - position);
            this.values[position] = value;
            this.indices[position] = index;
            this.count++;
        }

        /// <summary>
        /// count is decremented first, so count - position is then the number of entries after the
        /// removed slot. Example: count 5, position 2 leaves count 4 and moves the 2 entries from
        /// slots 3 and 4 down one place.
        /// </summary>
        private void RemoveAt(int position)
        {
            this.count--;
            Array.Copy(this.values, position + 1, this.values, position, this.count - position);
            Array.Copy(this.indices, position + 1, this.indices, position, this.count - position);
        }

        public void Compact()
        {
            if (this.count != base.Length)
            {
                T[] newValues = new T[this.count];
                Array.Copy(this.values, 0, newValues, 0, this.count);
                this.values = newValues;
                int[] newIndices = new int[this.count];
                Array.Copy(this.indices, 0, newIndices, 0, this.count);
                this.indices = newIndices;
            }
        }

        /// <summary>
        /// A read-only vector is never writable. When YL.AB holds for the attributes, each index in
        /// [startIndex, endIndex) must already be stored, or the call fails. Otherwise the data is
        /// copied when storage is not owned, and the call succeeds.
        /// </summary>
        public override bool TryEnsureWritable(int startIndex, int endIndex)
        {
            int position;
            ArrayAttributes attributes = base.Attributes;
            if (attributes.IsReadOnly)
            {
                return false;
            }
            if (YL.AB(base.Attributes))
            {
                for (int i = startIndex; i < endIndex; i++)
                {
                    if (!this.FindIndex(i, out position))
                    {
                        return false;
                    }
                }
            }
            // CloneData gives this vector arrays of its own before any write.
            if (!base.Attributes.OwnsStorage)
            {
                this.CloneData();
            }
            return true;
        }

        /// <summary>
        /// Single-index form of the check above, with the same order of steps.
        /// </summary>
        public override bool TryEnsureWritable(int index)
        {
            int position;
            ArrayAttributes attributes = base.Attributes;
            if (attributes.IsReadOnly)
            {
                return false;
            }
            if (YL.AB(base.Attributes) && !this.FindIndex(index, out position))
            {
                return false;
            }
            if (!base.Attributes.OwnsStorage)
            {
                this.CloneData();
            }
            return true;
        }

        /// <summary>
        /// An index with no stored entry reads as zero.
        /// </summary>
        public override T GetValue(int index)
        {
            int position;
            if (this.FindIndex(index, out position))
            {
                return this.values[position];
            }
            return Operations<T>.Zero;
        }

        /// <summary>
        /// Cursor read: position must lie in [0, count] and is updated so that the next call with a
        /// larger index can continue from there. It is left unchanged when the element lies before
        /// the entry at position.
        /// </summary>
        internal T GetValueFrom(int index, ref int position)
        {
            if (position == this.count)
            {
                return Operations<T>.Zero;
            }
            int current = this.indices[position];
            if (index < current)
            {
                return Operations<T>.Zero;
            }
            if (current == index)
            {
                return this.values[position];
            }
            // Searches only past the cursor, then moves position to the found slot or to the
            // insertion point. Example: indices {2,5,9} with position 0 and index 5 leaves
            // position 1 and returns the value stored at 5.
            if (this.FindIndex(index, position + 1, out position))
            {
                return this.values[position];
            }
            return Operations<T>.Zero;
        }

        /// <summary>
        /// Overwrites a stored entry, or removes it when value is zero and keepZeros is off. A
        /// missing element is inserted at the slot FindIndex reported, unless value is zero.
        /// </summary>
        public override void SetValue(T value, int index)
        {
            int position;
            if (this.FindIndex(index, out position))
            {
                if (Operations<T>.IsZero(value) && !this.keepZeros)
                {
                    this.RemoveAt(position);
                }
                else
                {
                    this.values[position] = value;
                }
            }
            else if (!Operations<T>.IsZero(value))
            {
                this.InsertAt(value, index, position);
            }
        }

        /// <summary>
        /// Cursor write. position must lie in [0, count] and ends on the slot that was written,
        /// removed or used for insertion. Unlike SetValue, a stored entry set to zero is removed
        /// here without checking keepZeros.
        /// </summary>
        internal void SetValueFrom(T value, int index, ref int position)
        {
            bool isZero = Operations<T>.IsZero(value);
            // At the front, a value whose index comes before the first stored index belongs in
            // slot 0, so no search is needed.
            if (position == 0)
            {
                if ((this.count == 0) || (index < this.indices[0]))
                {
                    if (!isZero)
                    {
                        this.InsertAt(value, index, position);
                    }
                    return;
                }
                // Otherwise fall through to a full search from the start.
                position = 0;
            }
            else if (position < this.count)
            {
                // position > 0 in this branch because the case position == 0 was handled above, so
                // indices[position - 1] can be read.
                int current = this.indices[position];
                if (current == index)
                {
                    if (isZero)
                    {
                        this.RemoveAt(position);
                    }
                    else
                    {
                        this.values[position] = value;
                    }
                    return;
                }
                // The target is further on, so the search resumes just past the cursor.
                if (current < index)
                {
                    position++;
                }
                else if (this.indices[position - 1] < index)
                {
                    if (!isZero)
                    {
                        this.InsertAt(value, index, position);
                    }
                    return;
                }
                else
                {
                    // The target lies before the cursor, so search the whole array again.
                    position = 0;
                }
            }
            else
            {
                // The cursor is at the end. If the target lies after the last stored index it is
                // appended at count.
                if (this.indices[position - 1] < index)
                {
                    if (!isZero)
                    {
                        this.InsertAt(value, index, position);
                    }
                    return;
                }
                position = 0;
            }
            // General path: search from position, which is now either 0 or one past the cursor.
            if (this.FindIndex(index, position, out position))
            {
                if (isZero)
                {
                    this.RemoveAt(position);
                }
                else
                {
                    this.values[position] = value;
                }
            }
            else if (!isZero)
            {
                this.InsertAt(value, index, position);
            }
        }

        /// <summary>
        /// Zeros the target range, then writes each stored entry shifted by index. Example: Length
        /// 3 copied to index 2 of a length-6 vector zeros elements 2 to 4, because the end argument
        /// of GetSubvector is inclusive.
        /// </summary>
        public override Vector<T> CopyTo(Vector<T> vector, int index)
        {
            if (ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if ((index + base.Length) > vector.Length)
            {
                throw Vector<T>.WH("vector");
            }
            // The whole target is cleared directly only when it lines up exactly with this vector.
            if ((index != 0) || (vector.Length != base.Length))
            {
                vector.GetSubvector(index, (index + base.Length) - 1).SetToZero();
            }
            else
            {
                vector.SetToZero();
            }
            for (int i = 0; i < this.count; i++)
            {
                vector.SetValue(this.values[i], this.indices[i] + index);
            }
            return vector;
        }

        /// <summary>
        /// Only stored entries are divided; elements that are not stored stay zero.
        /// </summary>
        public override Vector<T> ElementwiseDivideInPlace(Vector<T> vector)
        {
            if (ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            if (base.Length != vector.Length)
            {
                SAB.Z("vector");
            }
            for (int i = 0; i < this.count; i++)
            {
                this.values[i] = Operations<T>.Divide(this.values[i], vector.GetValue(this.indices[i]));
            }
            return this;
        }

        /// <summary>
        /// Multiplies stored entries in place and removes each entry whose partner element is zero.
        /// The survivors are shifted down by removed, which keeps them in their original order.
        /// </summary>
        public override Vector<T> ElementwiseMultiplyInPlace(Vector<T> vector)
        {
            if (ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            if (base.Length != vector.Length)
            {
                SAB.Z("vector");
            }
            int removed = 0;
            for (int i = 0; i < this.count; i++)
            {
                T other = vector.GetValue(this.indices[i]);
                if (Operations<T>.IsZero(other))
                {
                    removed++;
                }
                else
                {
                    this.values[i - removed] = Operations<T>.Multiply(this.values[i], other);
                    this.indices[i - removed] = this.indices[i];
                }
            }
            this.count -= removed;
            return this;
        }

        /// <summary>
        /// A zero value does nothing. A missing element is inserted with value. A stored entry
        /// keeps its slot even when the sum becomes zero.
        /// </summary>
        public void AddAt(int index, T value)
        {
            int position;
            if (!Operations<T>.IsZero(value))
            {
                if (this.FindIndex(index, out position))
                {
                    this.values[position] = Operations<T>.Add(this.values[position], value);
                }
                else
                {
                    this.InsertAt(value, index, position);
                }
            }
        }

        /// <summary>
        /// Same as AddAt, but an element that is not stored receives the negated value.
        /// </summary>
        public void SubtractAt(int index, T value)
        {
            int position;
            if (!Operations<T>.IsZero(value))
            {
                if (this.FindIndex(index, out position))
                {
                    this.values[position] = Operations<T>.Subtract(this.values[position], value);
                }
                else
                {
                    this.InsertAt(Operations<T>.Negate(value), index, position);
                }
            }
        }

        public void MultiplyAt(int index, T value)
        {
            int position;
            // A stored entry is scaled in place, so it stays stored even when the product is zero.
            if (this.FindIndex(index, out position))
            {
                this.values[position] = Operations<T>.Multiply(this.values[position], value);
            }
            else if (!Operations<T>.IsFinite(value))
            {
                this.InsertAt(default(T), index, position);
            }
        }

        public void DivideAt(int index, T value)
        {
            int position;
            // A stored entry is divided in place.
            if (this.FindIndex(index, out position))
            {
                this.values[position] = Operations<T>.Divide(this.values[position], value);
            }
            else if (Operations<T>.IsZero(value))
            {
                this.InsertAt(default(T), index, position);
            }
        }

        /// <summary>
        /// Only stored values are added; implicit zeros contribute nothing.
        /// </summary>
        public override T Sum()
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < this.count; i++)
            {
                sum = Operations<T>.Add(sum, this.values[i]);
            }
            return sum;
        }

        /// <summary>
        /// Scatters the stored entries into a zero-filled array of length Length.
        /// </summary>
        public override T[] ToArray()
        {
            T[] array = new T[base.Length];
            for (int i = 0; i < this.count; i++)
            {
                array[this.indices[i]] = this.values[i];
            }
            return array;
        }

        public override bool IsSparse
        {
            get
            {
                return true;
            }
        }

        public override int NonzeroCount
        {
            get
            {
                return this.count;
            }
        }

        /// <summary>
        /// Copies only the live entries, so the new vector shares no arrays and no spare capacity
        /// with this one.
        /// </summary>
        public override SparseVector<T> ToSparseVector()
        {
            int[] indexes = new int[this.NonzeroCount];
            Array.Copy(this.indices, indexes, indexes.Length);
            T[] values = new T[this.NonzeroCount];
            Array.Copy(this.values, values, values.Length);
            return Vector<T>.CreateSparse(base.Length, indexes, values);
        }

        /// <summary>
        /// Any index can be written, because a missing element is inserted when it is set.
        /// </summary>
        public override bool IsElementWritable(int index)
        {
            return true;
        }

        /// <summary>
        /// A nonzero fill makes every element stored, with indices 0..n-1. The loop covers
        /// Length, even when the arrays already had spare capacity.
        /// </summary>
        public override Vector<T> SetValue(T value)
        {
            // A zero fill only resets count, so the arrays keep their current size as capacity.
            if (Operations<T>.IsZero(value))
            {
                this.count = 0;
            }
            else
            {
                if (this.values.Length < base.Length)
                {
                    this.values = new T[base.Length];
                    this.indices = new int[base.Length];
                }
                for (int i = 0; i < base.Length; i++)
                {
                    this.values[i] = value;
                    this.indices[i] = i;
                }
                this.count = base.Length;
            }
            return this;
        }

        /// <summary>
        /// Each stored index is remapped in place. A null permutation leaves the vector unchanged.
        /// </summary>
        public override void Permute(Permutation permutation, bool inverse)
        {
            if (permutation != null)
            {
                if (inverse)
                {
                    for (int i = 0; i < this.count; i++)
                    {
                        this.indices[i] = permutation.Inverse(this.indices[i]);
                    }
                }
                else
                {
                    for (int j = 0; j < this.count; j++)
                    {
                        this.indices[j] = permutation[this.indices[j]];
                    }
                }
                // Indices and values are passed to PV.BB together over the live range after the
                // remap.
                PV.BB(this.indices, this.values, 0, this.count);
            }
        }

        /// <summary>
        /// Removes, in place, every entry whose absolute value is below tolerance. Example:
        /// tolerance 0.1 and values {0.05, 2, -0.3} leave {2, -0.3} with count 2. Entries are
        /// shifted only once something has been removed, so no slot is copied onto itself.
        /// </summary>
        internal SparseVector<T> DropSmallEntries(T tolerance)
        {
            int removed = 0;
            for (int i = 0; i < this.count; i++)
            {
                T value = this.values[i];
                if (Operations<T>.Compare(Operations<T>.Abs(value), tolerance) < 0)
                {
                    removed++;
                }
                else if (removed > 0)
                {
                    this.values[i - removed] = value;
                    this.indices[i - removed] = this.indices[i];
                }
            }
            this.count -= removed;
            return this;
        }

        /// <summary>
        /// Same in-place compaction as DropSmallEntries, but the caller's predicate decides which
        /// values are removed.
        /// </summary>
        public void DropEntries(Func<T, bool> condition)
        {
            if (ReferenceEquals(condition, null))
            {
                throw new ArgumentNullException("condition");
            }
            int removed = 0;
            for (int i = 0; i < this.count; i++)
            {
                T value = this.values[i];
                if (condition(value))
                {
                    removed++;
                }
                else if (removed > 0)
                {
                    this.values[i - removed] = value;
                    this.indices[i - removed] = this.indices[i];
                }
            }
            this.count -= removed;
        }

        /// <summary>
        /// A zero factor returns at once. A sparse operand is added entry by entry through AddAt, a
        /// dense operand makes this vector fully stored first, and any other type is handled by the
        /// base class.
        /// </summary>
        public override Vector<T> AddScaledInPlace(T factor, Vector<T> vector)
        {
            SparseVector<T> sparse;
            DenseVector<T> dense;
            if (ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            if (base.Length != vector.Length)
            {
                SAB.Z("vector");
            }
            if (Operations<T>.IsZero(factor))
            {
                return this;
            }
            dense = vector as DenseVector<T>;
            if (ReferenceEquals(dense, null))
            {
                sparse = vector as SparseVector<T>;
                if (!ReferenceEquals(sparse, null))
                {
                    for (int i = 0; i < sparse.count; i++)
                    {
                        this.AddAt(sparse.indices[i], Operations<T>.Multiply(factor, sparse.values[i]));
                    }
                    return this;
                }
                return base.AddScaledInPlace(factor, vector);
            }
            // MakeDense stores every element with indices 0..Length-1, so the values array lines
            // up element for element with the dense storage for the kernel call.
            this.MakeDense();
            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(base.Length, factor, dense.Storage, (ArraySlice<T>) this.values);
            return this;
        }

        /// <summary>
        /// Adds factor times each stored entry into the dense array at that entry's index. A zero
        /// factor skips the kernel entirely.
        /// </summary>
        internal void AddScaledTo(T[] array, T factor)
        {
            if (!Operations<T>.IsZero(factor))
            {
                CoreImplementations<T>.SparseBlas.ScaleAndAddInPlace(this.count, factor, (Array1D<T>) this.values, (Array1D<int>) this.indices, PV.V<T>(array));
            }
        }

        void LK<T>.WD(T[] array, T factor)
        {
            this.AddScaledTo(array, factor);
        }

        /// <summary>
        /// Reads array at each stored index, so array must be longer than the largest stored index.
        /// </summary>
        internal T DotProductWith(T[] array)
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < this.count; i++)
            {
                sum = Operations<T>.Add(sum, Operations<T>.Multiply(array[this.indices[i]], this.values[i]));
            }
            return sum;
        }

        T LK<T>.XD(T[] array)
        {
            return this.DotProductWith(array);
        }

        /// <summary>
        /// Only the count stored values are scaled, because implicit zeros stay zero under any
        /// factor.
        /// </summary>
        public override Vector<T> MultiplyInPlace(T factor)
        {
            if (base.Length > 0)
            {
                CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(this.count, factor, (ArraySlice<T>) this.values);
            }
            return this;
        }

        public override T DotProduct(Vector<T> vector)
        {
            SK<T> other;
            DV<T> entries;
            int offset;
            int position;
            DenseVector<T> dense;
            T[] storedValues;
            int[] storedIndices;
            T sum;
            int i;
            if (ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            if (base.Length != vector.Length)
            {
                SAB.Z("vector");
            }
            // With zero or one stored entry the product needs no kernel: it is zero, or a single
            // product with the matching element of vector.
            switch (this.count)
            {
                case 0:
                    return Operations<T>.Zero;

                case 1:
                    return Operations<T>.Multiply(this.values[0], vector.GetValue(this.indices[0]));
            }
            other = vector as SK<T>;
            if (!ReferenceEquals(other, null))
            {
                entries = other.YD();
                // The same shortcut applies when the other sparse operand has zero or one entry.
                // FindIndex then checks whether this vector stores that index.
                switch (entries.Count)
                {
                    case 0:
                        return Operations<T>.Zero;

                    case 1:
                        offset = entries.Offset;
                        if (this.FindIndex(entries.Indices[offset], out position))
                        {
                            return Operations<T>.Multiply(this.values[position], entries.Values[offset]);
                        }
                        return Operations<T>.Zero;
                }
                return TK<T>.O((SK<T>) this, other);
            }
            dense = vector as DenseVector<T>;
            if (!ReferenceEquals(dense, null))
            {
                // A dense operand goes to the sparse BLAS kernel, which pairs each stored entry
                // with the dense element at the same index.
                return CoreImplementations<T>.SparseBlas.DotProduct(this.count, (Array1D<T>) this.values, (Array1D<int>) this.indices, dense.Storage);
            }
            // Fallback for other vector types: one GetValue per stored entry.
            storedValues = this.values;
            storedIndices = this.indices;
            sum = Operations<T>.Zero;
            for (i = 0; i < this.count; i++)
            {
                sum = Operations<T>.Add(sum, Operations<T>.Multiply(storedValues[i], vector.GetValue(storedIndices[i])));
            }
            return sum;
        }

        /// <summary>
        /// Orders 1 and 2 use kernels over the stored values. Other orders compute (sum of
        /// |v|^order)^(1/order), where implicit zeros add nothing. Example: order 3 with values
        /// {1,-2} gives 1+8=9 and 9^(1/3), about 2.08.
        /// </summary>
        protected override T NormInternal(int order)
        {
            T sum;
            int index;
            if (this.count == 0)
            {
                return Operations<T>.Zero;
            }
            switch (order)
            {
                case 1:
                    return CoreImplementations<T>.LinearAlgebra.OneNorm(this.count, (ArraySlice<T>) this.values);

                case 2:
                    return CoreImplementations<T>.LinearAlgebra.TwoNorm(this.count, (ArraySlice<T>) this.values);
            }
            sum = Operations<T>.Zero;
            for (index = 0; index < this.count; index++)
            {
                sum = Operations<T>.Add(sum, Operations<T>.Pow(Operations<T>.Abs(this.values[index]), order));
            }
            return Operations<T>.Pow(sum, Operations<T>.Reciprocal(Operations<T>.FromInt32(order)));
        }

        /// <summary>
        /// Same power sum as the integer overload, but for a non-integer order, and with no early
        /// return when count is 0.
        /// </summary>
        protected override T NormInternal(T order)
        {
            T sum = Operations<T>.Zero;
            for (int i = 0; i < this.count; i++)
            {
                sum = Operations<T>.Add(sum, Operations<T>.Pow(Operations<T>.Abs(this.values[i]), order));
            }
            return Operations<T>.Pow(sum, Operations<T>.Reciprocal(order));
        }

        /// <summary>
        /// Returns -1 for an empty vector and 0 when nothing is stored. Ties keep the earliest
        /// stored entry, because the comparison is strict.
        /// </summary>
        public override int MaxIndex()
        {
            int maxIndex;
            T max;
            T value;
            int position;
            int index;
            if (base.Length == 0)
            {
                return -1;
            }
            if (this.count == 0)
            {
                return 0;
            }
            maxIndex = -1;
            // When some elements are unstored, an implicit zero competes, so only positive entries
            // can win. Otherwise the comparison starts from the first stored entry.
            if (this.count < base.Length)
            {
                max = Operations<T>.Zero;
            }
            else
            {
                max = this.values[0];
                maxIndex = this.indices[0];
            }
            // With max starting at zero, maxIndex stays -1 unless some stored value is positive.
            for (index = 0; index < this.count; index++)
            {
                value = this.values[index];
                if (Operations<T>.Compare(value, max) > 0)
                {
                    max = value;
                    maxIndex = this.indices[index];
                }
            }
            if (maxIndex >= 0)
            {
                return maxIndex;
            }
            // No positive value was found, so the maximum is zero and the answer is the first zero
            // element. Because earlier entries satisfy indices[p] == p, the first p with
            // indices[p] > p is an unstored index, and a stored zero sits at p itself. Example:
            // Length 5 storing {0:-1, 2:-3} returns 1.
            for (position = 0; position < this.count; position++)
            {
                if ((this.indices[position] > position) || Operations<T>.IsZero(this.values[position]))
                {
                    return position;
                }
            }
            if (this.count >= base.Length)
            {
                return -1;
            }
            // All of 0..count-1 are stored and nonzero, so index count is the first implicit zero.
            return this.count;
        }

        /// <summary>
        /// The kernel returns a slot among the stored values, which is then mapped back to the
        /// element index through indices. Returns 0 when nothing is stored.
        /// </summary>
        public override int AbsoluteMaxIndex()
        {
            if (this.count == 0)
            {
                return 0;
            }
            return this.indices[CoreImplementations<T>.LinearAlgebra.AbsoluteMaxIndex(this.count, (ArraySlice<T>) this.values)];
        }

        /// <summary>
        /// Mirror of MaxIndex: minIndex stays -1 unless a stored value is negative, and otherwise
        /// the first zero element is returned by the same gap search.
        /// </summary>
        public override int MinIndex()
        {
            int minIndex;
            T min;
            T value;
            int position;
            int index;
            if (base.Length == 0)
            {
                return -1;
            }
            if (this.count == 0)
            {
                return 0;
            }
            minIndex = -1;
            if (this.count < base.Length)
            {
                min = Operations<T>.Zero;
            }
            else
            {
                min = this.values[0];
                minIndex = this.indices[0];
            }
            for (index = 0; index < this.count; index++)
            {
                value = this.values[index];
                if (Operations<T>.Compare(value, min) < 0)
                {
                    min = this.values[index];
                    minIndex = this.indices[index];
                }
            }
            if (minIndex != -1)
            {
                return minIndex;
            }
            for (position = 0; position < this.count; position++)
            {
                if ((this.indices[position] > position) || Operations<T>.IsZero(this.values[position]))
                {
                    return position;
                }
            }
            if (this.count >= base.Length)
            {
                return -1;
            }
            return this.count;
        }

        /// <summary>
        /// An implicit zero has the smallest possible absolute value, so whenever one exists the
        /// first zero element is returned without comparing magnitudes.
        /// </summary>
        public override int AbsoluteMinIndex()
        {
            int minIndex;
            int position;
            T min;
            T temp;
            int index;
            if (base.Length == 0)
            {
                return -1;
            }
            if (this.count == 0)
            {
                return 0;
            }
            minIndex = this.indices[0];
            // The first stored index is past 0, so element 0 is an implicit zero.
            if (this.indices[0] > 0)
            {
                return 0;
            }
            if (this.count < base.Length)
            {
                for (position = 0; position < this.count; position++)
                {
                    if ((this.indices[position] > position) || Operations<T>.IsZero(this.values[position]))
                    {
                        return position;
                    }
                }
                return this.count;
            }
            // Here every element is stored; the magnitude scan keeps the earliest slot among ties,
            // because equal values are skipped.
            min = Operations<T>.Abs(this.values[0]);
            for (index = 1; index < this.count; index++)
            {
                temp = Operations<T>.Abs(this.values[index]);
                if (Operations<T>.Compare(temp, min) >= 0)
                {
                    continue;
                }
                min = temp;
                minIndex = index;
            }
            return minIndex;
        }

        /// <summary>
        /// startIndex and endIndex are both inclusive and must lie in [0, Length]. The stored
        /// entries in that range occupy slots [start, end).
        /// </summary>
        public override Vector<T> GetSubvector(int startIndex, int endIndex, int stride, Intent intent)
        {
            int start;
            int end;
            Vector<T> subvector;
            if (startIndex < 0)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (startIndex > base.Length)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (endIndex > base.Length)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }
            if (endIndex < 0)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }
            // start is the first slot whose index is at least startIndex. end becomes one past the
            // last slot whose index is at most endIndex, which is why it is incremented when
            // endIndex itself is stored.
            this.FindIndex(startIndex, out start);
            if (this.FindIndex(endIndex, out end))
            {
                end++;
            }
            switch (intent)
            {
                case Intent.ReadOnly:
                case Intent.Writable:
                    if (stride == 1)
                    {
                        subvector = base.GetSubvector(startIndex, endIndex, stride, intent);
                    }
                    else if (start == end)
                    {
                        // No stored entries fall in range, so the result is an empty sparse vector
                        // of the strided length.
                        subvector = Vector<T>.CreateSparse(1 + Math.Abs(endIndex - startIndex) / stride);
                    }
                    else
                    {
                        // Two passes over the stored entries: the first counts those whose index
                        // lands exactly on the grid startIndex, startIndex+stride and so on, and
                        // the second fills arrays of exactly that size. Example: startIndex 1,
                        // endIndex 9, stride 3 gives the grid 1, 4, 7 and length 1+8/3=3, and a
                        // stored index 7 becomes 2.
                        int nonzeros = 0;
                        int current = startIndex;
                        for (int i = start; i < end; i++)
                        {
                            int index = this.indices[i];
                            while (current < index)
                            {
                                current += stride;
                            }
                            if (current == index)
                            {
                                nonzeros++;
                            }
                        }
                        T[] subValues = new T[nonzeros];
                        int[] subIndexes = new int[nonzeros];
                        nonzeros = 0;
                        current = startIndex;
                        for (int j = start; j < end; j++)
                        {
                            int index = this.indices[j];
                            while (current < index)
                            {
                                current += stride;
                            }
                            if (current == index)
                            {
                                subValues[nonzeros] = this.values[j];
                                subIndexes[nonzeros] = (index - startIndex) / stride;
                                nonzeros++;
                            }
                        }
                        subvector = Vector<T>.CreateSparse(1 + Math.Abs(endIndex - startIndex) / stride, subIndexes, subValues);
                    }
                    break;

                case Intent.Copy:
                    if (stride == 1)
                    {
                        // A contiguous copy takes the slot range as it is and shifts each index
                        // down by startIndex.
                        T[] subValues = new T[end - start];
                        int[] subIndexes = new int[end - start];
                        Array.Copy(this.values, start, subValues, 0, end - start);
                        Array.Copy(this.indices, start, subIndexes, 0, end - start);
                        for (int k = 0; k < subIndexes.Length; k++)
                        {
                            subIndexes[k] -= startIndex;
                        }
                        subvector = Vector<T>.CreateSparse(1 + Math.Abs(endIndex - startIndex), subIndexes, subValues);
                    }
                    else if (start == end)
                    {
                        // Same strided gathering as the read-only case above, but always into new
                        // arrays.
                        subvector = Vector<T>.CreateSparse(1 + Math.Abs(endIndex - startIndex) / stride);
                    }
                    else
                    {
                        int nonzeros = 0;
                        int current = startIndex;
                        for (int i = start; i < end; i++)
                        {
                            int index = this.indices[i];
                            while (current < index)
                            {
                                current += stride;
                            }
                            if (current == index)
                            {
                                nonzeros++;
                            }
                        }
                        T[] subValues = new T[nonzeros];
                        int[] subIndexes = new int[nonzeros];
                        nonzeros = 0;
                        current = startIndex;
                        for (int j = start; j < end; j++)
                        {
                            int index = this.indices[j];
                            while (current < index)
                            {
                                current += stride;
                            }
                            if (current == index)
                            {
                                subValues[nonzeros] = this.values[j];
                                subIndexes[nonzeros] = (index - startIndex) / stride;
                                nonzeros++;
                            }
                        }
                        subvector = Vector<T>.CreateSparse(1 + Math.Abs(endIndex - startIndex) / stride, subIndexes, subValues);
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("intent");
            }
            // Any index labels attached to this vector are sliced the same way, so they stay
            // aligned with the subvector's elements.
            if (this.Index != null)
            {
                subvector.Index = this.Index.GetSlice(startIndex, endIndex, stride);
            }
            return subvector;
        }

        /// <summary>
        /// Every CloningMethod gives the same result: a new sparse vector built from copies of the
        /// live entries.
        /// </summary>
        public override Vector<T> Clone(CloningMethod method)
        {
            int[] indexes = new int[this.NonzeroCount];
            Array.Copy(this.indices, indexes, this.NonzeroCount);
            T[] values = new T[this.NonzeroCount];
            Array.Copy(this.values, values, this.NonzeroCount);
            return Vector<T>.CreateSparse(base.Length, indexes, values);
        }

        /// <summary>
        /// Replaces both arrays with copies trimmed to count, so any earlier sharing ends and spare
        /// capacity is dropped.
        /// </summary>
        public override void CloneData()
        {
            T[] newValues = new T[this.count];
            Array.Copy(this.values, newValues, this.count);
            this.values = newValues;
            int[] newIndices = new int[this.count];
            Array.Copy(this.indices, newIndices, this.count);
            this.indices = newIndices;
        }

        /// <summary>
        /// Stores every element, with zeros written explicitly, using indices 0..Length-1 and count
        /// = Length. AddScaledInPlace relies on this layout for its dense kernel.
        /// </summary>
        private void MakeDense()
        {
            T[] newValues = new T[base.Length];
            int[] newIndices = new int[base.Length];
            for (int i = 0; i < base.Length; i++)
            {
                newIndices[i] = i;
            }
            for (int j = 0; j < this.count; j++)
            {
                newValues[this.indices[j]] = this.values[j];
            }
            this.values = newValues;
            this.indices = newIndices;
            this.count = base.Length;
        }

        /// <summary>
        /// Sets the new Length and maps each stored index through map, which must cover every old
        /// index. The order of the entries is not changed here.
        /// </summary>
        internal void RemapIndices(int[] map, int length)
        {
            base.Length = length;
            for (int i = 0; i < this.count; i++)
            {
                this.indices[i] = map[this.indices[i]];
            }
        }

        /// <summary>
        /// Yields the stored pairs in slot order, including any stored zeros. count is read once
        /// when enumeration begins.
        /// </summary>
        public override IEnumerable<IndexValuePair<T>> NonzeroComponents
        {
            get
            {
                int nonzeros = this.count;
                for (int i = 0; i < nonzeros; i++)
                {
                    yield return new IndexValuePair<T>(this.indices[i], this.values[i]);
                }
            }
        }

        DV<T> SK<T>.YD()
        {
            return new DV<T>(this.count, (Array1D<int>) this.indices, this.values);
        }

        /// <summary>
        /// Adds an index without writing a value, so the value slot is left as it was until
        /// GatherFrom fills it.
        /// </summary>
        internal void AppendIndex(int index)
        {
            int position = this.count;
            if (position == this.indices.Length)
            {
                this.EnsureCapacity(this.AppendCapacity());
            }
            this.indices[position] = index;
            this.count++;
        }

        /// <summary>
        /// Copies workspace[index] into the value slot of each stored index and clears that
        /// workspace element. Example: indices {1,4} read workspace[1] and workspace[4], then set
        /// both to zero.
        /// </summary>
        internal void GatherFrom(T[] workspace)
        {
            int nonzeros = this.count;
            T[] storedValues = this.values;
            int[] storedIndices = this.indices;
            for (int i = 0; i < nonzeros; i++)
            {
                int index = storedIndices[i];
                storedValues[i] = workspace[index];
                workspace[index] = Operations<T>.Zero;
            }
        }

        /// <summary>
        /// Debugger view showing Length, the stored count and the stored pairs in place of the raw
        /// arrays.
        /// </summary>
        private class DebuggerProxy
        {
            private SparseVector<T> vector;

            public DebuggerProxy(SparseVector<T> vector)
            {
                this.vector = vector;
            }

            public int Length
            {
                get
                {
                    return this.vector.Length;
                }
            }

            public int NonzeroCount
            {
                get
                {
                    return this.vector.count;
                }
            }

            public List<IndexValuePair<T>> Items
            {
                get
                {
                    // Builds a fresh list each time the debugger reads the property.
                    return new List<IndexValuePair<T>>(this.vector.NonzeroComponents);
                }
            }
        }
    }
}
