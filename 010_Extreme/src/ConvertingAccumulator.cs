namespace Extreme {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Extreme.DataAnalysis;

	/// <summary>
	/// Allows accumulating a summary statistic where the type of summary
	/// statistic is different from the type of input data.
	/// </summary>
	/// <typeparam name="A">The type of accumulated value.</typeparam>
	/// <typeparam name="T1">The type of the summary statistic.</typeparam>
	/// <typeparam name="T2">The data type used internally in the accumulator.</typeparam>
	/// <typeparam name="T3">The type of the accumulator.</typeparam>
	internal struct ConvertingAccumulator<A, T1, T2, T3> : IAccumulator<A, T1>
		where T3 : struct, IAccumulator<A, T2> {
		/// <summary>
		/// The wrapped accumulator is a mutable struct held in a non-readonly field, so calls on it
		/// change this copy. Copying this adapter copies the accumulator state too.
		/// </summary>
		T3 accumulator;
		/// <summary>
		/// Applied to the inner value only when CurrentValue is read. Observations pass through
		/// unconverted.
		/// </summary>
		Func<T2, T1> converter;

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="ConvertingAccumulator{A, T1, T2, T3}"/> structure.
		/// </summary>
		public ConvertingAccumulator(Func<T2, T1> converter) {
			this.converter = converter;
			// Every wrapper starts from a default T3, so any setup T3 needs must come from its own
			// default state.
			this.accumulator = new T3();
		}
		#region IAccumulator<A,T1> Members

		/// <summary>
		/// Gets the current value of the accumulator.
		/// </summary>
		public T1 CurrentValue {
			// The conversion runs on every read and is never cached. A null converter only fails
			// here, not in the constructor.
			get { return this.converter(this.accumulator.CurrentValue); }
		}

		/// <summary>
		/// Adds a new observation to the statistic.
		/// </summary>
		/// <param name="value">The value of a new observation.</param>
		public void Add(A value) {
			// Observations reach the inner accumulator unchanged. Only the result type differs.
			this.accumulator.Add(value);
		}

		/// <summary>
		/// Removes a previous observation from the statistic.
		/// </summary>
		/// <param name="value">The previous observation to remove.</param>
		/// <remarks>The object does not check if the value was previous added.</remarks>
		public void Remove(A value) {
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
		/// Reinitializes the object.
		/// </summary>
		public void Reset() {
			this.accumulator.Reset();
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
