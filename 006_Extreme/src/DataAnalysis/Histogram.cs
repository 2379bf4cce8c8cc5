using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Collections.Generic;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Histogram is a vector whose elements are counts of values present in
    /// a set, grouped according to some criteria. The counts are doubles (not
    /// integers), so that weighted values can be counted using the 
    /// <see cref="IncrementAt(int, double)"/> method.
    /// </summary>
    public class Histogram<T>: DenseVector<double>
    {
        /// <summary>
        /// Kept in step with base.Index so that Bins returns the typed index without a cast; every
        /// assignment must update both fields.
        /// </summary>
        Index<T> binIndex;

        /// <summary>
        /// The array becomes the backing storage of the vector and its length sets the vector
        /// length, so it should hold one count per bin of the index.
        /// </summary>
        internal Histogram(double[] array, Index<T> bins, ArrayMutability mutability)
            : base(array.Length, (ArraySlice<double>)array, ArrayAttributes.RemoveStructureMutability(mutability))
        {
            this.binIndex = bins;
            base.Index = bins;
        }

        /// <summary>
        /// Gets the index of this histogram.
        /// </summary>
        /// <value>The bins.</value>
        public Index<T> Bins
        {
            get
            {
                return binIndex;
            }
            set
            {
                binIndex = value;
                // Setting base.Index as well keeps the vector labels and BinsAndValues pairing the
                // same bins.
                base.Index = value;
            }
        }

        /// <summary>
        /// Gets an enumerable sequence of bins and their values.
        /// </summary>
        /// <value>A collection of bins and their values.</value>
        public IEnumerable<KeyValuePair<T, double>> BinsAndValues
        {
            get
            {
                // Lazy: each value is read at enumeration time, so increments made between two
                // enumerations show up in the second.
                for(int i = 0; i < Length; i++)
                {
                    yield return new KeyValuePair<T, double>(binIndex[i], GetValue(i));
                }
            }
        }

        /// <summary>
        /// Places the value 1 at the specified bin.
        /// </summary>
        /// <param name="index">The integer offset of the bin.</param>
        public void IncrementAt(int index)
        {
            // The range check runs before GetValue, so an invalid offset throws here instead of
            // inside the storage access.
            ArgumentChecker.ThrowIfOutOfRange(index, 0, Length, "index");

            SetValue(GetValue(index) + 1, index);
        }

        /// <summary>
        /// Increments the value at the specified index with the specified weight.
        /// </summary>
        /// <param name="index">Index of the bin.</param>
        /// <param name="weight">The value to add.</param>
        public void IncrementAt(int index, double weight)
        {
            ArgumentChecker.ThrowIfOutOfRange(index, 0, Length, "index");

            // The weight is not checked: a negative weight lowers the count and NaN makes it NaN.
            SetValue(GetValue(index) + weight, index);
        }

        /// <summary>
        /// Calculates the sum of values in all of the bins of this histogram.
        /// </summary>
        /// <value>The total value.</value>
        [Obsolete("Use the Sum() method instead.")]
        public double TotalValue => Sum();

        /// <summary>
        /// Gets the values in the bins as counts.
        /// </summary>
        [Obsolete("The histogram is already a vector of double.")]
        public Vector<double> GetTotals()
        {
            return this;
        }

        /// <summary>
        /// Adds the specified values to the values in the bins.
        /// </summary>
        /// <param name="values">The values to add.</param>
        [Obsolete("Use the AddInPlace method instead.")]
        public void AddTotals(Vector<double> values)
        {
            this.AddInPlace(values);
        }

        /// <summary>
        /// Sets the values in the bins as specified by the vector of values.
        /// </summary>
        /// <param name="values">The new values.</param>
        [Obsolete("Use the CopyTo method of the values vector on the histogram instead.")]
        public void SetTotals(Vector<double> values)
        {
            ArgumentChecker.ThrowIfDimensionsUnequal(this, values, "values");

            // The copy writes into this histogram itself; the returned vector is not needed.
            var result = values.CopyTo(this);
        }

        /// <summary>
        /// Clears all the counters in the histogram by setting them to 0.
        /// </summary>
        [Obsolete("Use the SetToZero method instead.")]
        public void Clear()
        {
            // Zeroes the counts in place; the bins stay as they are.
            var result = SetToZero();
        }
    }
}
