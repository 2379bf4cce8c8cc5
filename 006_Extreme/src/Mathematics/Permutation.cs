using System;
using System.Collections.Generic;

namespace Extreme.Mathematics
{
    /// <summary>
    /// A permutation of the integers 0 to Length - 1. Element i of a permuted list is element
    /// <c>this[i]</c> of the original.
    /// </summary>
    [Serializable]
    public sealed class Permutation : IEquatable<Permutation>
    {
        readonly int[] lookup;

        /// <summary>The identity permutation of the given length.</summary>
        public Permutation(int length)
        {
            lookup = new int[length];
            for (int i = 0; i < length; i++)
                lookup[i] = i;
        }

        /// <summary>A permutation that takes element lookup[i] to position i.</summary>
        public Permutation(int[] lookup)
        {
            if (lookup == null)
                throw new ArgumentNullException("lookup");
            var seen = new bool[lookup.Length];
            foreach (int k in lookup)
            {
                if (k < 0 || k >= lookup.Length || seen[k])
                    throw new ArgumentException("The array is not a permutation of 0 to " + (lookup.Length - 1) + ".", "lookup");
                seen[k] = true;
            }
            this.lookup = (int[])lookup.Clone();
        }

        internal static Permutation O(int[] lookup) { return new Permutation(lookup); }
        internal int[] aaq { get { return lookup; } }
        internal int[] yn { get { return lookup; } }

        public int Length { get { return lookup.Length; } }
        public int this[int index] { get { return lookup[index]; } }

        public bool IsIdentity
        {
            get
            {
                for (int i = 0; i < lookup.Length; i++)
                    if (lookup[i] != i) return false;
                return true;
            }
        }

        /// <summary>True when the permutation is a product of an even number of transpositions.</summary>
        public bool IsEven
        {
            get
            {
                var visited = new bool[lookup.Length];
                int transpositions = 0;
                for (int i = 0; i < lookup.Length; i++)
                {
                    if (visited[i]) continue;
                    for (int j = i; !visited[j]; j = lookup[j])
                    {
                        visited[j] = true;
                        transpositions++;
                    }
                    transpositions--;
                }
                return transpositions % 2 == 0;
            }
        }

        /// <summary>The position that element <paramref name="index"/> of the original moves to.</summary>
        public int Inverse(int index)
        {
            return Array.IndexOf(lookup, index);
        }

        public Permutation GetInverse()
        {
            int[] inverse = new int[lookup.Length];
            for (int i = 0; i < lookup.Length; i++)
                inverse[lookup[i]] = i;
            return new Permutation(inverse);
        }

        /// <summary>Exchanges the entries at <paramref name="i"/> and <paramref name="j"/>.</summary>
        public void Swap(int i, int j)
        {
            int t = lookup[i];
            lookup[i] = lookup[j];
            lookup[j] = t;
        }

        /// <summary>Reorders <paramref name="values"/> in place: values[i] becomes the old values[this[i]].</summary>
        public void ApplyInPlace<T>(IList<T> values)
        {
            T[] copy = new T[lookup.Length];
            for (int i = 0; i < lookup.Length; i++)
                copy[i] = values[lookup[i]];
            for (int i = 0; i < lookup.Length; i++)
                values[i] = copy[i];
        }

        /// <summary>Undoes <see cref="ApplyInPlace{T}"/>: values[this[i]] becomes the old values[i].</summary>
        public void ApplyInverseInPlace<T>(IList<T> values)
        {
            T[] copy = new T[lookup.Length];
            for (int i = 0; i < lookup.Length; i++)
                copy[lookup[i]] = values[i];
            for (int i = 0; i < lookup.Length; i++)
                values[i] = copy[i];
        }

        public void ApplyInPlace<T>(Vector<T> vector) { vector.Permute(this, false); }
        public void ApplyInverseInPlace<T>(Vector<T> vector) { vector.Permute(this, true); }

        public void Apply<T>(IList<T> values) { ApplyInPlace(values); }
        public void Apply<T>(Vector<T> vector) { vector.Permute(this, false); }
        public void ApplyInverse<T>(IList<T> values) { ApplyInverseInPlace(values); }

        public static bool operator ==(Permutation a, Permutation b) { return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b)); }
        public static bool operator !=(Permutation a, Permutation b) { return !(a == b); }

        public bool Equals(Permutation other)
        {
            if (ReferenceEquals(other, null) || other.lookup.Length != lookup.Length) return false;
            for (int i = 0; i < lookup.Length; i++)
                if (lookup[i] != other.lookup[i]) return false;
            return true;
        }

        public override bool Equals(object obj) { return Equals(obj as Permutation); }

        public override int GetHashCode()
        {
            int h = lookup.Length;
            foreach (int k in lookup) h = h * 31 + k;
            return h;
        }
    }
}
