/*
 * Groups positions of a data set under the entries of an index, then counts or aggregates values
 * per group. The abstract class keeps the index and leaves to subclasses which positions form each
 * group and how values are aggregated; the typed wrapper made by As forwards every call to the
 * grouping it wraps.
 */
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Extreme
{
    internal abstract class IndexGrouping: IGrouping
    {
        IIndex index;
        protected IndexGrouping(IIndex index)
        {
            this.index = index;
        }

        public IIndex Index { get => index; internal set => index=value; }
        public int Count => index.Length;

        public virtual Vector<double> GetCounts()
        {
            // Inside the lambda, index is the group's integer position, not the field; if
            // GetIndexes(2) yields 0, 5 and 7, element 2 is 3.
            var result = Vector.Create<double>(Count, (int index) =>
            {
                return this.GetIndexes(index).Count();
            }, ArrayMutability.MutableStructure);

            // Here index is the field, so the counts are labeled with the group keys.
            result.Index = index;

            return result;
        }

        public Grouping<T> As<T>()
        {
            return new IndexGrouping<T>(this);
        }

        public abstract IEnumerable<int> GetIndexes(int index);
        public abstract Vector<U> AggregateInto<T, U>(Vector<T> values,
            Aggregator<T, U> aggregator, Vector<U> result);
        public abstract Vector<U> AggregateInto<T, U>(Vector<T> values1,
            Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result);
    }

    internal class IndexGrouping<A>: Grouping<A>
    {
        IndexGrouping grouping;
        /// <summary>
        /// The as cast gives null when the stored index is not an Index&lt;A&gt;.
        /// </summary>
        public IndexGrouping(IndexGrouping grouping) : base(grouping.Index as Index<A>)

        {
            this.grouping = grouping;
        }

        public override Vector<V> AggregateInto<U, V>(Vector<U> values,
            Aggregator<U, V> aggregator, Vector<V> result)
        {
            return grouping.AggregateInto<U, V>(values, aggregator, result);
        }

        public override Vector<V> AggregateInto<U, V>(Vector<U> values1,
            Vector<U> values2, Aggregator2<U, V> aggregator, Vector<V> result)
        {
            return grouping.AggregateInto<U, V>(values1, values2, aggregator, result);
        }
        public override IEnumerable<int> GetIndexes(int index)
        {
            return grouping.GetIndexes(index);
        }
    
    }
}
