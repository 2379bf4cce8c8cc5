/*
 * Aggregates a vector, a range or index list of it, grouped values, or matrix columns by running a
 * struct accumulator of type T3 and turning its T2 value into a T1 result through valueAdapter.
 * Single-vector aggregations store the updated accumulator back into the accumulator field, so
 * calls on one instance share that state. Grouped and column-wise aggregations get one accumulator
 * per output slot, and slots with no value are marked missing.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.DataAnalysis;

namespace Extreme
{
	internal class AccumulatorAggregator<A, T1, T2, T3>: Aggregator<A, T1>
		where T3: struct, IAccumulator<A, T2>
	{
		private T3 accumulator;
		protected Func<T2, T1> valueAdapter;

		public AccumulatorAggregator (Func<T2, T1> valueAdapter)
		{
			this.accumulator = new T3 ();
			this.valueAdapter = valueAdapter;
		}

		public override bool TryGetAccumulator(bool canRemove, out IAccumulator<A, T1> accumulator)
		{
			// Hands out a new converting accumulator built on the same adapter; canRemove is
			// ignored and the method always returns true.
			accumulator = new ConvertingAccumulator<A, T1, T2, T3> (valueAdapter);
			return true;
		}

		public override bool TryAggregate(Vector<A> values, out T1 result)
		{
			// endIndex is inclusive, so a 5-element vector is aggregated over indexes 0 through 4.
			return TryAggregate(values, 0, values.Length - 1, out result);
		}

		public override bool TryAggregate(Vector<A> values, Array1D<int> indexes, int length, out T1 result)
		{
			this.accumulator = accumulator.Accumulate<A, T2, T3>(values, indexes, length);
			result = valueAdapter(accumulator.CurrentValue);
			return accumulator.HasValue;
		}

		public override bool TryAggregate(Vector<A> values, int startIndex, int endIndex, out T1 result)
		{
			this.accumulator = accumulator.Accumulate<A, T2, T3>(values, startIndex, endIndex);
			if (accumulator.HasValue)
			{
				result = valueAdapter(accumulator.CurrentValue);
				return true;
			}
			else
			{
				result = ElementType<T1>.MissingValue;
				return false;
			}
		}

		public override Vector<T1> AggregateInto(Vector<A> values, int[] levels, Vector<T1> result)
		{
			var accumulators = CompleteAggregationHelper.Accumulate<A, T2, T3> (values, levels, result.Length);

			return ConvertResultAndSetMissingValues (accumulators, result);
		}

		public override Vector<T1> AggregateListwiseInto(Matrix<A> values, Vector<T1> result)
		{
      // When A has no missing-value representation, the plain AggregateInto overload handles the
      // matrix instead.
      if (!ElementType<A>.HasMissingValueRepresentation)
        return AggregateInto(values, result);

      if (result == null)
      {
        result = Vector.Create<T1>(values.ColumnCount);
      }
      else if (result.Length != values.ColumnCount)
        throw new DimensionMismatchException(
          DimensionType.Length, "result", 
          DimensionType.Column, "values");

      var accumulators = CompleteAggregationHelper.Accumulate<A, T2, T3>(values);

      return ConvertResultAndSetMissingValues(accumulators, result);
    }

	  private Vector<T1> ConvertResultAndSetMissingValues(T3[] accumulators, Vector<T1> result)
	  {
	    // Needs at least result.Length accumulators; each slot without a value becomes missing
	    // rather than receiving an adapted value.
	    for (int i = 0; i < result.Length; i++)
	    {
	      if (accumulators[i].HasValue)
	        result.SetValue(valueAdapter(accumulators[i].CurrentValue), i);
	      else
	        result.SetMissing(i);
	    }

	    return result;
	  }
	}
}
