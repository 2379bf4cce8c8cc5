/*
 * Splits a date range into period boundaries for a calendar unit such as days, weeks, months or
 * years. The first O overload floors a date to the start of its period, and the second moves a
 * date by whole units using calendar arithmetic. The third combines them: it floors the lower
 * bound, applies an optional offset, then steps forward to the upper bound, adding end boundaries
 * as the two behaviors request.
 */
namespace Extreme
{
    using Extreme.DataAnalysis;
    using System;

    internal static class UC
    {
        /// <summary>
        /// Length of each unit in ticks (100-nanosecond intervals), indexed by the unit's value.
        /// Months, quarters, semesters and years use an average length.
        /// </summary>
        private static long[] UnitTicks = new long[] { 0L, 36000000000L, 864000000000L, 6048000000000L, 26352000000000L, 78624000000000L, 315576000000000L, 157248000000000L, 10000000L, 600000000L };

        /// <summary>
        /// Returns the start of the period of the specified unit that contains the specified date.
        /// </summary>
        public static DateTime O(DateTime date, DateTimeUnit unit)
        {
            switch (unit)
            {
                case DateTimeUnit.Second:
                case DateTimeUnit.Minute:
                case DateTimeUnit.Hour:
                case DateTimeUnit.Day:
                    // Fixed-length units floor the tick count to a multiple of the unit length
                    // from tick zero, so 10:37:20 floored by hour gives 10:00:00.
                    return new DateTime(date.Ticks - (date.Ticks % UnitTicks[(int)unit]));
                case DateTimeUnit.Week:
                    {
                        long ticks = date.Ticks;
                        // Adding one day before the modulo makes weeks start one day before
                        // multiples of a week from tick zero; a date six days after tick zero
                        // gives (6 + 1) mod 7 = 0 and is its own week start.
                        return new DateTime(ticks - ((ticks + 864000000000L) % UnitTicks[(int)DateTimeUnit.Week]));
                    }
                case DateTimeUnit.Month:
                    return new DateTime(date.Year, date.Month, 1);
                case DateTimeUnit.Quarter:
                    // Integer division groups months in threes, so May gives 3 * (4 / 3) + 1 = 4,
                    // that is April 1.
                    return new DateTime(date.Year, ((3 * ((date.Month - 1) / 3)) + 1), 1);
                case DateTimeUnit.Semester:
                    if (date.Month < 7)
                    {
                        return new DateTime(date.Year, 1, 1);
                    }
                    return new DateTime(date.Year, 7, 1);
                case DateTimeUnit.Year:
                    return new DateTime(date.Year, 1, 1);
            }
            // Any unit value without a case above ends here.
            throw new ArgumentOutOfRangeException("unit");
        }

        /// <summary>
        /// Returns a new DateTime that adds the specified number of units of time to the specified date.
        /// </summary>
        public static DateTime O(DateTime date, int value, DateTimeUnit unit)
        {
            // Months, quarters, semesters and years use AddMonths or AddYears, not the average
            // tick table, so month steps land on real month starts.
            switch (unit)
            {
                case DateTimeUnit.Second:
                    return date.AddSeconds(value);
                case DateTimeUnit.Minute:
                    return date.AddMinutes(value);
                case DateTimeUnit.Hour:
                    return date.AddHours(value);
                case DateTimeUnit.Day:
                    return date.AddDays(value);
                case DateTimeUnit.Week:
                    return date.AddDays(7 * value);
                case DateTimeUnit.Month:
                    return date.AddMonths(value);
                case DateTimeUnit.Quarter:
                    return date.AddMonths(3 * value);
                case DateTimeUnit.Semester:
                    return date.AddMonths(6 * value);
                case DateTimeUnit.Year:
                    return date.AddYears(value);
            }
            throw new ArgumentOutOfRangeException("unit");
        }

        /// <summary>
        /// Returns the boundaries of the periods that cover the specified range,
        /// computed from the specified parameters.
        /// </summary>
        internal static DateTime[] O(DateTime lowerBound, DateTime upperBound, int step, DateTimeUnit unit, BoundaryIntervalBehavior lowerBehavior, BoundaryIntervalBehavior upperBehavior, int offset, DateTimeUnit offsetUnit)
        {
            if (upperBound < lowerBound)
            {
                throw new ArgumentOutOfRangeException("upperBound");
            }
            DateTime current = O(lowerBound, unit);
            if (offset != 0)
            {
                // If the offset pushes the first boundary past lowerBound, stepping back one
                // period usually puts it before lowerBound again.
                current = O(current, offset, offsetUnit);
                if (current > lowerBound)
                {
                    current = O(current, -step, unit);
                }
            }
            long periodTicks = UnitTicks[(int)unit] * step;
            // Periods in the span, with an eighth of a period of slack for average-length units,
            // plus two slots for end boundaries. From 2020-01-15 to 2020-04-01 by one month,
            // current is 2020-01-01, and about 91 days over an average month gives 3, so 5 slots.
            int nCount = (int)((((upperBound - current).Ticks + (periodTicks / 8L)) / periodTicks) + 2L);
            var dates = new DateTime[nCount];
            int count = 0;
            switch (lowerBehavior)
            {
                case BoundaryIntervalBehavior.Exclude:
                    // Exclude skips the partial leading period, Include emits lowerBound in its
                    // place, and CompleteAndInclude keeps the boundary before lowerBound.
                    if (current < lowerBound)
                    {
                        current = O(current, step, unit);
                    }
                    break;
                case BoundaryIntervalBehavior.Include:
                    if (current < lowerBound)
                    {
                        dates[count++] = lowerBound;
                        current = O(current, step, unit);
                    }
                    break;

                case BoundaryIntervalBehavior.CompleteAndInclude:
                    break;
            }
            // Emits each boundary before upperBound and exits with current at the first one at or
            // after it. In the example with Exclude, this adds Feb 1 and Mar 1 and stops at Apr 1.
            while (current < upperBound)
            {
                dates[count++] = current;
                current = O(current, step, unit);
            }

            switch (upperBehavior)
            {
                case BoundaryIntervalBehavior.Include:
                    // Include ends exactly at upperBound, while CompleteAndInclude ends at the
                    // next boundary, which can lie past it.
                    dates[count++] = upperBound;
                    break;

                case BoundaryIntervalBehavior.CompleteAndInclude:
                    dates[count++] = current;
                    break;

                case BoundaryIntervalBehavior.Exclude:
                    break;
            }

            // The estimate can exceed the slots used, so the array is trimmed.
            if (count == dates.Length)
            {
                return dates;
            }
            var result = new DateTime[count];
            Array.Copy(dates, 0, result, 0, count);
            return result;
        }
    }
}
