using System.Linq;
using Extreme.Mathematics;
using Extreme.Collections;

namespace Extreme.DataAnalysis {
	/// <summary>
	/// Provides extension methods for <see cref="IAccumulator{T, TResult}"/>.
	/// </summary>
	public static class Accumulator {
		/// <summary>
		/// Resets the accumulator and adds the values of a vector at the
		/// specified indexes, skipping missing values where required.
		/// </summary>
		internal static TAccumulator Accumulate<T, TResult, TAccumulator>(this TAccumulator accumulator, Vector<T> vector, Array1D<int> indexes, int count)
			where TAccumulator : IAccumulator<T, TResult> {
			// Clears earlier state, so the result covers only this call. Use the return value,
			// since a struct accumulator is passed by copy.
			accumulator.Reset();
			// Tested once outside the loop, so vectors without missing values skip the per-element
			// check.
			if (vector.Attributes.CheckForMissingValues) {
				// Only the first count entries of indexes are read.
				for (int i = 0; i < count; i++) {
					int index = indexes[i];
					if (!vector.IsMissing(index)) {
						T value = vector.GetValue(index);
						accumulator.Add(value);
					}
				}
			} else {
				for (int i = 0; i < count; i++) {
					int index = indexes[i];
					accumulator.Add(vector.GetValue(index));
				}
			}
			return accumulator;
		}

		/// <summary>
		/// Resets the accumulator and adds the values of a vector from
		/// <paramref name="startIndex"/> up to and including
		/// <paramref name="endIndex"/>, skipping missing values where required.
		/// </summary>
		internal static TAccumulator Accumulate<T, TResult, TAccumulator>(this TAccumulator accumulator, Vector<T> vector, int startIndex, int endIndex)
			where TAccumulator : IAccumulator<T, TResult> {
			accumulator.Reset();
			if (vector.Attributes.CheckForMissingValues) {
				// endIndex is inclusive; a start past the end adds nothing and leaves the
				// accumulator just reset.
				for (int i = startIndex; i <= endIndex; i++) {
					if (!vector.IsMissing(i)) {
						T value = vector.GetValue(i);
						accumulator.Add(value);
					}
				}
			} else {
				for (int i = startIndex; i <= endIndex; i++) {
					accumulator.Add(vector.GetValue(i));
				}
			}
			return accumulator;
		}
	}
}
