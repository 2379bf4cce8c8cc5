using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// An ordered set of keys of type <typeparamref name="T"/> that labels the rows or columns of a vector or data frame.
    /// </summary>
    [Serializable]
    public abstract class Index<T> : IIndex, IList<T>, ISerializable
    {
        private int length;
        private string name;
        private SortOrder? sortOrder;
        private bool? isUnique;

        protected Index(int length)
        {
            this.length = length;
        }

        protected Index(SerializationInfo info, StreamingContext context)
        {
            this.length = info.GetInt32("length");
            this.name = info.GetString("name");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("length", this.length);
            info.AddValue("name", this.name);
        }

        public virtual int Length => this.length;
        public virtual int Depth => 1;
        public Type KeyType => typeof(T);
        public string Name { get => this.name; set => this.name = value; }
        public int Count => Length;

        public abstract T GetValue(int index);
        public T this[int index] => GetValue(index);
        public virtual object this[int index, int level] => GetValue(index);
        /// <summary>The keys at the given positions.</summary>
        public virtual Index<T> this[IList<int> indexes] => new ArrayIndex<T>(indexes.Select(GetValue).ToArray(), false);

        public abstract bool TryLookup(T key, out int index);
        public virtual IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Length; i++) yield return GetValue(i);
        }
        public virtual Index<T> Append(T value) => new ArrayIndex<T>(this.Concat(new[] { value }).ToArray(), false);
        public virtual Index<T> Append(Index<T> other, bool verify) => new ArrayIndex<T>(this.Concat(other).ToArray(), false);

        /// <summary>The keys in order.</summary>
        public T[] ToArray() { return Enumerable.ToArray(this); }

        /// <summary>Returns the position of the single key of <paramref name="key"/> (a column name), or -1.</summary>
        public int Lookup(IIndex key)
        {
            return key != null && key.Length == 1 && key[0] is T k ? Lookup(k) : -1;
        }

        /// <summary>Returns the position of <paramref name="key"/>, or -1 when the index does not hold it.</summary>
        public int Lookup(T key)
        {
            int index;
            return TryLookup(key, out index) ? index : -1;
        }

        public virtual int[] Lookup(IEnumerable<T> values) => values.Select(Lookup).ToArray();

        /// <summary>The position of each key of <paramref name="values"/>, -1 for the keys this index lacks.</summary>
        public int[] Lookup(Index<T> values) => Lookup((IEnumerable<T>)values);

        /// <summary>Whether the index holds <paramref name="key"/>.</summary>
        public bool Contains(T key) => Lookup(key) >= 0;

        /// <summary>For each key of <paramref name="keys"/>, the position of its nearest key in this sorted index
        /// (see <see cref="TryLookupNearest"/>), or -1.</summary>
        public int[] LookupNearest(Index<T> keys, Direction direction)
        {
            var result = new int[keys.Length];
            for (int i = 0; i < result.Length; i++)
                if (!TryLookupNearest(keys[i], direction, out result[i])) result[i] = -1;
            return result;
        }

        /// <summary>The key columns this index gives a join: one column of its keys.</summary>
        protected internal virtual JoinIndex MakeJoinIndex()
        {
            return new JoinIndex(new PI[] { new CategoricalStorage<T>(this) }, IsUnique);
        }

        /// <summary>On a sorted index: the position of the key, or of the nearest key before it
        /// (<see cref="Direction.Forward"/>) or after it (<see cref="Direction.Backward"/>).</summary>
        public virtual bool TryLookupNearest(T key, Direction direction, out int index)
        {
            if (TryLookup(key, out index)) return true;
            IComparer<T> comparer = Comparer<T>.Default;
            int sign = SortOrder == SortOrder.Descending ? -1 : 1;
            index = -1;
            if (direction == Direction.Forward)
            {
                for (int i = 0; i < Length; i++)
                    if (sign * comparer.Compare(GetValue(i), key) < 0) index = i;
            }
            else
            {
                for (int i = Length - 1; i >= 0; i--)
                    if (sign * comparer.Compare(GetValue(i), key) > 0) index = i;
            }
            return index >= 0;
        }

        public int LookupNearest(T key, Direction direction)
        {
            int index;
            if (!TryLookupNearest(key, direction, out index)) throw new KeyNotFoundException();
            return index;
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < Length; i++) array[arrayIndex + i] = GetValue(i);
        }

        public virtual Index<T> GetSlice(int startIndex, int endIndex, int stride)
        {
            var positions = new List<int>();
            for (int i = startIndex; stride > 0 ? i <= endIndex : i >= endIndex; i += stride) positions.Add(i);
            return this[positions];
        }

        public virtual Index<T> Permute(Permutation permutation)
        {
            var positions = new int[Length];
            for (int i = 0; i < positions.Length; i++) positions[i] = permutation[i];
            return this[positions];
        }

        public virtual Index<T> RemoveAt(int position)
        {
            return this[Enumerable.Range(0, Length).Where(i => i != position).ToArray()];
        }

        public virtual IIndex Nest<U>(Index<U> other)
        {
            var keys = new Tuple<T, U>[Length];
            for (int i = 0; i < keys.Length; i++) keys[i] = Tuple.Create(GetValue(i), other.GetValue(i));
            return new ArrayIndex<Tuple<T, U>>(keys, false);
        }

        protected virtual bool CheckUnique() => GetUniqueCount() == Length;
        protected virtual int GetUniqueCount() => this.Distinct().Count();
        protected virtual SortOrder CheckOrder()
        {
            IComparer<T> comparer = Comparer<T>.Default;
            bool ascending = true, descending = true;
            for (int i = 1; i < Length; i++)
            {
                int c = comparer.Compare(GetValue(i - 1), GetValue(i));
                if (c > 0) ascending = false;
                if (c < 0) descending = false;
            }
            return ascending ? SortOrder.Ascending : descending ? SortOrder.Descending : SortOrder.None;
        }

        public bool IsUnique => (this.isUnique ?? (this.isUnique = CheckUnique())).Value;
        public SortOrder SortOrder => (this.sortOrder ?? (this.sortOrder = CheckOrder())).Value;
        public bool IsSorted => SortOrder != SortOrder.None;

        public Permutation Sort(SortOrder sortOrder)
        {
            int[] order = Enumerable.Range(0, Length).ToArray();
            T[] keys = this.ToArray();
            Array.Sort(keys, order, Comparer<T>.Default);
            if (sortOrder == SortOrder.Descending) Array.Reverse(order);
            // Applied to the values, the permutation puts them in order: element i of the result is element order[i].
            return new Permutation(order);
        }

        public ICategoricalVector MakeVector(IList<int> levelIndexes) => new CategoricalVector<T>(this, levelIndexes.ToArray());

        /// <summary>Joins this index with <paramref name="right"/>; the out arrays give, for each joined key,
        /// its position in each index, or -1 where that side lacks the key.</summary>
        public IIndex JoinWith(IIndex right, JoinType joinType, out int[] leftIndexes, out int[] rightIndexes)
        {
            return JoinPositions(JoinAlgorithms.Join(joinType, this, (Index<T>)right), out leftIndexes, out rightIndexes);
        }

        public IIndex JoinWithNearest(IIndex right, JoinType joinType, Direction direction, out int[] leftIndexes, out int[] rightIndexes)
        {
            return JoinPositions(JoinAlgorithms.JoinNearest(joinType, direction, this, (Index<T>)right), out leftIndexes, out rightIndexes);
        }

        // A side that maps one to one onto the joined keys has no positions of its own.
        static Index<T> JoinPositions(JoinResult<T> join, out int[] leftIndexes, out int[] rightIndexes)
        {
            int n = join.ResultIndex.Length;
            leftIndexes = join.LeftPositions.O ?? Enumerable.Range(0, n).ToArray();
            rightIndexes = join.RightPositions.O ?? Enumerable.Range(0, n).ToArray();
            return join.ResultIndex;
        }

        #region IIndex / ICollection
        object IIndex.this[int index] => GetValue(index);
        IIndex IIndex.this[IEnumerable<int> indexes] => this[indexes as IList<int> ?? indexes.ToArray()];
        IIndex IIndex.this[IList<bool> mask] => this[Enumerable.Range(0, mask.Count).Where(i => mask[i]).ToArray()];
        IIndex IIndex.Permute(Permutation permutation) => Permute(permutation);
        IIndex IIndex.GetSlice(Slice slice) => this[Enumerable.Range(0, slice.Length).Select(k => slice.Start + k * slice.Stride).ToArray()];
        int IIndex.Lookup(object key) => Lookup(key is T ? (T)key : (T)Convert.ChangeType(key, typeof(T)));
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < Length; i++) array.SetValue(GetValue(i), index + i);
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        T IList<T>.this[int index] { get => GetValue(index); set => throw new NotSupportedException(); }
        int IList<T>.IndexOf(T item) => Lookup(item);
        void IList<T>.Insert(int index, T item) => throw new NotSupportedException();
        void IList<T>.RemoveAt(int index) => throw new NotSupportedException();
        bool ICollection<T>.IsReadOnly => true;
        void ICollection<T>.Add(T item) => throw new NotSupportedException();
        void ICollection<T>.Clear() => throw new NotSupportedException();
        bool ICollection<T>.Remove(T item) => throw new NotSupportedException();
        #endregion
    }
}
