using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// A division of the rows of a vector or data frame into groups labelled by keys of type <typeparamref name="K"/>.
    /// </summary>
    public abstract class Grouping<K> : IGrouping
    {
        Index<K> index;

        protected Grouping(Index<K> index)
        {
            this.index = index;
        }

        public Index<K> Index { get { return index; } internal set { index = value; } }

        IIndex IGrouping.Index => index;

        public int Count => index.Length;

        public abstract IEnumerable<int> GetIndexes(int index);

        public abstract Vector<U> AggregateInto<T, U>(Vector<T> values, Aggregator<T, U> aggregator, Vector<U> result);

        public abstract Vector<U> AggregateInto<T, U>(Vector<T> values1, Vector<T> values2, Aggregator2<T, U> aggregator, Vector<U> result);

        /// <summary>The number of rows in each group, labelled by the group keys.</summary>
        public virtual Vector<double> GetCounts()
        {
            var result = Vector.Create<double>(Count, i => GetIndexes(i).Count());
            result.Index = index;
            return result;
        }

        public Grouping<K2> As<K2>()
        {
            var result = this as Grouping<K2>;
            if (result == null) throw new InvalidCastException();
            return result;
        }
    }
}
