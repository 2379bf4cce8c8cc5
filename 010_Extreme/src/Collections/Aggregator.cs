using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Defines an aggregation function for converting a vector of values into
    /// a single aggregate value.
    /// </summary>
    /// <typeparam name="T">Specifies the type of the values to be aggregated.</typeparam>
    /// <typeparam name="U">Specifies the type of the aggregate values.</typeparam>
    public abstract partial class Aggregator<T, U> :
        IAggregator<U>, IAggregator
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the Aggregator&lt;T, U&gt; class.
        /// </summary>
        protected Aggregator()
        {
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// When implemented, tries to calculate the aggregate value of a set
        /// of values.
        /// </summary>
        /// <param name="values">A <see cref="Vector{T}"/> containing the
        /// values to aggregate.</param>
        /// <param name="result">Receives the calculated value, if successful.</param>
        /// <returns>
        /// <c>true</c> if the value could be calculated successfully;
        /// <c>false</c> if it could not be calculated.
        /// </returns>
        public abstract bool TryAggregate(Vector<T> values, out U result);

        /// <summary>
        /// Gets an accumulator that can be used to calculate the aggregate
        /// values of a set of values.
        /// </summary>
        /// <param name="canRemove">Indicates whether the accumulator shall
        /// support the <see cref="IAccumulator{T, U}.Remove"/> method.</param>
        /// <param name="accumulator">Receives a <see cref="IAccumulator{T, U}"/> object
        /// that can be used to calculate the aggregate value.</param>
        /// <returns>
        /// <c>true</c> if this aggregator is accumulative, that is, its
        /// calculations can be performed in a single pass over the data;
        /// otherwise, <c>false</c>.
        /// </returns>
        public virtual bool TryGetAccumulator(bool canRemove, out IAccumulator<T, U> accumulator)
        {
            // The out parameter must be assigned on every path, so it is set to null alongside the
            // false result. Callers that get false have no single-pass accumulator and must use
            // TryAggregate on whole vectors instead.
            accumulator = null;
            return false;
        }
        #endregion // Methods

        #region Implicit conversions
        /// <summary>
        /// Converts a function delegate into an aggregator.
        /// </summary>
        public static implicit operator Aggregator<T, U>(Func<Vector<T>, U> f)
        {
            // This lets a Func<Vector<T>, U> be passed wherever an Aggregator<T, U> is expected.
            return new FunctionAggregator(f);
        }

        /// <summary>
        /// This class wraps a delegate that maps a whole vector to one aggregate value.
        /// </summary>
        internal class FunctionAggregator : Aggregator<T, U>
        {
            public FunctionAggregator(Func<Vector<T>, U> function)
            {
                this.function = function;
            }

            Func<Vector<T>, U> function;

            public override bool TryAggregate(Vector<T> values, out U result)
            {
                result = function(values);
                return true;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this aggregator returns a value
        /// even if the input vector is empty.
        /// </summary>
        public virtual bool EmptyGroupsHaveValue
        {
            // An override that returns true should make TryAggregate succeed on an empty vector.
            get { return false; }
        }
        #endregion

        #region Explicit interface implementations
        bool IAggregator<U>.TryAggregate(IVector values, out U result)
        {
            // The interface works on untyped vectors. As<T>() views them as Vector<T> before the
            // typed overload runs.
            return this.TryAggregate(values.As<T>(), out result);
        }

        bool IAggregator<U>.TryAggregate(IVector values, Array1D<int> indexes, int length, out U result)
        {
            // Routing through the virtual overload means a subclass override also applies to calls
            // made through the interface.
            return this.TryAggregate(
                values.As<T>(), indexes, length, out result);
        }

        bool IAggregator<U>.TryAggregate(IVector values, int startIndex, int endIndex, out U result)
        {
            return this.TryAggregate(
                values.As<T>(), startIndex, endIndex, out result);
        }

        IVector IAggregator.AggregateInto(IVector values, IGrouping grouping, IVector result)
        {
            // A null result stays null instead of being converted with As<U>(). This lets the
            // grouping create the output vector itself.
            return this.AggregateInto(
                values.As<T>(), grouping, result == null ? null : result.As<U>());
        }

        Vector<U> IAggregator<U>.AggregateInto(IVector values, IGrouping grouping, Vector<U> result)
        {
            return this.AggregateInto(
                values.As<T>(), grouping, result);
        }
        #endregion

        #region Utility methods for both sequential and parallel processing

        /// <summary>
        /// Tries to calculate the aggregate value of a set of values contained in an
        /// enumerable collection.
        /// </summary>
        /// <param name="values">An <see cref="IEnumerable{T}"/> containing the
        /// values to aggregate.</param>
        /// <param name="checkForMissingValues">A value indicating whether 
        /// <see cref="DataConstants{T}.GetMissingValue"/> values shall be treated as
        /// missing values.</param>
        /// <param name="result">Receives the calculated value, if successful.</param>
        /// <returns>
        /// <c>true</c> if the value could be calculated successfully;
        /// <c>false</c> if it could not be calculated.
        /// </returns>
        public virtual bool TryAggregate(IEnumerable<T> values, bool checkForMissingValues, out U result)
        {
            // The sequence is enumerated once into an array and wrapped in a vector, so a lazily
            // evaluated source is fully evaluated here.
            return this.TryAggregate(Vector.Create(values.ToArray()), out result);
        }

        /// <summary>
        /// Tries to calculate the aggregate value of a selection of values.
        /// </summary>
        /// <param name="values">A <see cref="Vector{T}"/> containing the
        /// values to aggregate.</param>
        /// <param name="indexes">An array of indexes pointing to the values
        /// to aggregate.</param>
        /// <param name="length">The number of values to aggregate.</param>
        /// <param name="result">Receives the calculated value, if successful.</param>
        /// <returns>
        /// <c>true</c> if the value could be calculated successfully;
        /// <c>false</c> if it could not be calculated.
        /// </returns>
        public virtual bool TryAggregate(Vector<T> values, Array1D<int> indexes, int length, out U result)
        {
            // The selection is copied into a new vector and passed to the abstract overload, so
            // subclasses only have to handle a plain vector. Per the parameter docs, length is the
            // number of values to aggregate, so indexes may hold more entries than are used.
            return this.TryAggregate(values[indexes.ToArray(length)], out result);
        }

        /// <summary>
        /// Tries to calculate the aggregate value of a part of a vector.
        /// </summary>
        /// <param name="values">A <see cref="Vector{T}"/> containing the
        /// values to aggregate.</param>
        /// <param name="startIndex">An index indicating the first element to
        /// include in the subvector.</param>
        /// <param name="endIndex">An index indicating the last element to
        /// include in the subvector.</param>
        /// <param name="result">Receives the calculated value, if successful.</param>
        /// <returns>
        /// <c>true</c> if the value could be calculated successfully;
        /// <c>false</c> if it could not be calculated.
        /// </returns>
        public virtual bool TryAggregate(Vector<T> values, int startIndex, int endIndex, out U result)
        {
            // endIndex is the last element included, not one past it. For example, startIndex 2
            // and endIndex 5 aggregate four elements.
            return this.TryAggregate(values.GetSubvector(startIndex, endIndex), out result);
        }

        /// <summary>
        /// Aggregates the elements in a <see cref="Vector{T}"/>.
        /// </summary>
        /// <param name="values">A <see cref="Vector{T}"/> containing the
        /// values to aggregate.</param>
        /// <param name="grouping">Defines how the aggregation shall be performed.</param>
        /// <returns>A <see cref="Vector{T}"/> containing the aggregated values</returns>
        public Vector<U> Aggregate(Vector<T> values, IGrouping grouping)
        {
            // Passing null as the result lets the grouping allocate the output vector.
            return this.AggregateInto(values, grouping, null);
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
            Vector<T> values, int[] levels, Vector<U> result)
        {
            // The base class reports SupportsDirectAggregation as false and throws here. An
            // override must change both members together, or callers that check the property will
            // reach this exception.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Aggregates the elements in a <see cref="Vector{T}"/>.
        /// </summary>
        /// <param name="values">A <see cref="Vector{T}"/> containing the
        /// values to aggregate.</param>
        /// <param name="grouping">Defines how the aggregation shall be performed.</param>
        /// <param name="result">A <see cref="Vector{T}"/> to receive the aggregated values.</param>
        /// <returns>A <see cref="Vector{T}"/> containing the aggregated values</returns>
        public virtual Vector<U> AggregateInto(
            Vector<T> values, IGrouping grouping, Vector<U> result)
        {
            // The grouping drives the iteration and calls back into this aggregator for each
            // group, so the aggregator passes itself.
            return grouping.AggregateInto(values, this, result);
        }
        #endregion
    }
}
