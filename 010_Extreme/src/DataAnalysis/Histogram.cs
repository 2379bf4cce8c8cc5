/*
 * Stores histogram counts as a dense vector of doubles whose entries are labeled by an index of
 * bin keys, so vector operations work on the counts directly. The bin index is kept both in the
 * bins field and in the inherited Index, and the constructor and Bins setter always assign both
 * together. The obsolete members only forward to inherited vector operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// A vector of counts with a labeled index.
    /// </summary>
    /// <typeparam name="T">
    /// The data type of the bin keys.
    /// </typeparam>
    public class Histogram<T> : DenseVector<double>
    {
        /// <summary>
        /// Holds the same index object as the inherited Index. BinsAndValues reads keys from here,
        /// so replacing one without the other would pair counts with the wrong keys.
        /// </summary>
        Index<T> bins;

        /// Creates a histogram object
        internal Histogram(double[] histogram, Index<T> index, ArrayMutability mutability)
            : base(histogram.Length, histogram, ArrayAttributes.FromMutability(mutability))
        {
            bins = index;
            Index = index;
        }

        public Index<T> Bins
        {
            get { return bins; }
            set
            {
                bins = value;
                Index = value;
            }
        }

        public IEnumerable<KeyValuePair<T, double>> BinsAndValues
        {
            get
            {
                // Pairs the i-th key with the i-th count, so bins must have at least Length keys.
                // Enumeration is lazy, so counts are read when the caller iterates, not when the
                // property is read.
                for (int i = 0; i < Length; i++)
                {
                    yield return new KeyValuePair<T, double>(bins[i], GetValue(i));
                }
            }
        }

        public void IncrementAt(int index)
        {
            Arguments.CheckBounds(index, 0, Length, "index");

            var intermediary = 1 + GetValue(index);
            SetValue(intermediary, index);
        }

        public void IncrementAt(int index, double weight)
        {
            Arguments.CheckBounds(index, 0, Length, "index");

            // Reads, adds and writes back a single entry: a weight of 2.5 on a count of 3 leaves
            // 5.5. A negative weight lowers the count.
            var intermediary = weight + GetValue(index);
            SetValue(intermediary, index);
        }

        [Obsolete("Use the Sum() method instead.")]
        public double TotalValue => Sum();

        [Obsolete("The histogram is already a vector of double.")]
        public Vector<double> GetTotals() => (DenseVector<double>) this;

        [Obsolete("Use the AddInPlace method instead.")]
        public void AddTotals(Vector<double> values)
        {
            // AddInPlace is called only for its effect on this histogram, and its return value is
            // dropped.
            var unused = AddInPlace(values);
        }

        [Obsolete("Use the CopyTo method of the values vector on the histogram instead.")]
        public void SetTotals(Vector<double> values)
        {
            values.CopyTo(this);
        }

        [Obsolete("Use the SetToZero method instead.")]
        public void Clear()
        {
            var unused = SetToZero();
        }
    }
}
