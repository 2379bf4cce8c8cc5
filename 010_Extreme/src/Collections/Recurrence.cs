#region Using directives

using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using Extreme.DataAnalysis;
#endregion

namespace Extreme.Collections
{
    /// <summary>
    /// Represents a recurrence pattern for <see cref="DateTime"/> values.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <b>Recurrence</b> class represents a recurring period. These can be created as whole
    /// numbers of time periods, or as the start or end of a period (for example, the first
    /// day of each quarter, or the last day of each month).
    /// </para>
    /// </remarks>
    /// <preliminary />
    public partial class Recurrence
    {
        #region Fields
        /// <summary>
        /// Ticks per fixed-length unit, indexed by the DateTimeUnit value, so the enum order must
        /// match this table. Month and longer units have no fixed tick length and are handled
        /// separately. Example: Day is 864000000000 ticks, which is 24 hours times 36000000000.
        /// </summary>
        static readonly Int64[] ticksPerUnits =
        {
            0,               // None
            10,              // Microsecond
            10000,           // Millisecond
            10000000,        // Second
            600000000,       // Minute
            36000000000,     // Hour
            864000000000,    // Day
            6048000000000    // Week
        };

        /// <summary>
        /// Months per calendar unit, indexed by unit minus DateTimeUnit.Month, so Month, Quarter,
        /// Semester and Year must stay consecutive in the enum.
        /// </summary>
        static readonly Int32[] simpleUnitsPerCompound =
        {
            1,   //Month
			3,   //Quarter
			6,   //Semester
			12   //Year
		};

        readonly Int32 period;
        readonly DateTimeUnit unit;
        readonly Int32 offset;
        readonly DateTimeUnit offsetUnit;
        readonly System.DayOfWeek dayOfWeek;
        #endregion

        #region Constructor
        private Recurrence(Int32 period, DateTimeUnit unit)
        {
            this.period = period;
            this.unit = unit;
        }

        private Recurrence(Int32 period, DateTimeUnit unit,
            Int32 offset, DateTimeUnit offsetUnit)
        {
            this.period = period;
            this.unit = unit;
            this.offset = offset;
            // The offset unit is kept for a zero offset too, so start-of-period patterns are
            // aligned to the period start.
            this.offsetUnit = offsetUnit;
            // The check is on the argument, not the field, so a week unit picks up the culture's
            // first day of week even when the offset is zero.
            if (offsetUnit == DateTimeUnit.Week)
            {
                dayOfWeek = DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
            }
        }

        private Recurrence(Int32 period, DateTimeUnit unit,
            Int32 offset, DateTimeUnit offsetUnit, System.DayOfWeek dayOfWeek, Boolean fromEnd)
        {
            this.period = period;
            this.unit = unit;
            // The weekday constructor stores counts from the end as negative offsets. This matches
            // the sign convention that Day and Month use for fromEnd.
            this.offset = fromEnd ? -offset : offset;
            this.offsetUnit = offset == 0 ? DateTimeUnit.None : offsetUnit;
            this.dayOfWeek = dayOfWeek;
        }
        #endregion

        /// <summary>
        /// Selects how dates are stepped: by ticks or months for the period, and by ticks, months
        /// or weekday search for the offset.
        /// </summary>
        private enum Cycle
        {
            None,
            Exactly,
            Month,
            Months,
            DayOfWeek
        }

        #region Standard and special recurrence patterns
        /// <summary>
        /// Represents a daily recurrence pattern.
        /// </summary>
        public static readonly Recurrence Daily = new Recurrence(1, DateTimeUnit.Day);
        /// <summary>
        /// Represents a monthly recurrence pattern.
        /// </summary>
        public static readonly Recurrence Monthly = new Recurrence(1, DateTimeUnit.Month);
        /// <summary>
        /// Represents a recurrence pattern for each week.
        /// </summary>
        public static readonly Recurrence Weekly = new Recurrence(1, DateTimeUnit.Week);
        /// <summary>
        /// Represents a recurrence pattern for each quarter.
        /// </summary>
        public static readonly Recurrence Quarterly = new Recurrence(1, DateTimeUnit.Quarter);
        /// <summary>
        /// Represents a yearly recurrence pattern.
        /// </summary>
        public static readonly Recurrence Yearly = new Recurrence(1, DateTimeUnit.Year);
        /// <summary>
        /// Represents a daily recurrence pattern for the start of each day.
        /// </summary>
        public static readonly Recurrence StartOfDay = new Recurrence(1, DateTimeUnit.Day, 0, DateTimeUnit.Hour);
        /// <summary>
        /// Represents a recurrence pattern for the start of each month.
        /// </summary>
        public static readonly Recurrence StartOfMonth = new Recurrence(1, DateTimeUnit.Month, 0, DateTimeUnit.Day);
        /// <summary>
        /// Represents a recurrence pattern for the start of each quarter.
        /// </summary>
        public static readonly Recurrence StartOfQuarter = new Recurrence(1, DateTimeUnit.Quarter, 0, DateTimeUnit.Month);
        /// <summary>
        /// Represents a recurrence pattern for the start of each year.
        /// </summary>
        public static readonly Recurrence StartOfYear = new Recurrence(1, DateTimeUnit.Year, 0, DateTimeUnit.Month);

        /// <summary>
		/// Represents a recurrence pattern for the end of each day.
		/// </summary>
        /// <remarks>
        /// <para>
        /// The DateTime values this pattern returns are at the last minute of the day.
        /// </para>
        /// </remarks>
		public static readonly Recurrence EndOfDay = new Recurrence(1, DateTimeUnit.Day, -1, DateTimeUnit.Minute);
        /// <summary>
        /// Represents a recurrence pattern for the end of each month.
        /// </summary>
        public static readonly Recurrence EndOfMonth = new Recurrence(1, DateTimeUnit.Month, -1, DateTimeUnit.Day);
        /// <summary>
        /// Represents a recurrence pattern for the end of each quarter.
        /// </summary>
		public static readonly Recurrence EndOfQuarter = new Recurrence(1, DateTimeUnit.Quarter, -1, DateTimeUnit.Day);
        /// <summary>
        /// Represents a recurrence pattern for the end of each year.
        /// </summary>
		public static readonly Recurrence EndOfYear = new Recurrence(1, DateTimeUnit.Year, -1, DateTimeUnit.Day);
        #endregion

        #region Private methods
        private Cycle GetCycle()
        {
            // The period is a fixed tick length. The offset is either ticks too (None) or whole
            // months (Month).
            if (unit < DateTimeUnit.Month)
            {
                if (offsetUnit < DateTimeUnit.Month)
                    return Cycle.None;

                return Cycle.Month;
            }

            // A calendar period with a week offset means an nth-weekday-of-month pattern.
            if (offsetUnit == DateTimeUnit.Week)
                return Cycle.DayOfWeek;

            // A calendar period with a fixed-length offset such as days: months are added first,
            // then the offset ticks (Exactly).
            if (offsetUnit < DateTimeUnit.Month)
                return Cycle.Exactly;

            return Cycle.Months;
        }
        #endregion

        #region Creating date index

        /// <summary>
        /// Creates a chronological index of DateTimes using the specified recurrence pattern,
        /// from the specified start date and having the specified length.
        /// </summary>
        /// <param name="startDate">The date on which the recurrence starts.</param>
        /// <param name="length">The length of the index.</param>
        /// <param name="sortOrder">Specifies whether the vector is to be ascending or descending.</param>
        /// <returns>A vector containing dates with the specified recurrence, sorted according to
        /// the specified <see cref="SortOrder"/>.</returns>
        /// <remarks>
        /// <para>
        /// The returned vector is an <see cref="Index&lt;T&gt;"/> of <see cref="DateTime"/> values.
        /// </para>
        /// </remarks>
        public Index<DateTime> CreateDateIndex(DateTime startDate, Int32 length,
            SortOrder sortOrder = SortOrder.Ascending)
        {
            // length must be non-negative; the array constructor throws otherwise.
            DateTime[] dates = new DateTime[length];
            FillDates(startDate, length, sortOrder, dates);
            // The false argument is passed unchanged for both date lists built by this class.
            return Index.Create(dates, false);
        }

        /// <summary>
        /// Creates a chronological index of DateTimes using the specified recurrence pattern,
        /// from the specified start and end dates.
        /// </summary>
        /// <param name="startDate">The first date.</param>
        /// <param name="endDate">The last date.</param>
        /// <returns>A vector containing the specified dates.</returns>
        /// <remarks>
        /// <para>
        /// If the specified start date does not fall on a date with the specified recurrence,
        /// it is rounded up to the next such date. If <paramref name="endDate"/> does not
        /// fall on a date with the specified recurrence, it is rounded down to the nearest
        /// such date.
        /// </para>
        /// <para>
        /// If <paramref name="endDate"/> is smaller than <paramref name="startDate"/>,
        /// dates are returned in descending order.
        /// </para>
        /// <para>
        /// The returned vector is an <see cref="Index&lt;T&gt;"/> of <see cref="DateTime"/> values.
        /// </para>
        /// </remarks>
		public Index<DateTime> CreateDateIndex(DateTime startDate, DateTime endDate)
        {
            var list = new System.Collections.Generic.List<DateTime>();
            FillDates(startDate, endDate, list);
            return Index.Create(list, false);
        }

        /// <summary>
        /// Creates a chronological index of DateTimes using the specified recurrence pattern,
        /// from the specified start date and time span.
        /// </summary>
        /// <param name="startDate">The first date.</param>
        /// <param name="timeSpan">The period spanned by the index.</param>
        /// <returns>A vector containing the specified dates.</returns>
        /// <remarks>
        /// <para>
        /// The <paramref name="timeSpan"/> can be positive or negative. This determines whether
        /// dates are returned in ascending or descending order.
        /// </para>
        /// <para>
        /// If the specified start date does not fall on a date with the specified recurrence,
        /// it is rounded up to the next such date.
        /// </para>
        /// <para>
        /// The returned vector is an <see cref="Index&lt;T&gt;"/> of <see cref="DateTime"/> values.
        /// </para>
        /// </remarks>
        public Index<DateTime> CreateDateIndex(DateTime startDate, TimeSpan timeSpan)
        {
            // A negative timeSpan puts the end before the start, which produces a descending
            // index.
            return CreateDateIndex(startDate, startDate.Add(timeSpan));
        }

        private DateTime Increment(DateTime date, Int32 n = 1)
        {
            switch (unit)
            {
                case DateTimeUnit.Microsecond:
                    // Uses ticks because DateTime has no AddMicroseconds here; 10 ticks make one
                    // microsecond.
                    return date.AddTicks(n * ticksPerUnits[(Int32)DateTimeUnit.Microsecond]);
                case DateTimeUnit.Millisecond:
                    return date.AddMilliseconds(n);
                case DateTimeUnit.Second:
                    return date.AddSeconds(n);
                case DateTimeUnit.Minute:
                    return date.AddMinutes(n);
                case DateTimeUnit.Hour:
                    return date.AddHours(n);
                case DateTimeUnit.Day:
                    return date.AddDays(n);
                case DateTimeUnit.Week:
                    // Weeks are stepped as 7 days. AddMonths clamps to the month's last day, so
                    // month steps from day 31 can land earlier.
                    return date.AddDays(n * 7);
                case DateTimeUnit.Month:
                    return date.AddMonths(n);
                case DateTimeUnit.Quarter:
                    return date.AddMonths(n * 3);
                case DateTimeUnit.Semester:
                    return date.AddMonths(n * 6);
                case DateTimeUnit.Year:
                    return date.AddYears(n);
                default:
                    return date;
            }
        }

        private DateTime GetOffsetStart(DateTime date)
        {
            // Offsets are measured from the start of the period, so the date is truncated only
            // when an offset unit is set.
            if (offsetUnit != DateTimeUnit.None)
                date = StartOfUnit(date, unit);
            // Negative offsets count back from the end of the period, so the base moves to the
            // start of the next period. Example: EndOfMonth from 10 March steps to 1 March, then 1
            // April, then back 1 day to 31 March.
            if (offset < 0)
                date = Increment(date, 1);

            return date;
        }

        private DateTime StartOfUnit(DateTime date, DateTimeUnit unit)
        {
            Int32 diff;
            switch (unit)
            {
                case DateTimeUnit.Microsecond:
                    // Truncates to whole units by dropping the tick remainder; 10 ticks make one
                    // microsecond.
                    return new DateTime(date.Ticks - date.Ticks % 10);

                case DateTimeUnit.Millisecond:
                    return new DateTime(date.Ticks - date.Ticks % 10000);

                case DateTimeUnit.Second:
                    return new DateTime(date.Ticks - date.Ticks % 10000000);

                case DateTimeUnit.Minute:
                    return new DateTime(date.Ticks - date.Ticks % 600000000);

                case DateTimeUnit.Hour:
                    return DateTimeExtensions.StartOfHour(date);

                case DateTimeUnit.Day:
                    return DateTimeExtensions.StartOfDay(date);

                case DateTimeUnit.Week:
                    // Moves back to the culture's first day of week. Example: with Monday first, a
                    // Wednesday gives 3 - 1 = 2, so the date moves back 2 days.
                    diff = (Int32)date.DayOfWeek -
                        (Int32)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
                    // A negative diff is shifted into 0 to 6 so the result is never later than
                    // the input.
                    if (diff < 0)
                        diff += 7;
                    return date.AddDays(-diff);

                case DateTimeUnit.Month:
                    return DateTimeExtensions.StartOfMonth(date);

                case DateTimeUnit.Quarter:
                    date = DateTimeExtensions.StartOfMonth(date);
                    // (1 - Month) % 3 is zero or negative. Example: May gives -4 % 3 = -1, which
                    // moves to April, the quarter start.
                    return date.AddMonths((1 - date.Month) % 3);

                case DateTimeUnit.Semester:
                    date = DateTimeExtensions.StartOfMonth(date);
                    // Example: September gives -8 % 6 = -2, which moves to July, the semester
                    // start.
                    return date.AddMonths((1 - date.Month) % 6);

                case DateTimeUnit.Year:
                    return DateTimeExtensions.StartOfYear(date);

                default:
                    return date;
            }
        }

        private Int32 GetSimpleUnit(DateTimeUnit unit, Int32 count)
        {
            // Converts a calendar unit count to months. Only valid for Month through Year; smaller
            // units index outside the table.
            return simpleUnitsPerCompound[unit - DateTimeUnit.Month] * count;
        }

        private Int64 GetTicks(DateTimeUnit unit, Int32 count)
        {
            // Tick length times count. Example: 3 hours gives 36000000000 * 3 ticks. A count of
            // None gives 0 ticks.
            return ticksPerUnits[(Int32)unit] * count;
        }

        private void FillDates(DateTime startDate, Int32 length, SortOrder sortOrder, DateTime[] dates)
        {
            // An empty length returns before any start-date adjustment.
            if (length == 0)
                return;
            // Descending order steps periods backward from the start instead of forward.
            Int32 sign = sortOrder == SortOrder.Ascending ? 1 : -1;
            // Dates are computed from the aligned period start, not from the raw input date.
            DateTime alignedStart = GetOffsetStart(startDate);
            FillDates(alignedStart, length, sign, dates);
            // A first date before the start (after it when descending) is not part of the
            // recurrence from that start, so the dates begin one period further on.
            if (sign * (dates[0] - startDate).Ticks < 0)
                FillDates(Increment(alignedStart, sign * period), length, sign, dates);
        }

        private void FillDates(DateTime startDate, Int32 length, Int32 sign, DateTime[] dates)
        {
            Int32 curOrdinal;
            switch (GetCycle())
            {
                case Cycle.None:
                    Int64 incrementTicks = GetTicks(unit, period);
                    Int64 offsetTicks = GetTicks(offsetUnit, offset);
                    for (curOrdinal = 0; curOrdinal < length; curOrdinal++)
                    {
                        // Each date is computed from the start, not from the previous date, so
                        // rounding does not accumulate.
                        dates[curOrdinal] = startDate.AddTicks(
                            curOrdinal * sign * incrementTicks + offsetTicks);
                    }
                    break;

                case Cycle.Exactly:
                    Int32 incrementMonths = GetSimpleUnit(unit, period);
                    Int64 offsetTicks2 = GetTicks(offsetUnit, offset);
                    for (curOrdinal = 0; curOrdinal < length; curOrdinal++)
                    {
                        // Months are added before the tick offset, so EndOfMonth's -1 day lands on
                        // the true last day of each month.
                        dates[curOrdinal] = startDate.AddMonths(curOrdinal * sign * incrementMonths)
                            .AddTicks(offsetTicks2);
                    }
                    break;

                case Cycle.Month:
                    Int64 incrementTicks3 = GetTicks(unit, period);
                    Int32 offsetMonths = GetSimpleUnit(offsetUnit, offset);
                    for (curOrdinal = 0; curOrdinal < length; curOrdinal++)
                    {
                        // Each date is computed as start plus ticks, then plus months.
                        dates[curOrdinal] = startDate.AddTicks(curOrdinal * sign * incrementTicks3)
                            .AddMonths(offsetMonths);
                    }
                    break;

                case Cycle.Months:
                    Int32 incrementMonths3 = GetSimpleUnit(unit, period);
                    Int32 offsetMonths3 = GetSimpleUnit(offsetUnit, offset);
                    for (curOrdinal = 0; curOrdinal < length; curOrdinal++)
                    {
                        // Period and offset months are summed before one AddMonths call, so
                        // day-of-month clamping happens only once.
                        dates[curOrdinal] = startDate.AddMonths(curOrdinal * sign * incrementMonths3 + offsetMonths3);
                    }
                    break;

                case Cycle.DayOfWeek:
                    Int32 incrementMonths2 = GetSimpleUnit(unit, period);
					for (curOrdinal = 0; curOrdinal < length; curOrdinal++)
					{
						var date = startDate.AddMonths(curOrdinal * sign * incrementMonths2);
						// A positive count n moves to the start of week n, which is day 1 plus (n
						// - 1) * 7 days. A negative count moves back from the next period's start.
						if (offset > 0)
						{
							date = date.AddDays((offset - 1) * 7);
						}
						else
						{
							date = date.AddDays(offset * 7);
						}
						// Moves forward to the target weekday within 0 to 6 days. Example: target
						// Monday (1) from a Thursday (4) gives -3, which becomes 4 days.
						Int32 daysToTarget = (Int32)dayOfWeek - (Int32)date.DayOfWeek;
						if (daysToTarget < 0)
						{
							daysToTarget += 7;
						}
						date = date.AddDays(daysToTarget);
						dates[curOrdinal] = date;
					}
                    break;
            }
        }

        private void FillDates(DateTime startDate, DateTime endDate, System.Collections.Generic.IList<DateTime> dts)
        {
            // An end before the start means the dates are collected backward in descending order.
            Boolean reverse = startDate > endDate;
            // The aligned start can be earlier than startDate, so each candidate is checked
            // against startDate before it is added.
            DateTime startDate2 = GetOffsetStart(startDate);
            Int32 curOrdinal = 0;
            switch (GetCycle())
            {
                case Cycle.None:
                    Int64 incrementTicks = GetTicks(unit, period);
                    Int64 offsetTicks = GetTicks(offsetUnit, offset);
                    DateTime next = startDate2.AddTicks(offsetTicks);
                    if (reverse)
                    {
                        // Walks backward until the end date is passed. Candidates later than the
                        // original start are skipped.
                        while (next >= endDate)
                        {
                            if (next <= startDate)
                                dts.Add(next);
                            curOrdinal--;
                            next = startDate2.AddTicks(curOrdinal * incrementTicks + offsetTicks);
                        }
                    }
                    else
                        while (next <= endDate)
                        {
                            // Candidates before the original start are skipped, which rounds the
                            // start up to the next recurrence date.
                            if (next >= startDate)
                                dts.Add(next);
                            curOrdinal++;
                            next = startDate2.AddTicks(curOrdinal * incrementTicks + offsetTicks);
                        }
                    break;

                case Cycle.Exactly:
                    Int32 incrementMonths = GetSimpleUnit(unit, period);
                    Int64 offsetTicks2 = GetTicks(offsetUnit, offset);
                    DateTime next2 = startDate2.AddTicks(offsetTicks2);
                    if (reverse)
                    {
                        while (next2 >= endDate)
                        {
                            if (next2 <= startDate)
                                dts.Add(next2);
                            curOrdinal--;
                            // Every candidate is recomputed from the aligned start rather than by
                            // stepping the previous date.
                            next2 = startDate2.AddMonths(curOrdinal * incrementMonths);
                            next2 = next2.AddTicks(offsetTicks2);
                        }
                    }
                    else
                        while (next2 <= endDate)
                        {
                            if (next2 >= startDate)
                                dts.Add(next2);
                            curOrdinal++;
                            next2 = startDate2.AddMonths(curOrdinal * incrementMonths);
                            next2 = next2.AddTicks(offsetTicks2);
                        }
                    break;

                case Cycle.Month:
                    Int64 incrementTicks3 = GetTicks(unit, period);
                    Int32 offsetMonths = GetSimpleUnit(offsetUnit, offset);
                    DateTime next4 = startDate2.AddMonths(offsetMonths);
                    if (reverse)
                    {
                        while (next4 >= endDate)
                        {
                            if (next4 <= startDate)
                                dts.Add(next4);
                            curOrdinal--;
                            // Ticks are applied first and then the month offset, matching the
                            // order in the fixed-length overload.
                            DateTime next5 = startDate2.AddTicks(curOrdinal * incrementTicks3);
                            next4 = next5.AddMonths(offsetMonths);
                        }
                    }
                    else
                        while (next4 <= endDate)
                        {
                            if (next4 >= startDate)
                                dts.Add(next4);
                            curOrdinal++;
                            next4 = startDate2.AddTicks(curOrdinal * incrementTicks3).AddMonths(offsetMonths);
                        }
                    break;

                case Cycle.Months:
                    Int32 incrementMonths3 = GetSimpleUnit(unit, period);
                    Int32 offsetMonths3 = GetSimpleUnit(offsetUnit, offset);
                    DateTime next7 = startDate2.AddMonths(offsetMonths3);
                    if (reverse)
                    {
                        while (next7 >= endDate)
                        {
                            if (next7 <= startDate)
                                dts.Add(next7);
                            curOrdinal--;
                            // Period and offset months are combined in one AddMonths call.
                            next7 = startDate2.AddMonths(curOrdinal * incrementMonths3 + offsetMonths3);
                        }
                    }
                    else
                        while (next7 <= endDate)
                        {
                            if (next7 >= startDate)
                                dts.Add(next7);
                            curOrdinal++;
                            next7 = startDate2.AddMonths(curOrdinal * incrementMonths3 + offsetMonths3);
                        }
                    break;

                case Cycle.DayOfWeek:
                    Int32 incrementMonths2 = GetSimpleUnit(unit, period);
					DateTime next6 = startDate2;
					if (reverse)
					{
						// curOrdinal == 0 forces the first pass, because next6 still holds the
						// untouched aligned start at that point.
						while (curOrdinal == 0 || next6 >= endDate)
						{
							next6 = startDate2.AddMonths(curOrdinal * incrementMonths2);

							if (offset > 0)
							{
								next6 = next6.AddDays((offset - 1) * 7);
							}
							else
							{
								next6 = next6.AddDays(offset * 7);
							}
							Int32 daysToTarget = (Int32)dayOfWeek - (Int32)next6.DayOfWeek;
							if (daysToTarget < 0)
							{
								daysToTarget += 7;
							}
							next6 = next6.AddDays(daysToTarget);
							// Stops as soon as a candidate falls before the end date, so no extra
							// step past the range is added.
							if (next6 < endDate) break;
							if (next6 <= startDate)
								dts.Add(next6);
							curOrdinal--;
						}
					}
					else
						while (curOrdinal == 0 || next6 <= endDate)
						{
							next6 = startDate2.AddMonths(curOrdinal * incrementMonths2);

							if (offset > 0)
							{
								next6 = next6.AddDays((offset - 1) * 7);
							}
							else
							{
								next6 = next6.AddDays(offset * 7);
							}
							Int32 daysToTarget = (Int32)dayOfWeek - (Int32)next6.DayOfWeek;
							if (daysToTarget < 0)
							{
								daysToTarget += 7;
							}
							next6 = next6.AddDays(daysToTarget);
							// The loop condition tests the previous candidate, so this break keeps
							// a computed date beyond the end from being added.
							if (next6 > endDate) break;
							if (next6 >= startDate)
								dts.Add(next6);
							curOrdinal++;
						}
					break;
            }
        }
        #endregion

        #region Recurrence pattern methods
        /// <summary>
        /// Returns a recurrence pattern on the specified day of each period in the
        /// <b>Recurrence</b>.
        /// </summary>
        /// <param name="day">The calendar day within the month that is part of the
        /// period. This is a value between 1 and the number of days in the month.</param>
        /// <param name="fromEnd">Specifies whether <paramref name="day"/> is to be interpreted
        /// as the calendar day (<b>false</b>), or the number of days until the end of the month
        /// (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified day of a period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// The period of the <b>Recurrence</b> instance doesn't need to be a multiple
        /// of months, but the day must be within the specified month. If
        /// <paramref name="day"/> is equal to 29, 30 or 31, and the month is shorter
        /// than 29, 30 or 31 days, the recurrence falls on the last day of the month.
        /// </para>
        /// </remarks>
        public Recurrence Day(Int32 day, Boolean fromEnd = false)
        {
            if (fromEnd)
            {
                // Counting from the end becomes a negative offset taken back from the next
                // period's start. Example: fromEnd 1 gives -1, the last day.
                day = -day;
            }
            else
            {
                // Calendar day n becomes a 0-based offset from the period start. Example: day 1
                // gives offset 0, the period start.
                day--;
            }

            return new Recurrence(this.period, this.unit, day, DateTimeUnit.Day);
        }

        /// <summary>
        /// Returns a recurrence pattern on the specified month of each period in the
        /// <b>Recurrence</b>. Normally used in yearly or biyearly patterns.
        /// </summary>
        /// <param name="month">The calendar month within the year that is part of the period.
        /// This is a value between 1 and the number of months in the year (normally 12).</param>
        /// <param name="fromEnd">Specifies whether <paramref name="month"/> is to be interpreted
        /// as the calendar month (<b>false</b>), or the number of months until the end of the period
        /// (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified month of a period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// The period of the <b>Recurrence</b> instance doesn't need to be a multiple
        /// of months, but the day must be within the specified month.
        /// </para>
        /// </remarks>
        public Recurrence Month(Int32 month, Boolean fromEnd = false)
        {
            if (fromEnd)
            {
                month = -month;
            }
            else
            {
                // Calendar month n becomes an offset of n - 1 months from the period start.
                month--;
            }

            return new Recurrence(this.period, this.unit, month, DateTimeUnit.Month);
        }

        /// <summary>
        /// Returns a recurrence pattern on the specified <see cref="System.DayOfWeek.Monday"/>
        /// of each period in the
        /// <b>Recurrence</b>.
        /// </summary>
        /// <param name="count">The number of <see cref="System.DayOfWeek.Monday"/> within the
        /// month that is part of the
        /// period.</param>
        /// <param name="fromEnd">Specifies whether <paramref name="count"/> is to be interpreted
        /// as the count starting at the beginning of the month (<b>false</b>), or the number of
        /// <see cref="System.DayOfWeek.Monday"/> until the end of the month (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified week and day
        /// of a monthly period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method is only applicable to <see cref="Recurrence"/> instances whose unit
        /// is month or a multiple of months.
        /// If <paramref name="count"/> is negative, it is always interpreted as the count from the
        /// end of the month, and <paramref name="fromEnd"/> is ignored.
        /// </para>
        /// <para>
        /// If the month has fewer occurrences, the last occurrence of the specified weekday is
        /// used.
        /// </para>
        /// </remarks>
        public Recurrence Monday(Int32 count, Boolean fromEnd = false)
        {
            // Only the Month unit passes this check; quarterly and yearly patterns are rejected.
            if (unit != DateTimeUnit.Month)
            {
                throw new InvalidOperationException("This method is only available for monthly recurrence patterns.");
            }
            // The week offset unit selects the DayOfWeek cycle. A count of zero clears the offset
            // unit, so no weekday cycle is used.
            return new Recurrence(this.period, this.unit, count, DateTimeUnit.Week, DayOfWeek.Monday, fromEnd);
        }

        /// <summary>
        /// Returns a recurrence pattern on the specified <see cref="System.DayOfWeek.Tuesday"/>
        /// of each period in the
        /// <b>Recurrence</b>.
        /// </summary>
        /// <param name="count">The number of <see cref="System.DayOfWeek.Tuesday"/> within the
        /// month that is part of the
        /// period.</param>
        /// <param name="fromEnd">Specifies whether <paramref name="count"/> is to be interpreted
        /// as the count starting at the beginning of the month (<b>false</b>), or the number of
        /// <see cref="System.DayOfWeek.Tuesday"/> until the end of the month (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified week and day
        /// of a monthly period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method is only applicable to <see cref="Recurrence"/> instances whose unit
        /// is month or a multiple of months.
        /// If <paramref name="count"/> is negative, it is always interpreted as the count from the
        /// end of the month, and <paramref name="fromEnd"/> is ignored.
        /// </para>
        /// <para>
        /// If the month has fewer occurrences, the last occurrence of the specified weekday is
        /// used.
        /// </para>
        /// </remarks>
        public Recurrence Tuesday(Int32 count, Boolean fromEnd = false)
        {
            if (unit != DateTimeUnit.Month)
            {
                throw new InvalidOperationException("This method is only available for monthly recurrence patterns.");
            }
            return new Recurrence(this.period, this.unit, count, DateTimeUnit.Week, DayOfWeek.Tuesday, fromEnd);
        }

        /// <summary>
        /// Returns a recurrence pattern on the specified <see cref="System.DayOfWeek.Wednesday"/>
        /// of each period in the
        /// <b>Recurrence</b>.
        /// </summary>
        /// <param name="count">The number of <see cref="System.DayOfWeek.Wednesday"/> within the
        /// month that is part of the
        /// period.</param>
        /// <param name="fromEnd">Specifies whether <paramref name="count"/> is to be interpreted
        /// as the count starting at the beginning of the month (<b>false</b>), or the number of
        /// <see cref="System.DayOfWeek.Wednesday"/> until the end of the month (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified week and day
        /// of a monthly period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method is only applicable to <see cref="Recurrence"/> instances whose unit
        /// is month or a multiple of months.
        /// If <paramref name="count"/> is negative, it is always interpreted as the count from the
        /// end of the month, and <paramref name="fromEnd"/> is ignored.
        /// </para>
        /// <para>
        /// If the month has fewer occurrences, the last occurrence of the specified weekday is
        /// used.
        /// </para>
        /// </remarks>
        public Recurrence Wednesday(Int32 count, Boolean fromEnd = false)
        {
            if (unit != DateTimeUnit.Month)
            {
                throw new InvalidOperationException("This method is only available for monthly recurrence patterns.");
            }
            return new Recurrence(this.period, this.unit, count, DateTimeUnit.Week, DayOfWeek.Wednesday, fromEnd);
        }

        /// <summary>
        /// Returns a recurrence pattern on the specified <see cref="System.DayOfWeek.Thursday"/>
        /// of each period in the
        /// <b>Recurrence</b>.
        /// </summary>
        /// <param name="count">The number of <see cref="System.DayOfWeek.Thursday"/> within the
        /// month that is part of the
        /// period.</param>
        /// <param name="fromEnd">Specifies whether <paramref name="count"/> is to be interpreted
        /// as the count starting at the beginning of the month (<b>false</b>), or the number of
        /// <see cref="System.DayOfWeek.Thursday"/> until the end of the month (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified week and day
        /// of a monthly period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method is only applicable to <see cref="Recurrence"/> instances whose unit
        /// is month or a multiple of months.
        /// If <paramref name="count"/> is negative, it is always interpreted as the count from the
        /// end of the month, and <paramref name="fromEnd"/> is ignored.
        /// </para>
        /// <para>
        /// If the month has fewer occurrences, the last occurrence of the specified weekday is
        /// used.
        /// </para>
        /// </remarks>
        public Recurrence Thursday(Int32 count, Boolean fromEnd = false)
        {
            if (unit != DateTimeUnit.Month)
            {
                throw new InvalidOperationException("This method is only available for monthly recurrence patterns.");
            }
            return new Recurrence(this.period, this.unit, count, DateTimeUnit.Week, DayOfWeek.Thursday, fromEnd);
        }

        /// <summary>
        /// Returns a recurrence pattern on the specified <see cref="System.DayOfWeek.Friday"/>
        /// of each period in the
        /// <b>Recurrence</b>.
        /// </summary>
        /// <param name="count">The number of <see cref="System.DayOfWeek.Friday"/> within the
        /// month that is part of the
        /// period.</param>
        /// <param name="fromEnd">Specifies whether <paramref name="count"/> is to be interpreted
        /// as the count starting at the beginning of the month (<b>false</b>), or the number of
        /// <see cref="System.DayOfWeek.Friday"/> until the end of the month (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified week and day
        /// of a monthly period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method is only applicable to <see cref="Recurrence"/> instances whose unit
        /// is month or a multiple of months.
        /// If <paramref name="count"/> is negative, it is always interpreted as the count from the
        /// end of the month, and <paramref name="fromEnd"/> is ignored.
        /// </para>
        /// <para>
        /// If the month has fewer occurrences, the last occurrence of the specified weekday is
        /// used.
        /// </para>
        /// </remarks>
        public Recurrence Friday(Int32 count, Boolean fromEnd = false)
        {
            if (unit != DateTimeUnit.Month)
            {
                throw new InvalidOperationException("This method is only available for monthly recurrence patterns.");
            }
            return new Recurrence(this.period, this.unit, count, DateTimeUnit.Week, DayOfWeek.Friday, fromEnd);
        }

        /// <summary>
        /// Returns a recurrence pattern on the specified <see cref="System.DayOfWeek.Saturday"/>
        /// of each period in the
        /// <b>Recurrence</b>.
        /// </summary>
        /// <param name="count">The number of <see cref="System.DayOfWeek.Saturday"/> within the
        /// month that is part of the
        /// period.</param>
        /// <param name="fromEnd">Specifies whether <paramref name="count"/> is to be interpreted
        /// as the count starting at the beginning of the month (<b>false</b>), or the number of
        /// <see cref="System.DayOfWeek.Saturday"/> until the end of the month (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified week and day
        /// of a monthly period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method is only applicable to <see cref="Recurrence"/> instances whose unit
        /// is month or a multiple of months.
        /// If <paramref name="count"/> is negative, it is always interpreted as the count from the
        /// end of the month, and <paramref name="fromEnd"/> is ignored.
        /// </para>
        /// <para>
        /// If the month has fewer occurrences, the last occurrence of the specified weekday is
        /// used.
        /// </para>
        /// </remarks>
        public Recurrence Saturday(Int32 count, Boolean fromEnd = false)
        {
            if (unit != DateTimeUnit.Month)
            {
                throw new InvalidOperationException("This method is only available for monthly recurrence patterns.");
            }
            return new Recurrence(this.period, this.unit, count, DateTimeUnit.Week, DayOfWeek.Saturday, fromEnd);
        }

        /// <summary>
        /// Returns a recurrence pattern on the specified <see cref="System.DayOfWeek.Sunday"/>
        /// of each period in the
        /// <b>Recurrence</b>.
        /// </summary>
        /// <param name="count">The number of <see cref="System.DayOfWeek.Sunday"/> within the
        /// month that is part of the
        /// period.</param>
        /// <param name="fromEnd">Specifies whether <paramref name="count"/> is to be interpreted
        /// as the count starting at the beginning of the month (<b>false</b>), or the number of
        /// <see cref="System.DayOfWeek.Sunday"/> until the end of the month (<b>true</b>).</param>
        /// <returns>A <see cref="Recurrence"/> providing dates on the specified week and day
        /// of a monthly period.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method is only applicable to <see cref="Recurrence"/> instances whose unit
        /// is month or a multiple of months.
        /// If <paramref name="count"/> is negative, it is always interpreted as the count from the
        /// end of the month, and <paramref name="fromEnd"/> is ignored.
        /// </para>
        /// <para>
        /// If the month has fewer occurrences, the last occurrence of the specified weekday is
        /// used.
        /// </para>
        /// </remarks>
        public Recurrence Sunday(Int32 count, Boolean fromEnd = false)
        {
            if (unit != DateTimeUnit.Month)
            {
                throw new InvalidOperationException("This method is only available for monthly recurrence patterns.");
            }
            return new Recurrence(this.period, this.unit, count, DateTimeUnit.Week, DayOfWeek.Sunday, fromEnd);
        }
        #endregion
    }
}
