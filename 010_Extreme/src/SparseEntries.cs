/*
 * Pairs an index view with a value array and a count to describe a sparse set of entries, and
 * moves those entries between this compact form and a dense array. ScatterTo writes each value
 * into its dense slot, optionally mapping the slot through a permutation first. GatherAndClear
 * reads the values back and resets every slot it reads, so a dense work array can be reused after
 * a scatter and gather on the same indices.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;

    internal struct SparseEntries<T>
    {
        private readonly int count;
        private readonly Array1D<int> indices;
        private readonly T[] values;

        public SparseEntries(int count, Array1D<int> indices, T[] values)
        {
            this.count = count;
            this.indices = indices;
            this.values = values;
        }

        public int Count
        {
            get
            {
                return this.count;
            }
        }

        /// <summary>
        /// Start and End bound the half-open range of positions in IndexArray; an offset of 4 with
        /// count 3 gives positions 4, 5 and 6, with End = 7.
        /// </summary>
        public int Start
        {
            get
            {
                Array1D<int> v = this.indices;
                return v.Offset;
            }
        }

        public int End
        {
            get
            {
                Array1D<int> v = this.indices;
                return v.Offset + this.count;
            }
        }

        /// <summary>
        /// This is the whole underlying array, so callers must stay between Start and End.
        /// </summary>
        public int[] IndexArray
        {
            get
            {
                Array1D<int> v = this.indices;
                return v.Values;
            }
        }

        public T[] Values
        {
            get
            {
                return this.values;
            }
        }

        public void ScatterTo(T[] target)
        {
            for (int i = 0; i < this.count; i++)
            {
                T[] z = target;
                Array1D<int> v = this.indices;
                // With a duplicate index the later value overwrites the earlier one.
                z[v[i]] = this.values[i];
            }
        }

        public void ScatterTo(Permutation permutation, T[] target)
        {
            // An identity permutation skips the mapping step.
            if (permutation.IsIdentity)
            {
                this.ScatterTo(target);
            }
            else
            {
                for (int i = 0; i < this.count; i++)
                {
                    T[] z = target;
                    Permutation z2 = permutation;
                    Array1D<int> v = this.indices;
                    z[z2[v[i]]] = this.values[i];
                }
            }
        }

        public void GatherAndClear(T[] source)
        {
            for (int i = 0; i < this.count; i++)
            {
                Array1D<int> v = this.indices;
                this.values[i] = source[v[i]];
                // With a duplicate index, the first read takes the value and clears the slot, so
                // the second read gets default(T).
                source[v[i]] = default(T);
            }
        }
    }
}
