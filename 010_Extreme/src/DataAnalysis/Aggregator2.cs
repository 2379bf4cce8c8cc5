/*
 * Defines an abstract base for functions that reduce two parallel vectors of T to a single U.
 * Subclasses implement only the two-vector TryAggregate, and every other overload funnels into it.
 * The index-list overload gathers selected positions from both vectors, and the range overload
 * slices both vectors, before calling the core method. The non-generic interface members convert
 * IVector arguments with As<T>() and forward to the typed members. Grouped aggregation is handed
 * to the grouping object, which receives this aggregator, and a delegate converts implicitly into
 * an aggregator that wraps it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Extreme.Collections;
using Extreme.Mathematics;


namespace Extreme.DataAnalysis
{
    /// <summary>
    /// A mapping from two vectors of type <see cref="T"/> to a single value of type <typeparamref name="U"/>.
    /// </summary>
    /// <typeparam name="T">The type of values in the input vectors.</typeparam>
    /// <typeparam name="U">The type of value output by the function.</typeparam>
    public abstract class Aggregator2<T, U> : IAggregator2<U>, IAggregator2
    {
        protected Aggregator2()
        {
        }

        /// <summary>
        /// Lets a lambda over two vectors be used wherever an Aggregator2 is expected; the wrapper
        /// reports success on every call.
        /// </summary>
        public static implicit operator Aggregator2<T, U>(Func<Vector<T>, Vector<T>, U> f)
        {
            return new FunctionAggregator2(f);
        }

        public abstract bool TryAggregate(Vector<T> values1, Vector<T> values2, out U result);

        /// <summary>
        /// By default no accumulator is offered: the out value is null and the method returns
        /// false, so a subclass must override this to supply one.
        /// </summary>
        public virtual bool TryGetAccumulator(bool canRemove, out IAccumulator2<T, U> accumulator)
        {
            accumulator = null;
            return false;
        }

        /// <summary>
        /// Both sequences are copied into arrays and wrapped as immutable vectors;
        /// checkForMissingValues is not consulted here.
        /// </summary>
        public virtual bool TryAggregate(IEnumerable<T> values1, IEnumerable<T> values2, bool checkForMissingValues, out U result)
        {
            return TryAggregate(
                ArrayMath.AsVector<T>(values1.ToArray(), ArrayMutability.Immutable), 
                ArrayMath.AsVector<T>(values2.ToArray(), ArrayMutability.Immutable), 
                out result);
        }

        public virtual bool TryAggregate(Vector<T> values1, Vector<T> values2, Array1D<int> indexes, int length, out U result)
        {
            // The same gathered positions are applied to both vectors, so element pairs stay
            // aligned after selection.
            int[] newIndexes = indexes.ToArray(length);
            return TryAggregate(values1[newIndexes], values2[newIndexes], out result);
        }


        public virtual bool TryAggregate(Vector<T> values1, Vector<T> values2, int startIndex, int endIndex, out U result)
        {
            // Both vectors are sliced with identical bounds so paired elements still correspond;
            // the meaning of endIndex is whatever GetSlice gives it.
            return TryAggregate(
                values1.GetSlice(startIndex, endIndex),
                values2.GetSlice(startIndex, endIndex),
                out result);
        }

        public virtual bool EmptyGroupsHaveValue
        {
            get { return false; }
        }


        #region IAggregator2 Members
        bool IAggregator2<U>.TryAggregate(IVector values1, IVector values2, out U result)
        {
            return TryAggregate(values1.As<T>(), values2.As<T>(), out result);
        }

        bool IAggregator2<U>.TryAggregate(IVector values1, IVector values2, Array1D<int> indexes, int length, out U result)
        {
            return TryAggregate(values1.As<T>(), values2.As<T>(), indexes, length, out result);
        }

        bool IAggregator2<U>.TryAggregate(IVector values1, IVector values2, int startIndex, int endIndex, out U result)
        {
            return TryAggregate(values1.As<T>(), values2.As<T>(), startIndex, endIndex, out result);
        }

        IVector IAggregator2.AggregateInto(IVector values1, IVector values2, IGrouping grouping, IVector result)
        {
            // A null result is passed through as null rather than converted, so the typed overload
            // receives no output vector.
            return AggregateInto(values1.As<T>(), values2.As<T>(), grouping, result != null ? result.As<U>() : null);
        }

        Vector<U> IAggregator2<U>.AggregateInto(IVector values1, IVector values2, IGrouping grouping, Vector<U> result)
        {
            return AggregateInto(values1.As<T>(), values2.As<T>(), grouping, result);
        }
        #endregion

        public Vector<U> Aggregate(Vector<T> values1, Vector<T> values2, IGrouping grouping)
        {
            return AggregateInto(values1, values2, grouping, null);
        }

        /// <summary>
        /// Stays false here, matching the levels overload below, which throws
        /// NotSupportedException.
        /// </summary>
        public virtual bool SupportsDirectAggregation
        {
            get { return false; }
        }

        public virtual Vector<U> AggregateInto(
            Vector<T> values1, Vector<T> values2, int[] levels, Vector<U> result)
        {
            throw new NotSupportedException();
        }

        public virtual Vector<U> AggregateInto(
            Vector<T> values1, Vector<T> values2, IGrouping grouping, Vector<U> result)
        {
            // Hands the work to the grouping object, passing this aggregator as the function it
            // should apply.
            return grouping.AggregateInto(values1, values2, this, result);
        }
        /// <summary>
        /// Adapter created by the implicit conversion from a delegate.
        /// </summary>
        internal class FunctionAggregator2 : Aggregator2<T, U>
        {
            Func<Vector<T>, Vector<T>, U> function;

            public FunctionAggregator2(Func<Vector<T>, Vector<T>, U> function)
                : base()
            {
                this.function = function;
            }

            public override bool TryAggregate(Vector<T> values1, Vector<T> values2, out U result)
            {
                // The delegate cannot report failure through the return value; anything it throws
                // propagates to the caller.
                result = function(values1, values2);
                return true;
            }
        }
    }
}
