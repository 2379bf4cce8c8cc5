using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics.Generic;

namespace Extreme.Collections
{
    /// <summary>
    /// Defines an aggregation function for converting two vectors of values into
    /// a single aggregate value. This type of aggregator can be used to calculate
    /// correlation functions.
    /// </summary>
    /// <typeparam name="T">Specifies the type of the values to be aggregated.</typeparam>
    /// <typeparam name="U">Specifies the type of the aggregate values.</typeparam>
    public abstract class Aggregator2<T, U> : IAggregator2<U>, IAggregator2
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the Aggregator2&lt;T, U&gt; class.
        /// </summary>
        protected Aggregator2()
        {
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// When implemented, tries to calculate the aggregate value of a set
        /// of values.
        /// </summary>
        /// <param name="values1">A <see cref="Vector{T}"/> containing the
        /// first set of values to aggregate.</param>
        /// <param name="values2">A <see cref="Vector{T}"/> containing the
        /// second set of values to aggregate.</param>
        /// <param name="result">Receives the calculated value, if successful.</param>
        /// <returns>
        /// <c>true</c> if the value could be calculated successfully;
        /// <c>false</c> if it could not be calculated.
        /// </returns>
        public abstract bool TryAggregate(Vector<T> values1, Vector<T> values2, out U result);

        /// <summary>
        /// Gets an accumulator that can be used to calculate the aggregate
        /// values of two sets of values.
        /// </summary>
        /// <param name="canRemove">Indicates whether the accumulator shall
        /// support the <see cref="IAccumulator2{T, U}.Remove"/> method.</param>
        /// <param name="accumulator">Receives a <see cref="IAccumulator2{T, U}"/> object
        /// that can be used to calculate the aggregate value.</param>
        /// <returns>
        /// <c>true</c> if this aggregator is accumulative, that is, its
        /// calculations can be performed in a single pass over the data;
        /// otherwise, <c>false</c>.
        /// </returns>
        public virtual bool TryGetAccumulator(bool canRemove, out IAccumulator2<T, U> accumulator)
        {
            // The out parameter must be assigned on every path, so it is set to null alongside the
            // false result. Callers that get false must aggregate whole pairs of vectors instead
            // of accumulating in one pass.
            accumulator = null;
            return false;
        }
        #endregion // Methods

        #region Implicit conversions
        /// <summary>
        /// Converts a function delegate into an aggregator.
        /// </summary>
        public static implicit operator Aggregator2<T, U>(Func<Vector<T>, Vector<T>, U> f)
        {
            // This lets a Func<Vector<T>, Vector<T>, U> be passed wherever an Aggregator2<T, U> is
            // expected.
            return new FunctionAggregator2(f);
        }

        /// <summary>
        /// This class wraps a delegate that maps two paired vectors to one aggregate value.
        /// </summary>
        internal class FunctionAggregator2 : Aggregator2<T, U>
        {
            public FunctionAggregator2(Func<Vector<T>, Vector<T>, U> function)
            {
                this.function = function;
            }

            Func<Vector<T>, Vector<T>, U> function;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this aggregator returns a value
        /// even if the input vector is empty.
        /// </summary>
        public virtual bool EmptyGroupsHaveValue
        {
            // An override that returns true should make TryAggregate succeed when both input
            // vectors are empty.
            get { return false; }
        }
        #endregion

        #region Explicit interface implementations
        bool IAggregator2<U>.TryAggregate(IVector values1, IVector values2, out U result)
        {
            // The interface works on untyped vectors. Both are viewed as Vector<T> before the
            // typed overload runs.
            return this.TryAggregate(values1.As<T>(), values2.As<T>(), out result);
        }

        bool IAggregator2<U>.TryAggregate(
            IVector values1, IVector values2, Array1D<int> indexes, int length, out U result)
        {
            // Routing through the virtual overload means a subclass override also applies to calls
            // made through the interface.
            return this.TryAggregate(
                values1.As<T>(), values2.As<T>(), indexes, length, out result);
        }

        bool IAggregator2<U>.TryAggregate(IVector values1, IVector values2, int startIndex, int endIndex, out U result)
        {
            return this.TryAggregate(
                values1.As<T>(), values2.As<T>(), startIndex, endIndex, out result);
        }

        IVector IAggregator2.AggregateInto(IVector values1, IVector values2, IGrouping grouping, IVector result)
        {
            // A null result stays null instead of being converted with As<U>(). This lets the
            // grouping create the output vector itself.
            return this.AggregateInto(
                values1.As<T>(), values2.As<T>(), grouping, result == null ? null : result.As<U>());
        }

        Vector<U> IAggregator2<U>.AggregateInto(IVector values1, IVector values2, IGrouping grouping, Vector<U> result)
        {
            return this.AggregateInto(
                values1.As<T>(), values2.As<T>(), grouping, result);
        }
        #endregion

        #region Utility methods for both sequential and parallel processing

        /// <summary>
        /// Tries to calculate the aggregate value of two sets of values contained in enumerable
        /// collections.
        /// </summary>
        /// <param name="values1">An <see cref="IEnumerable{T}"/> containing the
        /// first set of values to aggregate.</param>
        /// <param name="values2">An <see cref="IEnumerable{T}"/> containing the
        /// second set of values to aggregate.</param>
        /// <param name="checkForMissingValues">A value indicating whether 
        /// <see cref="DataConstants{T}.GetMissingValue"/> values shall be treated as
        /// missing values.</param>
        /// <param name="result">Receives the calculated value, if successful.</param>
        /// <returns>
        /// <c>true</c> if the value could be calculated successfully;
        /// <c>false</c> if it could not be calculated.
        /// </returns>
        public virtual bool TryAggregate(IEnumerable<T> values1, IEnumerable<T> values2, bool checkForMissingValues, out U result)
        {
            // Each sequence is enumerated once into its own array. Elements pair up by position,
            // so the first item of values1 goes with the first item of values2.
            return this.TryAggregate(Vector<T>.Create(values1.ToArray(), true), Vector<T>.Create(values2.ToArray(), true), out result);
        }

        /// <summary>
        /// Tries to calculate the aggregate value of two sets of values.
        /// </summary>
        /// <param name="values1">A <see cref="Vector{T}"/> containing the
        /// first set of values to aggregate.</param>
        /// <param name="values2">A <see cref="Vector{T}"/> containing the
        /// second set of values to aggregate.</param>
        /// <param name="indexes">An array of indexes pointing to the values
        /// to aggregate.</param>
        /// <param name="length">The number of values to aggregate.</param>
        /// <param name="result">Receives the calculated value, if successful.</param>
        /// <returns>
        /// <c>true</c> if the value could be calculated successfully;
        /// <c>false</c> if it could not be calculated.
        /// </returns>
        public virtual bool TryAggregate(Vector<T> values1, Vector<T> values2, Array1D<int> indexes, int length, out U result)
        {
            // The index array is built once and applied to both vectors so the pairs stay aligned.
            // For example, selected indexes {3, 0} give values1[3] with values2[3], then
            // values1[0] with values2[0]. Per the parameter docs, length is the number of values
            // to aggregate, so indexes may hold more entries than are used.
            int[] selectedIndexes = indexes.ToArray(length);
            return this.TryAggregate(
                values1[selectedIndexes],
                values2[selectedIndexes],
                out result);
        }

        /// <summary>
        /// Tries to calculate the aggregate value of two sets of values.
        /// </summary>
        /// <param name="values1">A <see cref="Vector{T}"/> containing the
        /// first set of values to aggregate.</param>
        /// <param name="values2">A <see cref="Vector{T}"/> containing the
        /// second set of values to aggregate.</param>
        /// <param name="startIndex">An index indicating the first element to
        /// include in the subvector.</param>
        /// <param name="endIndex">An index indicating the last element to
        /// include in the subvector.</param>
        /// <param name="result">Receives the calculated value, if successful.</param>
        /// <returns>
        /// <c>true</c> if the value could be calculated successfully;
        /// <c>false</c> if it could not be calculated.
        /// </returns>
        public virtual bool TryAggregate(
            Vector<T> values1, Vector<T> values2, int startIndex, int endIndex, out U result)
        {
            // The same inclusive range is taken from both vectors, keeping element i of one paired
            // with element i of the other. Both vectors need at least endIndex + 1 elements, so
            // startIndex 1 and endIndex 3 pair three elements from each.
            return this.TryAggregate(
                values1.GetSubvector(startIndex, endIndex),
                values2.GetSubvector(startIndex, endIndex),
                out result);
        }

        /// <summary>
        /// Aggregates the elements in a <see cref="Vector{T}"/>.
        /// </summary>
        /// <param name="values1">A <see cref="Vector{T}"/> containing the
        /// first set of values to aggregate.</param>
        /// <param name="values2">A <see cref="Vector{T}"/> containing the
        /// second set of values to aggregate.</param>
        /// <param name="grouping">Defines how the aggregation shall be performed.</param>
        /// <returns>A <see cref="Vector{T}"/> containing the aggregated values</returns>
        public Vector<U> Aggregate(Vector<T> values1, Vector<T> values2, IGrouping grouping)
        {
            // Passing null as the result lets the grouping allocate the output vector.
            return this.AggregateInto(values1, values2, grouping, null);
        }
        #endregion

        #region Methods for sequential processing

        /// <summary>
        /// Determines whether this aggregator supports direct aggregation.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance supports direct aggregation; otherwise, <c>false</c>.
        /// </value>
        public virtual bool SupportsDirectAggregation { get { return false; } }

        /// <summary>
        /// Directly generates the aggregate results using sorted levels.
        /// </summary>
        public virtual Vector<U> AggregateInto(
            Vector<T> values1, Vector<T> values2,
            int[] levels, Vector<U> result)
        {
            // The base class reports SupportsDirectAggregation as false and throws here. An
            // override must change both members together, or callers that check the property will
            // reach this exception.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Aggregates the elements in a <see cref="Vector{T}"/>.
        /// </summary>
        /// <param name="values1">A <see cref="Vector{T}"/> containing the
        /// first set of values to aggregate.</param>
        /// <param name="values2">A <see cref="Vector{T}"/> containing the
        /// second set of values to aggregate.</param>
        /// <param name="grouping">Defines how the aggregation shall be performed.</param>
        /// <param name="result">A <see cref="Vector{T}"/> to receive the aggregated values.</param>
        /// <returns>A <see cref="Vector{T}"/> containing the aggregated values</returns>
        public virtual Vector<U> AggregateInto(
            Vector<T> values1, Vector<T> values2,
            IGrouping grouping, Vector<U> result)
        {
            // The grouping drives the iteration over both vectors and calls back into this
            // aggregator for each group, so the aggregator passes itself.
            return grouping.AggregateInto(values1, values2, this, result);
        }
        #endregion
    }
}
