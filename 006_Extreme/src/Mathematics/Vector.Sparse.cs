using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>A sparse vector that holds the nonzero elements of this vector.</summary>
        public SparseVector<T> ToSparseVector()
        {
            var indexes = new List<int>();
            var values = new List<T>();
            for (int i = 0; i < Length; i++)
            {
                T value = GetValue(i);
                if (!Operations<T>.EqualTo(value, Operations<T>.Zero)) { indexes.Add(i); values.Add(value); }
            }
            return Vector.CreateSparse(Length, indexes.ToArray(), values.ToArray());
        }
    }
}
