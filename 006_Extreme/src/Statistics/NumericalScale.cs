namespace Extreme.Statistics {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Extreme.Mathematics;
	using System.Globalization;

	/// <summary>
	/// Represents a scale divided into a number of categories by numerical bounds.
	/// </summary>
	public class NumericalScale: CategoricalScale {

		private double[] bounds;
		private SpecialBins specialBin;
		private bool isLinear;
		private string name;

		/// <summary>
		/// Bounds must be strictly increasing. Equal neighbours would make an empty interval and
		/// break the search in Map. Neither an empty array nor NaN is rejected here.
		/// </summary>
		internal static void CheckBounds(double[] bounds) {
			// Check that the bounds are in ascending order
			for (int i = 1; i < bounds.Length; i++) {
				if (bounds[i] <= bounds[i - 1]) { throw Messages.AscendingBoundsException(); }
			}
		}

		/// <summary>
		/// Initializes a new instance of the NumericalScale class with the specified bounds and special bins.
		/// </summary>
		/// <param name="bounds">An array of bounds including the minimum and maximum bounds.</param>
		/// <param name="specialBins">A bitwise combination of special bins to include in the scale.</param>
		public NumericalScale(double[] bounds, SpecialBins specialBins)
			: base(SortOrder.Ascending) {
			if (bounds == null) { ThrowException.ArgumentNull("bounds"); }
			CheckBounds(bounds);
			// Each requested special bin adds an infinite sentinel at that end. Bounds {0, 10, 20}
			// with both bins become {-∞, 0, 10, 20, +∞}, which gives 4 categories.
			int start = (specialBins & SpecialBins.BelowMinimum) == SpecialBins.BelowMinimum ? 1 : 0;
			int end = (specialBins & SpecialBins.AboveMaximum) == SpecialBins.AboveMaximum ? 1 : 0;
			this.bounds = new double[bounds.Length + start + end];
			if (start == 1) { this.bounds[0] = Double.NegativeInfinity; }
			Array.Copy(bounds, 0, this.bounds, start, bounds.Length);
			// The sentinel goes after the copied bounds, which start at offset 'start'.
			if (end == 1) { this.bounds[bounds.Length + start] = Double.PositiveInfinity; }
			specialBin = specialBins;
		}

		/// <summary>
		/// Initializes a new instance of the NumericalScale class with the specified bounds.
		/// </summary>
		/// <param name="bounds">An array of bounds including the minimum and maximum bounds.</param>
		/// <remarks>
		/// All values fitting between two adjacent bounds are considered to be in the same category.</remarks>
		public NumericalScale(double[] bounds): this(bounds, SpecialBins.BelowMinimum | SpecialBins.AboveMaximum) { }

		/// <summary>
		/// Initializes a new instance of the NumericalScale class with the specified parameters.
		/// </summary>
		/// <param name="lowerBound">The smallest non-special bound.</param>
		/// <param name="upperBound">The greatest non-special bound.</param>
		/// <param name="numberOfIntervals">The number of intervals.</param>		
		/// <param name="specialBins">Additional categories for values above or below the specified range.</param>
		/// <remarks>
		/// The intervals are equal in length and their number is specified by the numberOfIntervals parameter. If specialBins are
		/// specified as BelowMinimum or AboveMaximum, there is one extra interval of infinite width.
		/// All values greater than or equal to the lower bound and less than the upper bound and thereby in the same interval are considered to be 
		/// in the same category.
		/// </remarks>
		public NumericalScale(double lowerBound, double upperBound, int numberOfIntervals, SpecialBins specialBins)
			: base(SortOrder.Ascending) {
			// Zero intervals makes diff infinite, which produces a meaningless scale.
			if (numberOfIntervals < 0) { ThrowException.ArgumentOutOfRange("numberOfIntervals"); }
			if (upperBound <= lowerBound) { ThrowException.ArgumentOutOfRange("upperBound"); }

			int start = (specialBins & SpecialBins.BelowMinimum) == SpecialBins.BelowMinimum ? 1 : 0;
			int end = (specialBins & SpecialBins.AboveMaximum) == SpecialBins.AboveMaximum ? 1 : 0;
			bounds = new double[numberOfIntervals + 1 + start + end];
			// The interval width, for example (10 - 0) / 4 = 2.5, gives bounds 0, 2.5, 5, 7.5, 10.
			double diff = (upperBound - lowerBound) / numberOfIntervals;
			if (start == 1) { bounds[0] = Double.NegativeInfinity; }
			for (int i = 0; i < numberOfIntervals; i++) {
				bounds[start + i] = lowerBound + i * diff;
			}
			// The last bound is set to upperBound itself instead of lowerBound + n * diff, so
			// rounding cannot shift the top edge.
			bounds[start + numberOfIntervals] = upperBound;
			if (end == 1) { bounds[bounds.Length - 1] = Double.PositiveInfinity; }
			specialBin = specialBins;
			// Only equal-width scales may use the direct arithmetic in Map. Scales built from
			// arbitrary bounds use binary search.
			isLinear = true;
		}

		/// <summary>
		/// Initializes a new instance of the NumericalScale class with the specified parameters.
		/// </summary>
		/// <param name="lowerBound">The smallest non-special bound.</param>
		/// <param name="upperBound">The greatest non-special bound.</param>
		/// <param name="numberOfIntervals">The number of intervals.</param>		
		/// <remarks>
		/// The intervals are equal in length and their number is specified by the numberOfIntervals parameter.
		/// All values greater than or equal to the lower bound and less than the upper bound and thereby in the same interval are considered to be 
		/// in the same category.
		/// </remarks>
		public NumericalScale(double lowerBound, double upperBound, int numberOfIntervals) : this(lowerBound, upperBound, numberOfIntervals, SpecialBins.None) { }

		/// <summary>
		/// Gets the number of categories in the scale.
		/// </summary>
		public override int Count {
			// n + 1 bounds delimit n categories.
			get { return bounds.Length - 1; }
		}

		/// <summary>
		/// Gets or sets the name of the scale.
		/// </summary>
		public string Name {
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Returns the name of the scale.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return name;
		}

		/// <summary>
		/// Returns a copy of the bounds of this scale.
		/// </summary>
		/// <returns>An array containing the bounds.</returns>
		public double[] GetBounds() {
			return (double[])bounds.Clone();
		}

		/// <summary>
		/// Maps the specified value into the corresponding category index in the scale.
		/// </summary>
		/// <param name="value">The value to map until the scale. The value is converted using the Convert.ToDouble method and the current culture.</param>
		/// <returns>The index of the level containing the value, e.g. the index of the interval.</returns>
		public override int Map(object value) {
			return Map(Convert.ToDouble(value, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Maps the specified value into the corresponding category index in the scale.
		/// </summary>
		/// <param name="value">The value to map until the scale.</param>
		/// <param name="formatProvider">A format provider used when converting the value to a double.</param>
		/// <returns>The index of the level containing the value, e.g. the index of the interval.</returns>
		public int Map(object value, IFormatProvider formatProvider) {
			return Map(Convert.ToDouble(value, formatProvider));
		}

		/// <summary>
		/// Maps the specified values into the corresponding category indexes in the scale.
		/// </summary>
		/// <param name="values">A vector of values that are used as required in an IList.</param>
		/// <returns>An array containing the index of the level containing the value, e.g. the index of the interval, for each of the specified values.</returns>
		public int[] Map(IList<double> values) {
			if (values == null) { ThrowException.ArgumentNull("values"); }
			int[] indexes = new int[values.Count];
			for (int i = 0; i < indexes.Length; i++) {
				indexes[i] = Map(values[i]);
			}
			return indexes;
		}

		/// <summary>
		/// Maps the specified values into the corresponding category indexes in the scale.
		/// </summary>
		/// <param name="values">An array of values using the current culture.</param>
		/// <param name="formatProvider">The format provider to use when converting the values to doubles.</param>
		/// <returns>An array containing the index of the level containing the value, e.g. the index of the interval, for each of the specified values.</returns>
		public int[] Map(object[] values, IFormatProvider formatProvider) {
			if (values == null) { ThrowException.ArgumentNull("values"); }
			int[] indexes = new int[values.Length];
			for (int i = 0; i < values.Length; i++) {
				indexes[i] = Map(values[i], formatProvider);
			}
			return indexes;
		}

		/// <summary>
		/// Maps the specified values into the corresponding category indexes in the scale.
		/// </summary>
		/// <param name="values">A vector of values.</param>
		/// <returns>An array containing the index of the level containing the value, e.g. the index of the interval, for each of the specified values.</returns>
		public int[] Map(Vector values) {
			if (values == null) { ThrowException.ArgumentNull("values"); }
			int[] indexes = new int[values.Length];
			for (int i = 0; i < values.Length; i++) {
				indexes[i] = Map(values[i]);
			}
			return indexes;
		}

		/// <summary>
		/// Maps the specified value into the corresponding category index in the scale.
		/// </summary>
		/// <param name="value">The value to map until the scale.</param>
		/// <returns>The index of the level containing the value, i.e. the index of the interval.</returns>
		public int Map(double value) {
			// Values outside the outermost bounds, sentinels included, map to -1. Because every
			// comparison with NaN is false, NaN is not caught here.
			if (value < bounds[0]) { return -1; }
			if (value > bounds[bounds.Length - 1]) { return -1; }
			if (isLinear) {
				int start = (specialBin & SpecialBins.BelowMinimum) == SpecialBins.BelowMinimum ? 1 : 0;
				// The interval is found by arithmetic from the first finite bound and the width of
				// the first interval. With bounds {-∞, 0, 2.5, 5, 7.5, 10} and value 6, the result
				// is 1 + floor(6 / 2.5) = 3, the interval [5, 7.5).
				int index = start + (int)Math.Floor((value - bounds[start]) / (bounds[start + 1] - bounds[start]));
				// A value below the finite minimum gives a negative index. When a below-minimum
				// bin exists, it belongs in bin 0.
				if (index < 0 && start > 0) { index = 0; }
				// A value equal to the top bound would otherwise index one past the last interval.
				// Clamping puts it in the last category, and the same applies to values in an
				// above-maximum bin.
				return Math.Min(index, bounds.Length - 2);
			} else {
				// Use binary search to locate the correct interval
				int right = bounds.Length - 1;
				int left = 0;
				// The invariant is bounds[left] <= value < bounds[right], except at the top. When
				// the loop ends, left is the interval index, and a value equal to the last bound
				// lands in the last interval.
				while (right - left > 1) {
					int mid = (left + right) / 2;
					if (value >= bounds[mid]) {
						left = mid;
					} else {
						right = mid;
					}
				}
				return left;
			}
		}

		/// <summary>
		/// Gets the lower bound of the interval corresponding to the specified 
		/// level index.
		/// </summary>
		/// <param name="index">The level index of the category.</param>
		/// <returns>The lower bound of the specified interval.</returns>
		public double GetLowerBound(int index) {
			if (index < 0 || index >= bounds.Length - 1) { ThrowException.ArgumentOutOfRange("index"); }
			return bounds[index];
		}

		/// <summary>
		/// Gets the upper bound of the interval corresponding to the specified 
		/// level index.
		/// </summary>
		/// <param name="index">The level index of the category.</param>
		/// <returns>The upper bound of the specified interval.</returns>
		public double GetUpperBound(int index) {
			if (index < 0 || index >= bounds.Length - 1) { ThrowException.ArgumentOutOfRange("index"); }
			return bounds[index + 1];
		}

		/// <summary>
		/// Gets an object that is a label corresponding to the specified level.
		/// </summary>
		/// <param name="levelIndex">The index of the level.</param>
		/// <returns>The label of the specified level.</returns>
		public override object this[int levelIndex] {
			get {
				if (levelIndex < 0 || levelIndex >= Count) { ThrowException.ArgumentOutOfRange("levelIndex"); }
				return new Interval(bounds[levelIndex], bounds[levelIndex + 1]);
			}
		}

		/// <summary>
		/// Returns an enumerator that can be used to iterate through the levels.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		public override IEnumerator GetEnumerator() {
			object[] labels = new object[Count];
			for (int i = 0; i < Count; i++) {
				labels[i] = new Interval(bounds[i], bounds[i + 1]);
			}
			// Levels are rebuilt from the bounds on every enumeration, so the base enumerator sees
			// the current intervals.
			SetLevels(labels);
			return base.GetEnumerator();
		}
	}
}
