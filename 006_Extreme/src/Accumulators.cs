using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>Fills struct accumulators from the values of a vector by group, or from the complete rows of a matrix.</summary>
    internal static class CompleteAggregationHelper
    {
        /// <summary>One accumulator per group: element i goes to the accumulator of group <paramref name="levels"/>[i]
        /// (to none when negative); a missing element is recorded as missing.</summary>
        public static T3[] Accumulate<A, T2, T3>(Vector<A> values, int[] levels, int count) where T3 : struct, IAccumulator<A, T2>
        {
            var accumulators = new T3[count];
            for (int k = 0; k < count; k++) accumulators[k].Reset();
            bool check = values.Attributes.CheckForMissingValues;
            for (int i = 0; i < levels.Length; i++)
            {
                int level = levels[i];
                if (level < 0) continue;
                if (check && values.IsMissing(i)) accumulators[level].AddMissing();
                else accumulators[level].Add(values.GetValue(i));
            }
            return accumulators;
        }

        /// <summary>One accumulator per column, over the rows that hold no missing value in any column.</summary>
        public static T3[] Accumulate<A, T2, T3>(Matrix<A> values) where T3 : struct, IAccumulator<A, T2>
        {
            var accumulators = new T3[values.ColumnCount];
            for (int j = 0; j < accumulators.Length; j++) accumulators[j].Reset();
            for (int i = 0; i < values.RowCount; i++)
            {
                Vector<A> row = values.GetRow(i);
                bool complete = true;
                for (int j = 0; j < row.Length && complete; j++) complete = !row.IsMissing(j);
                if (!complete) continue;
                for (int j = 0; j < row.Length; j++) accumulators[j].Add(row.GetValue(j));
            }
            return accumulators;
        }
    }

    /// <summary>The running mean of the values added; missing values are left out.</summary>
    internal struct MeanAccumulator : IAccumulator<double, double>
    {
        int count;
        double sum;

        public void Reset() { count = 0; sum = 0; }
        public double CurrentValue => sum / count;
        public void Add(double value) { count++; sum += value; }
        public void Remove(double value) { count--; sum -= value; }
        public void AddMissing() { }
        public void RemoveMissing() { }
        public bool HasValue => count > 0;
    }
}

namespace Extreme.DataAnalysis
{
    public abstract partial class Aggregator<T, U>
    {
        /// <summary>The aggregate of each column of <paramref name="values"/>, missing where it cannot be computed.</summary>
        public virtual Vector<U> AggregateInto(Matrix<T> values, Vector<U> result)
        {
            if (result == null) result = Vector.Create<U>(values.ColumnCount);
            else if (result.Length != values.ColumnCount)
                throw new DimensionMismatchException(DimensionType.Length, "result", DimensionType.Column, "values");
            for (int j = 0; j < values.ColumnCount; j++)
            {
                U value;
                if (TryAggregate(values.GetColumn(j), out value)) result.SetValue(value, j);
                else result.SetMissing(j);
            }
            return result;
        }

        /// <summary>The aggregate of each column of <paramref name="values"/> over the rows that hold no missing value.</summary>
        public virtual Vector<U> AggregateListwiseInto(Matrix<T> values, Vector<U> result)
        {
            return AggregateInto(values.RemoveWithMissingValues(DimensionType.Row), result);
        }
    }

    public static partial class Aggregators
    {
        /// <summary>The mean: of real and integer values through its accumulator, of other values as reals.</summary>
        sealed class MeanGroup : AggregatorGroup<double>.Aggregator<double>
        {
            public MeanGroup() : base("Mean", MeanOf) { }

            protected override bool TrySpecialize(Type type, out IAggregator<double> aggregator)
            {
                if (type == typeof(double))
                    aggregator = new AccumulatorAggregator<double, double, double, MeanAccumulator>(m => m);
                else if (type == typeof(int))
                    aggregator = new AccumulatorAggregator<int, double, double, IntegerAccumulator<double, MeanAccumulator>>(m => m);
                else
                    return base.TrySpecialize(type, out aggregator);
                return true;
            }
        }
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>The column mapping of this vector (the plain one: the element type's missing value, no indexes).</summary>
        internal MI<T> rv => MI<T>.TheIndexMapping;
    }
}

namespace Extreme
{
    internal static class IndexMappingMembers
    {
        /// <summary>The value that stands for a missing value under <paramref name="mapping"/>.</summary>
        internal static A get_BB<A>(this MI<A> mapping) => mapping.MissingValue;
    }
}
