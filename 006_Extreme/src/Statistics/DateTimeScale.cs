using System;
using System.Globalization;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a categorical scale that uses <see cref="System.DateTime"/> values
    /// as scale values.
    /// </summary>
    [Serializable()]
    public class DateTimeScale : CategoricalScale
    {
        /// <summary>
        /// Category boundaries in ascending order; n bounds give n - 1 categories, and category i
        /// spans bounds[i] up to bounds[i + 1].
        /// </summary>
        internal DateTime[] bounds;

        private SpecialBins specialBin;

        /// <summary>
        /// Equal neighbours are rejected as well as descending ones, so every category has a
        /// nonzero width. Arrays of length 0 or 1 pass because the loop never runs.
        /// </summary>
        internal static void CheckBounds(DateTime[] bounds)
        {
            for (int i = 1; i < bounds.Length; i++)
            {
                if (bounds[i] <= bounds[i - 1])
                {
                    throw Messages.AscendingBoundsException();
                }
            }
        }

        /// <summary>
        /// Initializes a new <see cref="DateTimeScale"/> instance and
        /// assigns the specified bounds to it.
        /// </summary>
        /// <param name="bounds">
        /// An array of <see cref="System.DateTime"/> values defining the category
        /// bounds. The array must be sorted in strict ascending order.
        /// </param>
        /// <param name="specialBins">
        /// A bitwise combination of the enumeration values.
        /// Specifies whether the scale must define special categories for
        /// below-minimum values, above-maximum values, or both.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="bounds"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="bounds"/> is not strictly ascending.
        /// </exception>
        public DateTimeScale(DateTime[] bounds, SpecialBins specialBins)
            : base(SortOrder.Ascending)
        {
            // This check must come before CheckBounds and the Length reads below, which would
            // otherwise fail on a null array.
            if (bounds == null)
            {
                ThrowException.ArgumentNull("bounds");
            }
            CheckBounds(bounds);
            // Each flag adds one slot to the bounds array. When both flags are set, the two
            // offsets together make the array two longer than the input.
            int belowOffset = ((specialBins &
                SpecialBins.BelowMinimum) == SpecialBins.BelowMinimum) ? 1 : 0;
            int aboveOffset = ((specialBins &
                SpecialBins.AboveMaximum) == SpecialBins.AboveMaximum) ? 1 : 0;

            // Create the category bounds, leaving room for the special bins
            this.bounds = new DateTime[bounds.Length + belowOffset +
                aboveOffset];
            // DateTime.MinValue as the first bound makes the below-minimum category cover every
            // earlier value, so Map never returns -1 for values below the user's range.
            if (belowOffset == 1)
            {
                this.bounds[0] = DateTime.MinValue;
            }
            // The caller's array is copied rather than kept, so later changes to it cannot break
            // the ascending order checked above. Example: bounds {Jan 1, Feb 1, Mar 1} with both
            // special bins become {MinValue, Jan 1, Feb 1, Mar 1, MaxValue}, which is four
            // categories.
            Array.Copy(bounds, 0, this.bounds, belowOffset, bounds.Length);
            if (aboveOffset == 1)
            {
                // With DateTime.MaxValue as the last bound, the above-maximum category catches
                // every value past the user's range.
                this.bounds[bounds.Length + belowOffset] = DateTime.MaxValue;
            }
            this.specialBin = specialBins;
        }

        /// <summary>
        /// Initializes a new <see cref="DateTimeScale"/> instance and
        /// assigns the specified bounds to it.
        /// </summary>
        /// <param name="bounds">
        /// An array of <see cref="System.DateTime"/> values defining the category
        /// bounds. The array must be sorted in strict ascending order.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="bounds"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="bounds"/> is not strictly ascending.
        /// </exception>
        public DateTimeScale(DateTime[] bounds)
            : this(bounds, SpecialBins.None)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="DateTimeScale"/> instance and
        /// calculates the category bounds from the specified range and unit.
        /// </summary>
        /// <param name="lowerBound">
        /// The lower bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="upperBound">
        /// The upper bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="unit">
        /// The unit of the intervals.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="upperBound"/> is
        /// less than the <paramref name="lowerBound"/>.
        /// </exception>
        public DateTimeScale(DateTime lowerBound, DateTime upperBound,
            DateTimeUnit unit)
            : this(lowerBound, upperBound, unit,
            SpecialBins.None, BoundaryIntervalBehavior.Include,
            BoundaryIntervalBehavior.Include, 0, DateTimeUnit.None)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="DateTimeScale"/> instance and
        /// calculates the category bounds from the specified range and unit.
        /// </summary>
        /// <param name="lowerBound">
        /// The lower bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="upperBound">
        /// The upper bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="unit">
        /// The unit of the intervals.
        /// </param>
        /// <param name="specialBins">
        /// A bitwise combination of the enumeration values.
        /// Specifies whether the scale must define special categories for
        /// below-minimum values, above-maximum values, or both.
        /// </param>
        /// <param name="startBehavior">
        /// A value specifying how the end-points of the interval are calculated
        /// for calendar-based intervals.
        /// </param>
        /// <param name="endBehavior">
        /// A value specifying how the end-points of the interval are calculated
        /// for calendar-based intervals.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="upperBound"/> is
        /// less than the <paramref name="lowerBound"/>.
        /// </exception>
        public DateTimeScale(DateTime lowerBound, DateTime upperBound,
            DateTimeUnit unit, SpecialBins specialBins,
            BoundaryIntervalBehavior startBehavior,
            BoundaryIntervalBehavior endBehavior)
            : this(lowerBound, upperBound, unit, specialBins,
                startBehavior, endBehavior, 0, DateTimeUnit.None)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="DateTimeScale"/> instance and
        /// calculates the category bounds from the specified range and unit.
        /// </summary>
        /// <param name="lowerBound">
        /// The lower bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="upperBound">
        /// The upper bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="unit">
        /// The unit of the intervals.
        /// </param>
        /// <param name="specialBins">
        /// A bitwise combination of the enumeration values.
        /// Specifies whether the scale must define special categories for
        /// below-minimum values, above-maximum values, or both.
        /// </param>
        /// <param name="startBehavior">
        /// A value specifying how the bounds of the scale are calculated
        /// for calendar-based units.
        /// </param>
        /// <param name="endBehavior">
        /// A value specifying how the bounds of the scale are calculated
        /// for calendar-based units.
        /// </param>
        /// <param name="offset">
        /// The offset of the first bound from January 1st of the year of the
        /// lower bound. When the <paramref name="offsetUnit"/> is left
        /// unspecified, the offset is measured in the specified
        /// <paramref name="unit"/>, e.g. "six months after January 1st."
        /// When the <paramref name="offsetUnit"/> is specified, the offset may
        /// not be a whole number of the specified <paramref name="unit"/>, e.g.
        /// "two-and-a-half days after January 1st"
        /// </param>
        /// <param name="offsetUnit">
        /// The unit in which the <paramref name="offset"/> is measured.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="upperBound"/> is
        /// less than the <paramref name="lowerBound"/>.
        /// </exception>
        public DateTimeScale(DateTime lowerBound, DateTime upperBound,
            DateTimeUnit unit, SpecialBins specialBins,
            BoundaryIntervalBehavior startBehavior,
            BoundaryIntervalBehavior endBehavior, int offset,
            DateTimeUnit offsetUnit)
            : this(lowerBound, upperBound, 1, unit, specialBins,
                startBehavior, endBehavior, offset, offsetUnit)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="DateTimeScale"/> instance and
        /// calculates the category bounds from the specified range and unit.
        /// </summary>
        /// <param name="lowerBound">
        /// The lower bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="upperBound">
        /// The upper bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="unitCount">
        /// The number of units in each interval.
        /// </param>
        /// <param name="unit">
        /// The unit of the intervals.
        /// </param>
        /// <param name="specialBins">
        /// A bitwise combination of the enumeration values.
        /// Specifies whether the scale must define special categories for
        /// below-minimum values, above-maximum values, or both.
        /// </param>
        /// <param name="startBehavior">
        /// A value specifying how the bounds of the scale are calculated
        /// for calendar-based units.
        /// </param>
        /// <param name="endBehavior">
        /// A value specifying how the bounds of the scale are calculated
        /// for calendar-based units.
        /// </param>
        /// <param name="offset">
        /// The offset of the first bound from January 1st of the year of the
        /// lower bound. When the <paramref name="offsetUnit"/> is left
        /// unspecified, the offset is measured in the specified
        /// <paramref name="unit"/>, e.g. "six months after January 1st."
        /// When the <paramref name="offsetUnit"/> is specified, the offset may
        /// not be a whole number of the specified <paramref name="unit"/>, e.g.
        /// "two-and-a-half days after January 1st"
        /// </param>
        /// <param name="offsetUnit">
        /// The unit in which the <paramref name="offset"/> is measured.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="upperBound"/> is
        /// less than the <paramref name="lowerBound"/>.
        /// </exception>
        public DateTimeScale(DateTime lowerBound, DateTime upperBound,
            int unitCount, DateTimeUnit unit, SpecialBins specialBins,
            BoundaryIntervalBehavior startBehavior,
            BoundaryIntervalBehavior endBehavior, int offset,
            DateTimeUnit offsetUnit)
            : base(SortOrder.Ascending)
        {
            // Equal bounds are allowed here. Only a reversed range is rejected before the bounds
            // are generated.
            if (upperBound < lowerBound)
            {
                ThrowException.ArgumentOutOfRange("upperBound");
            }
            // Calculate the bounds of the scale
            DateTime[] newBounds = DateTimeHelper.GetBounds(lowerBound,
                upperBound, unitCount, unit, startBehavior,
                endBehavior, offset, offsetUnit);

            // The layout matches the array constructor: an optional MinValue slot, then the
            // generated bounds, then an optional MaxValue slot.
            int belowOffset = ((specialBins &
                SpecialBins.BelowMinimum) == SpecialBins.BelowMinimum) ? 1 : 0;
            int aboveOffset = ((specialBins &
                SpecialBins.AboveMaximum) == SpecialBins.AboveMaximum) ? 1 : 0;

            // Create the category bounds, leaving room for the special bins
            this.bounds = new DateTime[newBounds.Length + belowOffset +
                aboveOffset];
            if (belowOffset == 1)
            {
                this.bounds[0] = DateTime.MinValue;
            }
            Array.Copy(newBounds, 0, this.bounds, belowOffset, newBounds.Length);
            if (aboveOffset == 1)
            {
                this.bounds[newBounds.Length + belowOffset] = DateTime.MaxValue;
            }
            this.specialBin = specialBins;
        }

        /// <summary>
        /// Initializes a new <see cref="DateTimeScale"/> instance and
        /// calculates the category bounds from the specified range and unit.
        /// </summary>
        /// <param name="lowerBound">
        /// The lower bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="upperBound">
        /// The upper bound of the range for which categorical values are defined.
        /// </param>
        /// <param name="unit">
        /// The unit of the intervals.
        /// </param>
        /// <param name="specialBins">
        /// A bitwise combination of the enumeration values.
        /// Specifies whether the scale must define special categories for
        /// below-minimum values, above-maximum values, or both.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="upperBound"/> is
        /// less than the <paramref name="lowerBound"/>.
        /// </exception>
        public DateTimeScale(DateTime lowerBound, DateTime upperBound,
            DateTimeUnit unit, SpecialBins specialBins)
            : this(lowerBound, upperBound, unit, specialBins,
            BoundaryIntervalBehavior.Include,
            BoundaryIntervalBehavior.Include, 0, DateTimeUnit.None)
        {
        }

        /// <summary>
        /// Gets a copy of the bounds of the scale.
        /// </summary>
        /// <returns>
        /// An array containing the lower and upper bound of each interval
        /// of the scale, including the interval to the lower bound of the
        /// specified range and the interval to the upper bound of the
        /// specified range.
        /// </returns>
        public DateTime[] GetBounds()
        {
            // A clone is returned so that callers cannot reorder or overwrite the bounds that Map
            // relies on.
            return (DateTime[])this.bounds.Clone();
        }

        /// <summary>
        /// Maps a value onto its corresponding distribution value.
        /// </summary>
        /// <param name="value">
        /// The value to be mapped to its corresponding distribution value.
        /// </param>
        /// <returns>
        /// The zero-based index of the category that represents the specified
        /// <paramref name="value"/>, or -1 if no matching category could be found.
        /// </returns>
        public override int Map(object value)
        {
            // Strings are parsed with the current culture, so the same text can give different
            // dates, and different categories, on machines with other regional settings.
            DateTime dateTimeValue = Convert.ToDateTime(
                value, CultureInfo.CurrentCulture);
            int mappedIndex = Map(dateTimeValue);
            return mappedIndex;
        }

        /// <summary>
        /// Maps a value onto its corresponding distribution value using the
        /// specified format provider.
        /// </summary>
        /// <param name="value">
        /// The value to be mapped to its corresponding distribution value.
        /// </param>
        /// <param name="provider">
        /// An <see cref="System.IFormatProvider"/> that defines the format of
        /// <paramref name="value"/>.
        /// </param>
        /// <returns>
        /// The zero-based index of the category that represents the specified
        /// <paramref name="value"/>, or -1 if no matching category could be found.
        /// </returns>
        public int Map(object value, IFormatProvider provider)
        {
            // Conversion failures from Convert.ToDateTime are not caught and propagate to the
            // caller instead of producing -1.
            DateTime dateTimeValue = Convert.ToDateTime(value, provider);
            int mappedIndex = Map(dateTimeValue);
            return mappedIndex;
        }

        /// <summary>
        /// Maps an array of values onto their corresponding distribution values
        /// using the specified format provider.
        /// </summary>
        /// <param name="values">
        /// An array containing the values to be mapped to distribution values.
        /// </param>
        /// <param name="provider">
        /// An <see cref="System.IFormatProvider"/> that defines the format of
        /// the <paramref name="values"/>.
        /// </param>
        /// <returns>
        /// An array filled with the zero-based indices of the categories that
        /// represent the values, where -1 indicates that no matching category
        /// could be found for a particular value.
        /// </returns>
        public int[] Map(object[] values, IFormatProvider provider)
        {
            // A null array fails fast. A null element inside the array is handed to
            // Convert.ToDateTime unchecked.
            if (values == null)
            {
                ThrowException.ArgumentNull("values");
            }
            int[] mappedValues = new int[values.Length];
            for (int i = 0; i < mappedValues.Length; i++)
            {
                // Each element is converted and located on its own, so one value that cannot be
                // converted aborts the whole batch.
                mappedValues[i] = Map(values[i], provider);
            }
            return mappedValues;
        }

        /// <summary>
        /// Maps the specified date-and-time values onto the distribution values.
        /// </summary>
        /// <param name="values">
        /// An array containing the <see cref="System.DateTime"/> values to be
        /// mapped to distribution values.
        /// </param>
        /// <returns>
        /// An array of the values mapped onto distribution values,
        /// where -1 indicates that no matching category
        /// could be found for a particular value.
        /// </returns>
        public int[] Map(DateTime[] values)
        {
            if (values == null)
            {
                ThrowException.ArgumentNull("values");
            }
            int[] mappedValues = new int[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                mappedValues[i] = Map(values[i]);
            }
            return mappedValues;
        }

        /// <summary>
        /// Maps a date-and-time value onto a distribution value.
        /// </summary>
        /// <param name="value">
        /// A <see cref="System.DateTime"/> value to be mapped to a distribution
        /// value.
        /// </param>
        /// <returns>
        /// The zero-based index of the category to which the specified
        /// <paramref name="value"/> belongs, or -1 if the
        /// <paramref name="value"/> could not be mapped onto any category.
        /// </returns>
        public int Map(DateTime value)
        {
            // Out of range
            if (value < bounds[0])
            {
                // Without a below-minimum bin, anything earlier than the first bound has no
                // category.
                return -1;
            }
            // Only values strictly after the last bound are out of range. A value equal to the
            // last bound is kept and falls into the last category, so the last interval is closed
            // at both ends.
            if (value > bounds[bounds.Length - 1])
            {
                return -1;
            }

            // Location method -- this has the advantage of avoiding a lot
            // of floating point operations, and it doesn't have to work on
            // absolutely equidistantly spaced categories.
            int upperIndex = bounds.Length - 1;
            // The search keeps bounds[lowerIndex] <= value <= bounds[upperIndex], which holds at
            // the start because of the two range checks above.
            int lowerIndex = 0;
            // Binary search determines the index of the category that
            // contains the specified value
            while (upperIndex - lowerIndex > 1)
            {
                // Both indices are bounded by the array length, so their sum cannot overflow int.
                int middleIndex = (upperIndex + lowerIndex) / 2;
                // Using >= puts a value equal to an interior bound in the category that starts
                // there, so categories are closed below and open above. Example: with {Jan 1, Feb
                // 1, Mar 1}, Feb 1 maps to 1 and Jan 15 maps to 0.
                if (value >= bounds[middleIndex])
                {
                    lowerIndex = middleIndex;
                }
                else
                {
                    upperIndex = middleIndex;
                }
            }
            // The loop stops when the two indices are adjacent, so the result is at most
            // bounds.Length - 2, which is the last valid category.
            return lowerIndex;
        }

        /// <summary>
        /// Gets the lower bound of the category with the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the category.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than zero, or greater than or equal to
        /// the <see cref="DateTimeScale.Count"/>.
        /// </exception>
        public DateTime GetLowerBound(int index)
        {
            // The valid range is 0 to Count - 1, so index + 1 is never read past the end of the
            // bounds array.
            if (index < 0 || index >= bounds.Length - 1)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            return bounds[index];
        }

        /// <summary>
        /// Gets the upper bound of the category with the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the category.
        /// </param>
        /// <returns>
        /// The upper bound of the category.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than zero, or greater than or equal to
        /// the <see cref="DateTimeScale.Count"/>.
        /// </exception>
        public DateTime GetUpperBound(int index)
        {
            // The upper bound of category i is the lower bound of category i + 1. Adjacent
            // categories share this boundary value.
            if (index < 0 || index >= bounds.Length - 1)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            return bounds[index + 1];
        }

        /// <summary>
        /// Gets the number of categories in the Scale.
        /// </summary>
        /// <returns>
        /// The number of category labels.
        /// </returns>
        public override int Count
        {
            // One more bound than categories. With two special bins, Count is the number of
            // generated intervals plus two.
            get { return bounds.Length - 1; }
        }

        /// <summary>
        /// Gets the category with the specified index.
        /// </summary>
        /// <param name="levelIndex">
        /// The zero-based index of the category to get.
        /// </param>
        /// <returns>
        /// A <see cref="DateTimeInterval"/> that represents the category with the
        /// specified <paramref name="levelIndex"/>.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="levelIndex"/> is less than zero, or greater than or equal to
        /// the <see cref="DateTimeScale.Count"/>.
        /// </exception>
        public override object this[int levelIndex]
        {
            get
            {
                // The intervals are built on each access and not cached, so every call returns a
                // new DateTimeInterval.
                if (levelIndex < 0 || levelIndex >= this.Count)
                {
                    ThrowException.ArgumentOutOfRange("levelIndex");
                }
                return new DateTimeInterval(bounds[levelIndex],
                    bounds[levelIndex + 1]);
            }
        }
    }
}
