/*
 * Stores values of type T in an array whose capacity can exceed the count of valid items. The
 * length field marks how many leading slots are in use, and IList operations shift elements inside
 * the array and double its size when full. A Filter selects a subset, either as a contiguous run
 * from StartIndex or through an index array. GetComponents, IndexOf and CloneData honour that
 * selection. The enumerator walks the first length items through GetValue.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections;

#endregion

namespace Extreme.Statistics
{
    internal class DataVector<T> : IList<T>
    {
        /// <summary>
        /// Slots at or beyond length may hold stale values from earlier removals or a Clear.
        /// </summary>
        internal T[] data;
        internal int length;

        public DataVector(int length)
        {
            this.length = length;
            data = new T[length];
        }

        /// <summary>
        /// When data is already a T[] and reuseArray is true, the caller's array is shared, so
        /// writes through either are visible in both. Otherwise the data is cloned or copied.
        /// </summary>
        internal DataVector(int length, ICollection<T> data, bool reuseArray)
        {
            this.length = length;
            this.data = data as T[];

            // Non-array collections are copied into a new array of exactly length slots.
            // ICollection<T>.CopyTo throws if the collection has more items than that.
            if (this.data == null)
            {
                this.data = new T[this.length];
                data.CopyTo(this.data, 0);
            }
            else
            {
                if (!reuseArray)
                    this.data = (T[])this.data.Clone();
            }
        }

        public DataVector(int length, ICollection<T> data)
            : this(length, data, false)
        {
            
        }

        public DataVector(ICollection<T> data)
            : this(data.Count, data)
        {
        }

        #region Public Properties

        public int Length
        {
            get
            {
                return length;
            }
        }

        #endregion

        public T GetValue(int index)
        {
            return data[index];
        }

        public void SetValue(T value, int index)
        {
            data[index] = value;
        }

        /// <summary>
        /// Copies only the first length items, never the spare capacity.
        /// </summary>
        public T[] GetComponents()
        {
            T[] dataVector = new T[length];
            for (int j = 0; j < dataVector.Length; j++)
            {
                dataVector[j] = data[j];
            }

            return dataVector;
        }

        /// <summary>
        /// With simple bounds, StartIndex 2 and FilteredLength 3 copy data[2], data[3] and data[4].
        /// Otherwise item j comes from data[filter.Indexes[j]]. A null filter copies the whole
        /// vector.
        /// </summary>
        public T[] GetComponents(Filter filter)
        {
            if (filter == null) return GetComponents();

            T[] dataVector = new T[filter.FilteredLength];
            if (filter.HasSimpleBounds)
            {
                for (int j = 0; j < dataVector.Length; j++)
                {
                    dataVector[j] = data[filter.StartIndex + j];
                }
            }
            else
            {
                for (int j = 0; j < dataVector.Length; j++)
                {
                    dataVector[j] = data[filter.Indexes[j]];
                }
            }

            return dataVector;
        }

        /// <summary>
        /// Array.IndexOf scans the whole backing array, including unused slots. A match found at or
        /// beyond length is therefore reported as -1.
        /// </summary>
        public int IndexOf(T value)
        {
            int index = Array.IndexOf(data, value);
            if (index >= length)
                return -1;
            else
                return index;
        }

        /// <summary>
        /// With no index array the result is an absolute index into data. With an index array it is
        /// the position j within the filtered list.
        /// </summary>
        public int IndexOf(T value, Filter filter)
        {
            if (filter == null) return IndexOf(value);

            if (filter.Indexes == null)
            {
                int index = Array.IndexOf(data, value, filter.StartIndex);
                if (index >= filter.EndIndex)
                    return -1;
                else
                    return index;
            }
            else
            {
                for (int j = 0; j < filter.Indexes.Length; j++)
                {
                    if (Object.Equals(data[filter.Indexes[j]], value))
                        return j;
                }

                return -1;
            }
        }

        /// <summary>
        /// Replaces the backing array with the filtered copy; length is left as it was.
        /// </summary>
        public void CloneData(Filter filter)
        {
            this.data = GetComponents(filter);
        }

        /// <summary>
        /// A struct enumerator that reads the live vector, so changes made during enumeration show
        /// through. It ends when the index reaches length.
        /// </summary>
        private struct VectorEnumerator : IEnumerator<T>
        {
            private DataVector<T> v;
            private int index;

            public VectorEnumerator(DataVector<T> v)
            {
                this.v = v;
                this.index = -1;
            }

            #region IEnumerator Members

            public void Reset()
            {
                this.index = -1;
            }

            public bool MoveNext()
            {
                index++;
                if (index == v.length)
                    return false;
                else
                    return true;

            }

            object IEnumerator.Current
            {
                get
                {
                    if (index < 0)
                        throw Messages.EnumNotStartedException();
                    return v.GetValue(index);
                }
            }

            public T Current
            {
                get
                {
                    if (index < 0)
                        throw Messages.EnumNotStartedException();
                    return v.GetValue(index);
                }
            }

            public void Dispose()
            {
            }

            #endregion
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new VectorEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new VectorEnumerator(this);
        }

        #region IList Members

        public void Insert(int index, T item)
        {
            if (index < 0 || index > this.length) ThrowException.ArgumentOutOfRange("index");

            // When full, capacity doubles, and an empty array grows to 2. For example, inserting
            // at 1 into a full 4-slot array copies item 0, places the new item, then moves the
            // other 3 up into an 8-slot array.
            if (this.length == data.Length)
            {
                T[] newData = new T[2 * Math.Max(1, data.Length)];
                Array.Copy(data, newData, index);
                newData[index] = item;
                Array.Copy(data, index, newData, index + 1, length - index);

                data = newData;
            }
            else
            {
                // Array.Copy handles the overlapping ranges, so shifting the tail up one slot does
                // not overwrite items before they are moved.
                Array.Copy(data, index, data, index + 1, length - index);
                data[index] = item;
            }

            length++;
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || index >= length) ThrowException.ArgumentOutOfRange("index");

            // Shifts everything after index through the end of the backing array, not just up to
            // length.
            Array.Copy(data, index + 1, data, index, data.Length - (index + 1));
            length--;
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= length) ThrowException.ArgumentOutOfRange("index");

                return data[index];
            }
            set
            {
                if (index < 0 || index >= length) ThrowException.ArgumentOutOfRange("index");

                data[index] = value;
            }
        }

        #endregion

        #region ICollection Members

        public void Add(T item)
        {
            Insert(length, item);
        }

        public void Clear()
        {
            // Only resets the count. The old values stay in the array and remain visible to
            // GetValue.
            this.length = 0;
        }

        public bool Contains(T item)
        {
            for (int i = 0; i < length; i++)
            {
                if (Object.Equals(data[i], item))
                    return true;
            }

            return false;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            Array.Copy(data, 0, array, arrayIndex, length);
        }

        int ICollection<T>.Count
        {
            get
            {
                return length;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
                return false;

            // Shifts only the items up to length down by one slot.
            Array.Copy(data, index + 1, data, index, length - index - 1);
            length--;

            return true;
        }

        /// <summary>
        /// Removes all matching elements from the vector and returns the number
        /// of removed elements.
        /// </summary>
        public int RemoveAll(T item)
        {
            // Compacts in one pass. Removing a from [a, b, a, c] moves b to slot 0 and c to slot
            // 1, leaving length 2 and returning 2.
            int removed = 0;
            for (int i = 0; i < length; i++)
            {
                if (Object.Equals(data[i], item))
                {
                    removed++;
                }
                else if(removed > 0)
                {
                    data[i - removed] = data[i];
                }
            }

            length -= removed;
            return removed;
        }


        #endregion
    }
}
