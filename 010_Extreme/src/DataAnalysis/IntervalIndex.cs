using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Security;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
	/// <summary>
	/// Represents an index composed of intervals (or bins).
	/// </summary>
	/// <typeparam name="T">The type of values that make up the bin boundaries.</typeparam>
	public partial class IntervalIndex<T> : Index<Interval<T>> where T : IComparable<T>
	{
		// Field definitions
		bool lowerBoundInclusive = true;
		bool isLinear;
		T[] bins;

		// Serialization and deserialization.
		private const string lowerBoundInclusiveName = "lowerBoundInclusive";
		private const string isLinearName = "isLinear";
		private const string binsName = "bounds";

		// This constructor is needed for serialization and deserialization.
		protected IntervalIndex(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// These names must match those written in GetObjectData, or deserialization fails.
			lowerBoundInclusive = info.GetBoolean(IntervalIndex<T>.lowerBoundInclusiveName);
			isLinear = info.GetBoolean(IntervalIndex<T>.isLinearName);
			bins = (T[])info.GetValue(IntervalIndex<T>.binsName, typeof(T[]));
		}

		/// <summary>
		/// Creates an index from an array with bin boundaries.
		/// </summary>
		/// <param name="bounds">An array containing the left boundaries of bins.
		/// This array must have one extra item: the right boundary of the
		/// last bin.</param>
		public IntervalIndex(T[] bounds)
			: this(bounds, SpecialBins.None)
		{ }

		/// <summary>
		/// Creates a bin object given the lower and upper bounds, and the
		/// number of intervals desired.
		/// </summary>
		/// <param name="lowerBound">The lower bound of the range to partition.</param>
		/// <param name="upperBound">The upper bound of the range to partition.</param>
		/// <param name="numberOfIntervals">The number of intervals. This method always produces
		/// linear bins.</param>
		/// <remarks>Bin boundaries are equally spaced.</remarks>
		public IntervalIndex(T lowerBound, T upperBound, int numberOfIntervals)
			: this(lowerBound, upperBound, numberOfIntervals, SpecialBins.None)
		{ }

		/// <summary>
		/// Implements the <see cref="ISerializable" /> interface and returns
		/// the data needed to serialize an object of the current type.
		/// </summary>
		/// <param name="info">Contains the information that is required to serialize
		/// the new instance.</param>
		/// <param name="context">Describes the source and destination of the serialized
		/// stream specified by info.</param>
		/// <exception cref="System.Security.SecurityException">
		/// The caller does not have the required permission.</exception>
		[SecurityCritical()]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			// Add new fields.
			info.AddValue(IntervalIndex<T>.lowerBoundInclusiveName, lowerBoundInclusive);
			info.AddValue(IntervalIndex<T>.isLinearName, isLinear);
			// The whole bounds array is stored, including the final right boundary.
			info.AddValue(IntervalIndex<T>.binsName, bins);
		}

		// Converts the keys to a general index of intervals.
		Index<Interval<T>> ToIntervalIndex()
		{
			// The generic array index imposes no continuity, so operations that may break
			// contiguous bins fall back to it.
			var interval_index = new ArrayIndex<Interval<T>>(ToArray(), false);
			return interval_index;
		}

		/// <summary>
		/// Returns an index with the specified values only.
		/// </summary>
		/// <param name="indexes">A list of positions in the collection of labels.</param>
		/// <returns>A <see cref="Index{T}"/> containing the specified items only.</returns>
		public override Index<Interval<T>> this[IList<int> indexes]
		{
			get
			{
				// Each selected position is turned into its own interval, so the selection need
				// not be contiguous and cannot stay an IntervalIndex.
				var selected = indexes.Select(position => GetValue(position)).ToArray();
				var index = new ArrayIndex<Interval<T>>(selected, false);
				return index;
			}
		}

		/// <summary>
		/// Returns the value of the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the label to return.</param>
		/// <returns>The value at the specified position.</returns>
		public override Interval<T> GetValue(int index)
		{
			// Interval i runs from bins[i] to bins[i+1]; valid positions are 0 to Length-1, since
			// bins has one more element than there are intervals.
			return new Interval<T>(bins[index], bins[index + 1]);
		}

		/// <summary>
		/// Attempts to convert a textual representation of a label to its
		/// equivalent position in this index.
		/// </summary>
		/// <param name="key">A string that represents the label.</param>
		/// <param name="index">When this method returns, contains the position of the label that
		/// is equivalent to value, or -1 if the text is not valid or does not
		/// occur in the index. This parameter is passed uninitialized.</param>
		/// <returns>True if text is in a valid format; otherwise, false.</returns>
		public override bool TryLookup(Interval<T> key, out int index)
		{
            // We can do a regular binary search, we have to just check whether this
            // belongs in between bins[index] and bins[index+1], since the binary search
            // only locates the lower bound.
            index = Array.BinarySearch(bins, key.LowerBound);
            // BinarySearch is non-negative only for an exact match of the lower bound, and the
            // last bound starts no interval, so both checks are needed before reading bins[index +
            // 1].
            if ((index >= 0) && ((index + 1) < bins.Length))
            {
                // Matching the lower bound alone is not enough; the upper bound must also equal
                // the next boundary, so an interval spanning two bins is not found.
                if (Operations<T>.EqualTo(key.UpperBound, bins[index + 1]))
                    return true;
            }
            // Any failed match, including a negative BinarySearch result, is normalized to -1.
            index = -1;
            return false;
		}

		/// <summary>
		/// Attempts to find the position of a value in this index,
		/// or the position of the value that's closest, in the
		/// specified direction.
		/// </summary>
		/// <param name="key">The value to find.</param>
		/// <param name="direction">The direction to search in.</param>
		/// <param name="index">When this method returns, contains the position of the label that
		/// is closest to value, or -1 if the index is empty or an error occurs.
		/// This parameter is passed uninitialized.</param>
		/// <returns>True if the value was found or if the closest value in the
		/// specified direction was sufficiently close; otherwise, false.</returns>
		/// <remarks>This index does not support this operation and always
		/// throws a <see cref="NotSupportedException"/>.</remarks>
		public override bool TryLookupNearest(Interval<T> key, Direction direction, out int index)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Appends a value to this index, in bulk mode.
		/// </summary>
		/// <param name="value">The value to append to the index.</param>
		/// <returns>A new <see cref="Index{T}"/> with the value appended at the end.</returns>
		public override Index<Interval<T>> Append(Interval<T> value)
		{
			// Only an interval that starts exactly at the current last boundary can extend the
			// bounds array; e.g. bounds {0,1,2} plus [2,5) gives {0,1,2,5}.
			if (Operations<T>.EqualTo(value.LowerBound, bins[bins.Length - 1]))
			{
				var newBins = new T[bins.Length + 1];
				Array.Copy(bins, newBins, bins.Length);
				newBins[bins.Length] = value.UpperBound;
				// The single-argument constructor is used, so the new index gets that
				// constructor's defaults instead of this index's inclusiveness and linear
				// settings.
				return new IntervalIndex<T>(newBins);
			}
			else
				// We cannot always guarantee the results are still an IntervalIndex<T>.
				return ToIntervalIndex().Append(value);
		}

		/// <summary>
		/// Appends another index to this index.
		/// </summary>
		/// <param name="other">The index to append to the index.</param>
		/// <param name="verifyUniqueness">True if uniqueness should be verified after the
		/// operation.</param>
		/// <returns>A new <see cref="Index{T}"/> with the value appended at the end.</returns>
		public override Index<Interval<T>> Append(Index<Interval<T>> other, bool verifyUniqueness)
		{
			// If other is empty, nothing was appended, so we can just return this
			if (other.Length == 0)
				return this;

			// If both are interval indexes, they are guaranteed to be continuous.
			var otherIndex = other as IntervalIndex<T>;
			if (otherIndex != null)
			{
				// The other index is continuous, so its first interval starting at our last bound
				// means the two boundary arrays join seamlessly.
				if (Operations<T>.EqualTo(other[0].LowerBound, bins[bins.Length - 1]))
				{
					// The shared boundary is stored only once: 3 bounds plus 4 bounds gives 6.
					var newBounds = new T[bins.Length + otherIndex.bins.Length - 1];
					Array.Copy(bins, newBounds, bins.Length);
					// Copying starts at element 1 of the other array to skip the shared boundary
					// already placed at the end.
					Array.Copy(otherIndex.bins, 1, newBounds, bins.Length,
						otherIndex.bins.Length - 1);
					return new IntervalIndex<T>(newBounds);
				}
			}

			// If not, we cannot always guarantee the results are still an IntervalIndex<T>.
			return ToIntervalIndex().Append(other, verifyUniqueness);
		}

		/// <summary>
		/// Returns a new collection with the item at the specified zero-based index removed.
		/// </summary>
		/// <param name="position">The position of the item to remove.</param>
		/// <returns>A new collection with the item at the specified
		/// position removed.</returns>
		public override Index<Interval<T>> RemoveAt(int position)
		{
			// We cannot always guarantee the results are still an IntervalIndex<T>.
			return ToIntervalIndex().RemoveAt(position);
		}

		#region Static members

		/// <summary>
		/// Strictly increasing bounds are required: equal neighbours would make an empty bin, and
		/// both the binary and linear lookups assume a sorted order.
		/// </summary>
		static void CheckBounds(T[] bounds)
		{
			// Check that all bounds are increasing.
			for (int i = 1; i < bounds.Length; i++)
			{
				// Each subsequent label must be greater than the one before.
				if (Operations<T>.LessThanOrEqual(bounds[i], bounds[i - 1]))
					throw ExceptionFactory.BoundsNotIncreasing();
			}
		}

		// Returns the number of bounds, including the special values.
		static int GetEffectiveBounds(IList<T> labels, SpecialBins specialBins)
		{
			if (labels == null)
				return 0;
			int length = labels.Count;
			// Each special bin, below the minimum or above the maximum, adds one extra boundary; a
			// null list counts as zero.
			if ((specialBins & SpecialBins.AboveMaximum) != 0)
				length++;
			if ((specialBins & SpecialBins.BelowMinimum) != 0)
				length++;
			return length;
		}
		#endregion

		#region IBins<T> Members
		/// <summary>
		/// Gets the number of intervals.
		/// </summary>
		/// <returns>The number of intervals.</returns>
		/// <remarks>This property includes any special bins.</remarks>
		public override int Length
		{
			// n boundaries delimit n-1 intervals.
			get { return bins.Length - 1; }
		}

		/// <summary>
		/// Returns the bin bounds.
		/// </summary>
		/// <returns>A an array containing the specified bin boundaries.
		/// The length of the array is one more than the number of bins.</returns>
		/// <remarks>The array returned includes an extra element for the
		/// right limit of the last bin.</remarks>
		public T[] GetBounds()
		{
			// A copy is returned so callers cannot change the boundaries that lookups rely on.
			return (T[])bins.Clone();
		}

		/// <summary>
		/// Converts a set of values to 0-based bin indexes.
		/// </summary>
		/// <param name="values">An array containing the values to convert.</param>
		/// <returns>An array containing the corresponding 0-based bin indexes.</returns>
		/// <remarks>Values below the lowest bin boundary are assigned a bin index of
		/// -1. Similarly, values above the upper bound of the last bin are assigned
		/// an index of -1.</remarks>
		public int[] Lookup(IList<T> values)
		{
			// Validate input.
			if (values == null)
				throw new ArgumentNullException("values");
			// The bin index of each value.
			int[] bins = new int[values.Count];
			for (int i = 0; i < bins.Length; i++)
			{
				// Each element is looked up independently; values outside the range give -1 rather
				// than throwing.
				bins[i] = this.Lookup(values[i]);
			}
			return bins;
		}

		/// <summary>
		/// Converts a value to a 0-based bin index.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>The zero-based index of the bin into which the value fits, or
		/// -1 if the value does not fit inside any bin.</returns>
		public int Lookup(T value)
		{
			// First do bounds checking.
			if (Operations<T>.LessThan(value, bins[0]))
				return -1;
			// The last boundary is tested with GreaterThan, so a value equal to it is inside the
			// range and lands in the last bin.
			if (Operations<T>.GreaterThan(value, bins[bins.Length - 1]))
				return -1;

            // Check for double, so we don't need to go through the generic operations.
			int linear_lookup;
			double lookup_value, linear_lookup_double;
			T linear_lookup_T;
			// If the bins are linear, the bin can be found directly.
            if (this.isLinear)
            {
                if (typeof(T) == typeof(double))
                {
                    // Optimized, because this one uses to have to do the conversion every time
                    // we were calling the function.
                    lookup_value = (double)(object)value;
                    // The double path reads the boundaries without generic operations; only the
                    // first two are used, because linear bins have equal width.
                    double[] bounds = (double[])(object)this.bins;
                    linear_lookup_double
                        = (lookup_value - bounds[0]) / (bounds[1] - bounds[0]);
                    // For example, bounds {0,2,4} with value 3 give 1.5: floor gives bin 1 when
                    // lower bounds are inclusive, and ceiling minus 1 gives bin 1 when they are
                    // exclusive. For value 2, floor gives bin 1 but ceiling gives bin 0, so the
                    // bin that owns an edge depends on inclusiveness.
                    if (this.lowerBoundInclusive)
                        linear_lookup = (int)Math.Floor(linear_lookup_double);
                    else
                        linear_lookup = Math.Max((int)Math.Ceiling(linear_lookup_double) - 1, 0);
                }
                else
                {
                    // The way below is generic, and will work for all types.
                    linear_lookup_T
                        = Operations<T>.Divide(
                        Operations<T>.Subtract(value, bins[0]),
                        Operations<T>.Subtract(bins[1], bins[0]));
                    if (this.lowerBoundInclusive)
                        linear_lookup = Operations<T>.ToInt32(Operations<T>.Floor(linear_lookup_T));
                    else
                        linear_lookup
                            = Math.Max(Operations<T>.ToInt32(Operations<T>.Ceiling(linear_lookup_T)) - 1, 0);
                }
				// A value equal to the last boundary would compute an index of Length; clamping
				// puts it in the last bin.
				linear_lookup = Math.Min(linear_lookup, bins.Length - 2);
				return linear_lookup;
			}
			// Binary lookup
			// To avoid confusion, we're using the words lowerBound/upperBound for
			// the indexes of the searched values.
			int upperBound = bins.Length - 1;
			int lowerBound = 0;
			// When lower bounds are exclusive, a value equal to an inner boundary goes to the bin
			// below it.
			Func<T, T, bool> compare =
				this.lowerBoundInclusive ? Operations<T>.GreaterThanOrEqual
				: Operations<T>.GreaterThan;
			// The invariant is bins[lowerBound] <= value <= bins[upperBound], with the two indexes
			// meeting at a single bin; the loop ends when they differ by one.
			while ((upperBound - lowerBound) > 1)
			{
				int midPoint = (upperBound + lowerBound) / 2;
				// If the value is greater than the lower bound, we choose the bin above the
				// lower bound, so the lower bound moves up to the midPoint.
				if (compare(value, bins[midPoint]))
					lowerBound = midPoint;
				// If the value is smaller than the lower bound, we have to choose the bin
				// that has the lower bound below, so the upper bound moves down to the midpoint.
				else
					upperBound = midPoint;
			}
			// lowerBound is the left boundary of the bin that holds the value, which is also that
			// bin's position.
			return lowerBound;
		}

		/// <summary>
		/// Returns the lower bound of the specified interval.
		/// </summary>
		/// <param name="index">The 0-based index of the interval for which to
		/// retrieve the bounds.</param>
		/// <returns>The lower bound of the specified interval.</returns>
		public T GetLowerBound(int index)
		{
			// Valid positions are 0 to Length-1; the last boundary starts no interval.
			if (index < 0 || index >= bins.Length - 1)
				throw new ArgumentOutOfRangeException("index");
			return bins[index];
		}

		/// <summary>
		/// Returns the upper bound of the specified interval.
		/// </summary>
		/// <param name="index">The 0-based index of the interval for which to
		/// retrieve the bounds.</param>
		/// <returns>The upper bound of the specified interval.</returns>
		public T GetUpperBound(int index)
		{
			// The upper bound of bin i is bins[i+1], so the same range check keeps the read in
			// bounds.
			if (index < 0 || index >= bins.Length - 1)
				throw new ArgumentOutOfRangeException("index");
			return bins[index + 1];
		}
		#endregion
	}
}
