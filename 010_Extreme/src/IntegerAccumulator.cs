namespace Extreme {
	using System.Collections.Generic;
	using System.Linq;
	using Extreme.DataAnalysis;

	/// <summary>
	/// Allows accumulating a summary statistic of integer observations
	/// using an accumulator for double values.
	/// </summary>
	/// <typeparam name="A">The result type of the summary statistic.</typeparam>
	/// <typeparam name="T1">The type of the accumulator.</typeparam>
	internal struct IntegerAccumulator<A, T1> : IAccumulator<int, A>
		where T1 : struct, IAccumulator<double, A> {
		/// <summary>
		/// Mutable struct field, so calls update this instance in place. A default instance is
		/// usable without a constructor.
		/// </summary>
		T1 accumulator;

		#region IAccumulator<int,A> Members

		/// <summary>
		/// Reinitializes the object.
		/// </summary>
		public void Reset() {
			this.accumulator.Reset();
		}

		/// <summary>
		/// Gets the current value of the accumulator.
		/// </summary>
		public A CurrentValue {
			// The result type comes straight from the double accumulator, with no conversion back
			// to integers.
			get { return this.accumulator.CurrentValue; }
		}

		/// <summary>
		/// Adds a new observation to the statistic.
		/// </summary>
		/// <param name="value">The value of a new observation.</param>
		public void Add(int value) {
			// The int is widened to double implicitly, and every int value converts exactly. For
			// example, 7 becomes 7.0.
			this.accumulator.Add(value);
		}

		/// <summary>
		/// Removes a previous observation from the statistic.
		/// </summary>
		/// <param name="value">The previous observation to remove.</param>
		/// <remarks>The object does not check if the value was previous added.</remarks>
		public void Remove(int value) {
			// Removal widens the same way as Add, so a removed value matches the double that was
			// added.
			this.accumulator.Remove(value);
		}

		/// <summary>
		/// Adds a new missing observation to the statistic.
		/// </summary>
		public void AddMissing() {
			this.accumulator.AddMissing();
		}

		/// <summary>
		/// Removes an old missing observation from the statistic.
		/// </summary>
		public void RemoveMissing() {
			this.accumulator.RemoveMissing();
		}

		/// <summary>
		/// Returns a value indicating whether the accumulator has any non-missing, observations.
		/// </summary>
		public bool HasValue {
			get { return accumulator.HasValue; }
		}
		#endregion
	}
}
