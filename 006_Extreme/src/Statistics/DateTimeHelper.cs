/*
 * Splits a time range into period-aligned boundaries for resampling. GetStartOfPeriod floors an
 * instant to the start of its period, and Add steps by whole units. GetBounds uses both to walk
 * from the floored lower bound to the upper bound, and the boundary behaviors decide whether the
 * partial first and last intervals are dropped, clipped or widened to whole periods.
 */
using System;

namespace Extreme.Statistics
{
    static class DateTimeHelper
    {
        /// <summary>
        /// Indexed by the DateTimeUnit value cast to int. The month (30.5 days), quarter, year
        /// (365.25 days) and semester entries are averages, and here they only size the GetBounds
        /// buffer; those units floor and step by calendar fields instead.
        /// </summary>
        static long[] unitLenghts = new long[] {  0L, // undefined
                             TimeSpan.TicksPerHour, // hour
                             TimeSpan.TicksPerDay, // day
                             TimeSpan.TicksPerDay*7L, // week
                             TimeSpan.TicksPerHour*732L, // month
                             TimeSpan.TicksPerDay*91L, // quarter
                             TimeSpan.TicksPerHour*8766L, // year
                             TimeSpan.TicksPerDay*182L, // semester
                             TimeSpan.TicksPerSecond, // second
                             TimeSpan.TicksPerMinute}; // minute

        public static DateTime GetStartOfPeriod(DateTime instant, DateTimeUnit unit)
        {
            switch (unit)
            {
                case DateTimeUnit.Hour:
                case DateTimeUnit.Day:
                case DateTimeUnit.Second:
                case DateTimeUnit.Minute:
                    // Ticks count from midnight of 1 January 0001, so dropping the remainder
                    // floors to the unit: 10:37:12 with Hour gives 10:00:00.
                    return new DateTime(instant.Ticks - instant.Ticks % unitLenghts[(int)unit]);

                case DateTimeUnit.Week:
                    // 1 January 0001 was a Monday, so adding one day before the modulo makes
                    // Sunday the remainder-zero day; each instant floors to midnight of the same
                    // or preceding Sunday.
                    return new DateTime(instant.Ticks - (instant.Ticks + TimeSpan.TicksPerDay) % unitLenghts[(int)unit]);

                case DateTimeUnit.Month:
                    return new DateTime(instant.Year, instant.Month, 1);

                case DateTimeUnit.Quarter:
                    // Integer division groups months in threes: for August, 1 + 3 * (7 / 3) = 7,
                    // so the result is 1 July.
                    return new DateTime(instant.Year, 1 + 3 * ((instant.Month - 1) / 3), 1);

                case DateTimeUnit.Semester:
                    if (instant.Month < 7)
                    {
                        return new DateTime(instant.Year, 1, 1);
                    }
                    else
                    {
                        return new DateTime(instant.Year, 7, 1);
                    }

                case DateTimeUnit.Year:
                    return new DateTime(instant.Year, 1, 1);

                default:
                    ThrowException.ArgumentOutOfRange("unit");
                    break;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Sub-day and day units add fixed spans, and Week adds seven days; month-based units use
        /// calendar arithmetic, so their steps vary in length.
        /// </summary>
        public static DateTime Add(DateTime value, Int32 offset, DateTimeUnit unit)
        {
            switch (unit)
            {
                case DateTimeUnit.Second:
                    return value.AddSeconds(offset);
                case DateTimeUnit.Minute:
                    return value.AddMinutes(offset);
                case DateTimeUnit.Hour:
                    return value.AddHours(offset);
                case DateTimeUnit.Day:
                    return value.AddDays(offset);

                case DateTimeUnit.Week:
                    return value.AddDays(7 * offset);

                case DateTimeUnit.Month:
                    return value.AddMonths(offset);

                case DateTimeUnit.Quarter:
                    return value.AddMonths(3 * offset);

                case DateTimeUnit.Semester:
                    return value.AddMonths(6 * offset);

                case DateTimeUnit.Year:
                    return value.AddYears(offset);

                default:
                    ThrowException.ArgumentOutOfRange("unit");
                    break;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns ascending boundaries, where n values describe n - 1 consecutive intervals.
        /// offsetUnit is only read when offset is non-zero.
        /// </summary>
        internal static DateTime[] GetBounds(DateTime lowerBound, DateTime upperBound, Int32 unitCount, DateTimeUnit unit,
            BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior,
            Int32 offset, DateTimeUnit offsetUnit)
        {
            DateTime start = GetStartOfPeriod(lowerBound, unit);
            if (offset != 0)
            {
                start = Add(start, offset, offsetUnit);
                // A positive offset can move start past lowerBound, and stepping back one interval
                // restores start <= lowerBound. Example: Day with offset 6 Hour and lowerBound
                // 03:00 goes from 00:00 to 06:00, then back to 06:00 of the day before.
                if (start > lowerBound)
                {
                    start = Add(start, -unitCount, unit);
                }
            }

            Int64 length = unitLenghts[(int)unit] * unitCount;
            // Capacity estimate: the number of average-length intervals in the span, with an
            // eighth of one interval as slack, plus room for a leading lowerBound and the closing
            // bound. For 90 days at Month, (2160 + 91.5) / 732 hours rounds down to 3, giving 5
            // slots.
            Int32 intervalCount = (Int32)((((upperBound - start).Ticks + length / 8) / length) + 2);
            DateTime[] results = new DateTime[intervalCount];
            Int32 index = 0;

            switch (startBehavior)
            {
                // Exclude drops the partial first interval by moving on to the first boundary
                // after lowerBound.
                case BoundaryIntervalBehavior.Exclude:
                    if (start < lowerBound)
                    {
                        start = Add(start, unitCount, unit);
                    }
                    break;

                // Include keeps the partial first interval but clips it to begin exactly at
                // lowerBound.
                case BoundaryIntervalBehavior.Include:
                    if (start < lowerBound)
                    {
                        results[index++] = lowerBound;
                        start = Add(start, unitCount, unit);
                    }
                    break;

                // The first interval stays a whole period that reaches back before lowerBound.
                case BoundaryIntervalBehavior.CompleteAndInclude:
                    break;
            }
            // Collects every boundary strictly below upperBound. If upperBound is itself a
            // boundary, the loop stops on it, so Include does not add it twice.
            while (start < upperBound)
            {
                results[index++] = start;
                start = Add(start, unitCount, unit);
            }
            // Include closes with upperBound itself. CompleteAndInclude closes with the boundary
            // where the loop stopped.
            switch (endBehavior)
            {
                case BoundaryIntervalBehavior.Include:
                    results[index++] = upperBound;
                    break;

                case BoundaryIntervalBehavior.CompleteAndInclude:
                    results[index++] = start;
                    break;

                case BoundaryIntervalBehavior.Exclude:
                    break;
            }
            // The estimate can overshoot, so trailing unused slots are trimmed by copying into an
            // exact-size array.
            if (index == results.Length)
            {
                return results;
            }

            DateTime[] buff = new DateTime[index];
            Array.Copy(results, 0, buff, 0, index);

            return buff;
        }
    }
}
