/*
 * Treats a set of variables as the rows of a time series. One DateTimeVariable marks when each
 * row's period starts and another, possibly the same reference, marks when it ends. Loading from a
 * DataTable or IDataReader takes the first two date/time variables as these markers and sorts by
 * start, because the binary searches in GetRowIndex need ascending starts. Resampling gets
 * interval bounds from DateTimeHelper.GetBounds or a DateTimeScale, maps each bound to a row
 * index, and lets each variable's aggregator fold those rows into a new collection. CreateSubset
 * instead slices every variable by a date range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    public class TimeSeriesCollection : VariableCollection
    {
        /// <summary>
        /// Either field may be null until set. When endOfPeriod is the same reference as
        /// startOfPeriod, each row's period ends where it starts.
        /// </summary>
        DateTimeVariable startOfPeriod;
        DateTimeVariable endOfPeriod;

        IList<Variable> InnerList => Items;

        /// <summary>
        /// Takes the first DateTimeVariable in collection order as the start and the second as the
        /// end, ignoring any later ones; a lone date/time variable serves as both.
        /// </summary>
        void FindDateTimeVariables()
        {
            foreach (Variable v in InnerList)
            {
                DateTimeVariable dtv = v as DateTimeVariable;

                if (dtv != null && endOfPeriod == null)
                {
                    if (startOfPeriod == null)
                    {
                        startOfPeriod = dtv;
                    }
                    else
                    {
                        endOfPeriod = dtv;
                        break;
                    }
                }
            }

            if (startOfPeriod == null)
            {
                ThrowException.InvalidOperation("No suitable date/time variable.");
            }

            if (endOfPeriod == null)
            {
                endOfPeriod = startOfPeriod;
            }

            // A time series is sorted by start of period
            this.Sort(new CollectionSortOrder(startOfPeriod, SortOrder.Ascending));
        }

        /// <summary>
        /// Precondition check for resampling and subsetting: a start variable must exist, and a
        /// missing end falls back to the start.
        /// </summary>
        void CheckPeriodVariables()
        {
            if (startOfPeriod == null)
            {
                ThrowException.InvalidOperation();
            }

            if (endOfPeriod == null)
            {
                endOfPeriod = startOfPeriod;
            }
        }

        protected override void RemoveItem(Int32 index)
        {
            if (index < 0 || index >= Items.Count)
            {
                ThrowException.ArgumentOutOfRange("index");
            }

            Variable variableToBeRemoved = Items[index];

            // Start is cleared before end is checked. If one variable served as both, end is then
            // set to the now-null start, so both are cleared and later CheckPeriodVariables calls
            // fail until a new start is assigned.
            if (object.ReferenceEquals(variableToBeRemoved, startOfPeriod))
            {
                startOfPeriod = null;
            }
            if (object.ReferenceEquals(variableToBeRemoved, endOfPeriod))
            {
                endOfPeriod = startOfPeriod;
            }

            base.RemoveItem(index);
        }

        public TimeSeriesCollection()
        {
        }

        /// <summary>
        /// The base constructor reads the rows first; detection then runs, and a source with no
        /// date/time variable is reported through ThrowException.InvalidOperation.
        /// </summary>
        public TimeSeriesCollection(DataTable dataTable, IFormatProvider provider)
            : base(dataTable, provider)
        {
            FindDateTimeVariables();
        }
        public TimeSeriesCollection(DataTable dataTable)
            : this(dataTable, CultureInfo.CurrentCulture)
        {
        }

        public TimeSeriesCollection(IDataReader reader, IFormatProvider provider)
            : base(reader, provider)
        {
            FindDateTimeVariables();
        }
        public TimeSeriesCollection(IDataReader reader)
            : this(reader, CultureInfo.CurrentCulture)
        {
        }

        /// <summary>
        /// Only stores the references; unlike the property setters, it does not call Add for them.
        /// A null end makes each period end at its own start.
        /// </summary>
        public TimeSeriesCollection(DateTimeVariable startOfPeriodVariable, DateTimeVariable endOfPeriodVariable)
        {
            if (startOfPeriodVariable == null)
            {
                ThrowException.ArgumentNull("startOfPeriodVariable");
            }

            startOfPeriod = startOfPeriodVariable;

            if (endOfPeriodVariable == null)
            {
                endOfPeriod = startOfPeriodVariable;
            }
            else
            {
                endOfPeriod = endOfPeriodVariable;
            }
        }

        /// <summary>
        /// Derives each row's end as its start plus one unit, while None reuses the start variable
        /// as the end. With zero rows the loop never runs, so the end becomes an empty variable
        /// whatever the unit is.
        /// </summary>
        public TimeSeriesCollection(DateTimeVariable startOfPeriodVariable, DateTimeUnit unit)
        {
            if (startOfPeriodVariable == null)
            {
                ThrowException.ArgumentNull("startOfPeriodVariable");
            }

            startOfPeriod = startOfPeriodVariable;
            DateTime[] endPeriodValues = new DateTime[startOfPeriodVariable.Length];
            for (int i = 0; i < startOfPeriod.Length; i++)
            {
                switch (unit)
                {
                    case DateTimeUnit.None:
                        endOfPeriod = startOfPeriod;
                        break;

                    case DateTimeUnit.Second:
                        endPeriodValues[i] = startOfPeriod[i].AddSeconds(1.0);
                        break;
                    case DateTimeUnit.Minute:
                        endPeriodValues[i] = startOfPeriod[i].AddMinutes(1.0);
                        break;
                    case DateTimeUnit.Hour:
                        endPeriodValues[i] = startOfPeriod[i].AddHours(1.0);
                        break;
                    case DateTimeUnit.Day:
                        endPeriodValues[i] = startOfPeriod[i].AddDays(1.0);
                        break;

                    case DateTimeUnit.Week:
                        endPeriodValues[i] = startOfPeriod[i].AddDays(7.0);
                        break;

                    case DateTimeUnit.Month:
                        // AddMonths clamps to the month's last day, so a 31 January start ends on
                        // 28 or 29 February.
                        endPeriodValues[i] = startOfPeriod[i].AddMonths(1);
                        break;

                    case DateTimeUnit.Quarter:
                        endPeriodValues[i] = startOfPeriod[i].AddMonths(3);
                        break;

                    case DateTimeUnit.Semester:
                        endPeriodValues[i] = startOfPeriod[i].AddMonths(6);
                        break;

                    case DateTimeUnit.Year:
                        endPeriodValues[i] = startOfPeriod[i].AddYears(1);
                        break;

                    default:
                        ThrowException.ArgumentOutOfRange("unit");
                        break;
                }
            }

            if (endOfPeriod == null)
            {
                endOfPeriod = new DateTimeVariable(endPeriodValues);
            }
        }

        public DateTimeVariable StartOfPeriodVariable
        {
            get
            {
                return startOfPeriod;
            }
            // Adds the variable only if it is not already present, so a variable used for both
            // start and end is added once.
            set
            {
                if (!this.InnerList.Contains(value))
                {
                    this.Add(value);
                }

                startOfPeriod = value;
            }
        }
        public DateTimeVariable EndOfPeriodVariable
        {
            get
            {
                return endOfPeriod;
            }
            set
            {
                if (!this.InnerList.Contains(value))
                {
                    this.Add(value);
                }

                endOfPeriod = value;
            }
        }

        /// <summary>
        /// Core resampling step. The bounds must be strictly ascending, and n bounds give n - 1
        /// output periods. New start values are read from the bounds beginning at index 0 and end
        /// values from index 1, and both keep the names of the current period variables.
        /// </summary>
        TimeSeriesCollection TransformFrequency(DateTime[] bounds)
        {
            if (bounds == null)
            {
                ThrowException.ArgumentNull("bounds");
            }

            CheckPeriodVariables();

            int length = bounds.Length - 1;
            for (int i = 1; i < bounds.Length; i++)
            {
                if (bounds[i - 1] >= bounds[i])
                {
                    throw Messages.AscendingBoundsException();
                }
            }

            DateTimeVariable newStart, newEnd;
            newStart = new DateTimeVariable(bounds.GetRange(0, length - 1, 1));
            newStart.Name = startOfPeriod.Name;
            newEnd = new DateTimeVariable(bounds.GetRange(1, length, 1));
            newEnd.Name = endOfPeriod.Name;

            TimeSeriesCollection results = new TimeSeriesCollection(newStart, newEnd);

            // Holds one row index per bound: for bounds 1 Jan, 1 Feb and 1 Mar there are two
            // intervals and three indexes. A bound before the first start maps to -1, and one
            // after the last end maps to the row count.
            int[] indexes = new int[length + 1];
            for (Int32 i = 0; i <= length; i++)
            {
                indexes[i] = this.GetRowIndex(bounds[i]);
            }

            foreach (Variable v in this)
            {
                // The period variables are replaced by the new bounds, and variables without an
                // aggregator are left out of the result.
                if (!object.ReferenceEquals(v, startOfPeriod) &&
                    !object.ReferenceEquals(v, endOfPeriod) &&
                    v.Aggregator != null)
                {
                    results.Add(v.Aggregate(indexes));
                }
            }

            return results;
        }

        public TimeSeriesCollection TransformFrequency(DateTimeScale scale)
        {
            if (scale == null)
            {
                ThrowException.ArgumentNull("scale");
            }

            return TransformFrequency(scale.bounds);
        }

        public TimeSeriesCollection TransformFrequency(DateTimeUnit unit)
        {
            CheckPeriodVariables();
            // Spans the data from its first start to its last end, so at least one row is
            // required. Include at both ends clips partial intervals to that range.
            return this.TransformFrequency(startOfPeriod[0], endOfPeriod[endOfPeriod.Length - 1], unit,
                BoundaryIntervalBehavior.Include,
                BoundaryIntervalBehavior.Include,
                0, DateTimeUnit.None);
        }

        public TimeSeriesCollection TransformFrequency(DateTime lowerBound, DateTime upperBound, DateTimeUnit unit)
        {
            // Because offset is 0, offsetUnit None is never passed to Add, whose switch has no
            // case for it.
            return this.TransformFrequency(lowerBound, upperBound, unit,
                BoundaryIntervalBehavior.Include,
                BoundaryIntervalBehavior.Include,
                0, DateTimeUnit.None);
        }

        public TimeSeriesCollection TransformFrequency(DateTime lowerBound, DateTime upperBound, DateTimeUnit unit,
            BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior,
            Int32 offset, DateTimeUnit offsetUnit)
        {
            return this.TransformFrequency(lowerBound, upperBound, 1, unit, startBehavior, endBehavior, offset, offsetUnit);
        }

        /// <summary>
        /// unitCount groups units into one interval; for example, 2 with Week gives fortnightly
        /// bounds.
        /// </summary>
        public TimeSeriesCollection TransformFrequency(DateTime lowerBound, DateTime upperBound,
            Int32 unitCount, DateTimeUnit unit,
            BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior,
            Int32 offset, DateTimeUnit offsetUnit)
        {
            CheckPeriodVariables();
            DateTime[] bounds = DateTimeHelper.GetBounds(lowerBound, upperBound, unitCount, unit,
                startBehavior, endBehavior, offset, offsetUnit);
            return TransformFrequency(bounds);
        }

        /// <summary>
        /// Returns null when dateTo falls before the first period. A dateFrom before the data is
        /// clamped to row 0, and a dateTo after the last end is clamped to the last row.
        /// </summary>
        public TimeSeriesCollection CreateSubset(DateTime dateFrom, DateTime dateTo)
        {
            CheckPeriodVariables();
            Int32 from = this.GetRowIndex(dateFrom);
            if (from < 0 && dateFrom < startOfPeriod[0])
            { from = 0; }
            Int32 to = this.GetRowIndex(dateTo);
            if (to >= endOfPeriod.Length)
            { to = endOfPeriod.Length - 1; }
            if (from < 0 || to < 0)
            { return null; }

            DateTimeVariable newStart = (DateTimeVariable)startOfPeriod.CreateSubset(from, to);
            DateTimeVariable newEnd = newStart;
            if (!object.ReferenceEquals(startOfPeriod, endOfPeriod))
            {
                newEnd = (DateTimeVariable)endOfPeriod.CreateSubset(from, to);
            }
            // Creates the result as the same runtime type through its public parameterless
            // constructor, so derived types need one.
            TimeSeriesCollection results = (TimeSeriesCollection)this.GetType().GetConstructor(Type.EmptyTypes).Invoke(new Object[0]);
            // The setters add the new variables to results. When start and end share one subset,
            // the second setter finds it already present and does not add it again.
            results.StartOfPeriodVariable = newStart;
            results.EndOfPeriodVariable = newEnd;
            foreach (Variable v in this)
            {
                if (!object.ReferenceEquals(v, startOfPeriod) &&
                    !object.ReferenceEquals(v, endOfPeriod))
                {
                    // Unlike TransformFrequency, this copies every non-period variable, whether or
                    // not it has an aggregator.
                    results.Add(v.CreateSubset(from, to));
                }
            }
            return results;
        }

        /// <summary>
        /// Binary search over ascending starts. It needs at least one row and both period variables
        /// set; it returns -1 before the first start and the row count after the last end.
        /// </summary>
        public Int32 GetRowIndex(DateTime value)
        {
            Int32 left = 0;
            Int32 right = startOfPeriod.Length - 1;
            DateTime lv = startOfPeriod[left];
            DateTime rv = endOfPeriod[right];

            if (value < lv)
            {
                return -1;
            }
            if (value > rv)
            {
                return right + 1;
            }

            // Keeps startOfPeriod[left] <= value while narrowing until left and right are
            // adjacent; an exact start match returns at once.
            while (left + 1 < right)
            {
                Int32 index = (left + right) / 2;
                DateTime v = startOfPeriod[index];
                if (value < v)
                {
                    right = index;
                }
                else if (value > v)
                {
                    left = index;
                }
                else
                {
                    return index;
                }
            }

            // A value inside row left's period maps to left, and one in a gap after it maps to the
            // next row. With starts 1 Jan, 1 Feb and 1 Mar and monthly ends, 15 Feb ends with left
            // 1, and since 15 Feb <= 1 Mar the result is row 1.
            if (value <= endOfPeriod[left])
            { return left; }

            return right;
        }

        /// <summary>
        /// Searches a window first: from startIndex up to an eighth of the row count beyond it (10
        /// rows for 80). If the value lies outside the window, it falls back to the rows before or
        /// after it. startIndex must be a valid row.
        /// </summary>
        public Int32 GetRowIndex(DateTime value, Int32 startIndex)
        {
            Int32 left = startIndex;
            Int32 right = Math.Min(startIndex + (startOfPeriod.Length >> 3), startOfPeriod.Length - 1);
            DateTime lv = startOfPeriod[left];
            DateTime rv = endOfPeriod[right];
            if (value < lv)
            {
                right = left;
                rv = lv;
                left = 0;
                lv = startOfPeriod[0];
            }
            else
                if (value >= rv)
                {
                    left = right;
                    lv = rv;
                    right = startOfPeriod.Length - 1;
                    rv = endOfPeriod[right];
                }

            // Unlike the one-argument overload, any value outside the data returns -1, including a
            // value equal to the last end.
            if (value < lv || value >= rv)
            {
                return -1;
            }

            while (left + 1 < right)
            {
                Int32 index = (left + right) / 2;
                DateTime v = startOfPeriod[index];
                if (value < v)
                {
                    right = index;
                }
                else if (value > v)
                {
                    left = index;
                }
                else
                {
                    return index;
                }
            }
            if (value <= endOfPeriod[left])
            { return left; }

            return right;
        }
    }
}
