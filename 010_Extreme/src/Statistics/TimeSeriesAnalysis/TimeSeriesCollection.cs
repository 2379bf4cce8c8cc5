using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Extreme.Collections;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    /// <summary>
    /// Represents a collection of variables with associated time stamps.
    /// </summary>
    public class TimeSeriesCollection : VariableCollection
    {
        /// <summary>
        /// Always set once construction finishes; end defaults to the same variable when
        /// observations are instantaneous.
        /// </summary>
        private DateTimeVariable startOfPeriodVariable;
        private DateTimeVariable endOfPeriodVariable;


        // Constructors ======================================================

        /// <summary>
        /// Creates a new <see cref="TimeSeriesCollection"/> object with no columns.
        /// </summary>
        public TimeSeriesCollection()
        {
        }

        /// <summary>
        /// Creates a new <see cref="TimeSeriesCollection"/> object and adds
        /// columns from a <see cref="DataTable"/> object.
        /// </summary>
        /// <param name="dataTable">The <see cref="DataTable"/> object
        /// with the data to add.</param>
        ///	<param name="provider">The <see cref="IFormatProvider"/>
        /// (<see cref="CultureInfo"/>) to use in converting string values.</param>
        public TimeSeriesCollection(DataTable dataTable, IFormatProvider provider)
            : base(dataTable, provider) // No initialization here
        {
            // The base constructor has loaded the columns, so Initialize can pick the date/time
            // variables and sort rows by start of period.
            Initialize();
        }

        /// <summary>
        /// Creates a new <see cref="TimeSeriesCollection"/> object from a <see cref="DataTable"/>
        /// object with the default culture.
        /// </summary>
        /// <remarks>
        /// <para>See remarks about constructors for the <see cref="VariableCollection"/>
        /// class regarding data types. Values for yet unknown variable types are parsed
        /// with the current culture.
        /// </para>
        /// </remarks>
        /// <param name="dataTable">The <see cref="DataTable"/> object
        /// with the data to add.</param>
        public TimeSeriesCollection(DataTable dataTable)
            : this(dataTable, CultureInfo.CurrentCulture)
        {
        }

        /// <summary>
        /// Creates a new <see cref="TimeSeriesCollection"/> object from data in
        /// a <see cref="IDataReader"/> object.
        /// </summary>
        /// <param name="reader">The <see cref="IDataReader"/> object
        /// with the data to add.</param>
        ///	<param name="provider">The <see cref="IFormatProvider"/>
        /// (<see cref="CultureInfo"/>) to use in converting string values.</param>
        public TimeSeriesCollection(IDataReader reader, IFormatProvider provider)
            : base(reader, provider) // No initialization here
        {
            // Same as the DataTable path: columns exist only after the base constructor runs.
            Initialize();
        }

        /// <summary>
        /// Creates a new <see cref="TimeSeriesCollection"/> object from data in
        /// a <see cref="IDataReader"/> object using the default culture.
        /// </summary>
        /// <remarks>
        /// <para>See remarks about constructors for the <see cref="VariableCollection"/>
        /// class regarding data types. Values for yet unknown variable types are parsed
        /// with the current culture.
        /// </para>
        /// </remarks>
        /// <param name="reader">The <see cref="IDataReader"/> object
        /// with the data to add.</param>
        public TimeSeriesCollection(IDataReader reader)
            : this(reader, CultureInfo.CurrentCulture)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="TimeSeriesCollection"/> object with specified variables
        /// containing the start and end of the time period.
        /// </summary>
        /// <param name="startOfPeriodVariable">The variable containing starting instants of
        /// the time series periods.</param>
        /// <param name="endOfPeriodVariable">The variable containing ending instants of
        /// the time series periods, or <see langword="null"/> for time series with instanteneous
        /// observations.</param>
        public TimeSeriesCollection(DateTimeVariable startOfPeriodVariable, DateTimeVariable endOfPeriodVariable)
        {
            // Start of period is required; every lookup and resampling indexes into it.
            if (ReferenceEquals(startOfPeriodVariable, null)) throw new ArgumentNullException("startOfPeriodVariable");

            this.startOfPeriodVariable = startOfPeriodVariable;
            if (ReferenceEquals(endOfPeriodVariable, null))
            {
                // A null end means instantaneous observations, so start and end share one
                // variable.
                this.endOfPeriodVariable = startOfPeriodVariable;
            }
            else
            {
                this.endOfPeriodVariable = endOfPeriodVariable;
            }
        }

        /// <summary>
        /// Builds end-of-period instants by adding one unit to each start, e.g. Month turns
        /// 2020-01-31 into 2020-02-29 via AddMonths.
        /// </summary>
        public TimeSeriesCollection(DateTimeVariable startOfPeriodVariable, DateTimeUnit unit)
        {
            if (ReferenceEquals(startOfPeriodVariable, null)) throw new ArgumentNullException("startOfPeriodVariable");

            this.startOfPeriodVariable = startOfPeriodVariable;

            // Sized to the start variable so each row gets exactly one upper bound.
            DateTime[] upperBounds = new DateTime[startOfPeriodVariable.Length];
            for (int i = 0; i < this.startOfPeriodVariable.Length; i++)
            {
                switch (unit)
                {
                    case DateTimeUnit.None:
                        // None keeps instantaneous observations; the unused upper bounds array is
                        // then ignored.
                        this.endOfPeriodVariable = this.startOfPeriodVariable;
                        break;
                    case DateTimeUnit.Second:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddSeconds(1.0);
                        break;
                    case DateTimeUnit.Minute:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddMinutes(1.0);
                        break;
                    case DateTimeUnit.Hour:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddHours(1.0);
                        break;
                    case DateTimeUnit.Day:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddDays(1.0);
                        break;
                    case DateTimeUnit.Week:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddDays(7.0);
                        break;
                    case DateTimeUnit.Month:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddMonths(1);
                        break;
                    case DateTimeUnit.Quarter:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddMonths(3);
                        break;
                    case DateTimeUnit.Semester:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddMonths(6);
                        break;
                    case DateTimeUnit.Year:
                        upperBounds[i] = this.startOfPeriodVariable[i].AddYears(1);
                        break;
                    default:
                        // Microsecond and Millisecond fall here too, since only Second and coarser
                        // units are handled.
                        throw new ArgumentOutOfRangeException("unit");
                }
            }
            // Only None sets the end variable inside the loop, so every other unit gets a variable
            // built from the computed bounds.
            if (this.endOfPeriodVariable == null)
               this.endOfPeriodVariable = new DateTimeVariable(upperBounds);
        } // constructor

        /// <summary>
        /// Gets the list of variables in the collection.
        /// </summary>
        IList<Variable> Variables
        {
            // Exposes the base collection's item list, so membership checks see every added
            // column.
            get { return Items; }
        }

        /// <summary>
        /// Sets up start of period and possibly end of period variable.
        /// </summary>
        private void Initialize()
        {
            // Look for a date/time variable
            foreach (var v in Variables)
            {
                DateTimeVariable dtVariable = v as DateTimeVariable;
                if (!ReferenceEquals(dtVariable, null))
                {
                    // Use it if end of period variable isn't set already
                    if (endOfPeriodVariable == null)
                    {
                        // The first date/time column found becomes the start, the second the end;
                        // later ones are ignored.
                        if (startOfPeriodVariable == null)
                            startOfPeriodVariable = dtVariable;
                        else
                        {
                            endOfPeriodVariable = dtVariable;
                            // Stops once both are set.
                            break;
                        }
                    }
                }
            }
            // If not found, crash
            if (startOfPeriodVariable == null) ThrowHelper.ThrowInvalidOperation("No suitable date/time variable.");

            // Default once again
            if (endOfPeriodVariable == null)
                endOfPeriodVariable = startOfPeriodVariable;

            // Sort the thingamajig
            Sort(new CollectionSortOrder(startOfPeriodVariable, SortOrder.Ascending));
        }

        /// <summary>
        /// Checks the start of period variable and defaults the end of period variable.
        /// </summary>
        private void CheckVariables()
        {
            // Start may be null after its column is removed, so callers fail here before indexing
            // into it.
            if (startOfPeriodVariable == null) ThrowHelper.ThrowInvalidOperation();
            if (endOfPeriodVariable == null)
                endOfPeriodVariable = startOfPeriodVariable;
        }

        /// <summary>
        /// Keeps the period variables in step when their column is removed from the collection.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            if (index < 0 || index >= Items.Count) throw new ArgumentOutOfRangeException("index");

            Variable v = Items[index];
            if (ReferenceEquals(v, startOfPeriodVariable))
                startOfPeriodVariable = null;
            // Evaluated after start may have been cleared, so removing a shared start/end column
            // leaves both null.
            if (ReferenceEquals(v, endOfPeriodVariable))
                endOfPeriodVariable = startOfPeriodVariable;

            base.RemoveItem(index);
        }


        /// <summary>
        /// Gets or sets the variable containing the
        /// starting instants of the time series periods.
        /// </summary>
        public DateTimeVariable StartOfPeriodVariable
        {
            get
            {
                return startOfPeriodVariable;
            }
            set
            {
                // Assigning a variable not yet in the collection adds it as a column first.
                if (!Variables.Contains(value))
                {
                    Add(value);
                }
                startOfPeriodVariable = value;
            }
        }


        /// <summary>
        /// Gets or sets the variable containing the
        /// ending instants of the time series periods.
        /// </summary>
        public DateTimeVariable EndOfPeriodVariable
        {
            get
            {
                return endOfPeriodVariable;
            }
            set
            {
                if (!Variables.Contains(value))
                {
                    Add(value);
                }
                endOfPeriodVariable = value;
            }
        }


        /// <summary>
        /// Creates a new TimeSeries by aggregating the data at
        /// intervals defined by the upper bounds.
        /// </summary>
        private TimeSeriesCollection TransformFrequencyCore(DateTime[] bounds)
        {
            // Bounds are N+1 instants delimiting N periods; the last one is only a closing edge.
            if (ReferenceEquals(bounds, null)) throw new ArgumentNullException("bounds");

            CheckVariables();

            int boundCount = bounds.Length - 1; // We don't count the first bound in
            for (int i = 1; i < bounds.Length; i++) // check they are in ascending order
            {
                // Bounds must be strictly ascending; equal neighbours would give an empty period
                // and are rejected.
                if (bounds[i - 1] >= bounds[i]) throw ExceptionHelper.DatesInUnknownOrder();
            }

            // Create the new time series with the new bounds
            DateTimeVariable startOfPeriod = new DateTimeVariable(bounds.Take(boundCount).ToArray());
            // Each new period starts at bounds[i]; the names carry over so columns stay
            // recognisable.
            startOfPeriod.Name = startOfPeriodVariable.Name;
            DateTimeVariable endOfPeriod = new DateTimeVariable(bounds.Skip(1).Take(boundCount).ToArray());
            endOfPeriod.Name = endOfPeriodVariable.Name;
            // Each new period ends at the following bound, bounds[i + 1].
            TimeSeriesCollection result = new TimeSeriesCollection(startOfPeriod, endOfPeriod);

            // Get row numbers from those bounds
            int[] rowNumbers = new int[boundCount + 1];
            for (int i = 0; i <= boundCount; i++)
            {
                // Row positions of each bound split the source rows, e.g. bounds at rows 0, 12 and
                // 24 give two groups of 12.
                rowNumbers[i] = GetRowIndex(bounds[i]);
            }

            // Aggregate the existing variables using those row numbers
            // and enter in the resulting series
            foreach (Variable v in this)
            {
                // Date columns are replaced by the new bounds, and columns without an aggregator
                // are dropped.
                if (!ReferenceEquals(v, startOfPeriodVariable) &&
                    !ReferenceEquals(v, endOfPeriodVariable) &&
                    v.Aggregator != null)
                    result.Add(v.Aggregate(rowNumbers));
            }

            return result;
        } // method TransformFrequencyCore(bounds)


        /// <summary>
        /// Creates a new TimeSeries by aggregating the data at
        /// intervals defined by dateTime variable information.
        /// </summary>
        public TimeSeriesCollection TransformFrequency(DateTimeScale scale)
        {
            if (ReferenceEquals(scale, null)) throw new ArgumentNullException("scale");

            return TransformFrequencyCore(scale.bounds);
        } // method TransformFrequency(scale)


        /// <summary>
        /// Creates a new time series with a certain frequency from the current time series.
        /// </summary>
        public TimeSeriesCollection TransformFrequency(DateTimeUnit unit)
        {
            CheckVariables();

            // Spans from the first start to the last end, including partial periods at both edges
            // with no offset.
            return TransformFrequency(startOfPeriodVariable[0], endOfPeriodVariable[endOfPeriodVariable.Length - 1],
                unit, BoundaryIntervalBehavior.Include, BoundaryIntervalBehavior.Include, 0, DateTimeUnit.None);
        }


        /// <summary>
        /// Creates a new TimeSeriesCollection object with the specified frequency
        /// spanning the specified date range.
        /// </summary>
        public TimeSeriesCollection TransformFrequency(DateTime lowerBound, DateTime upperBound,
            DateTimeUnit unit)
        {
            return TransformFrequency(lowerBound, upperBound, unit,
                BoundaryIntervalBehavior.Include, BoundaryIntervalBehavior.Include, 0, DateTimeUnit.None);
        }

        public TimeSeriesCollection TransformFrequency(DateTime lowerBound, DateTime upperBound,
            DateTimeUnit unit, BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior,
            int offset, DateTimeUnit offsetUnit)
        {
            // One unit per period; use the overload with unitCount for multi-unit periods.
            return TransformFrequency(lowerBound, upperBound, 1, unit, startBehavior, endBehavior, offset, offsetUnit);
        }

        public TimeSeriesCollection TransformFrequency(DateTime lowerBound, DateTime upperBound,
            int unitCount, DateTimeUnit unit, BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior,
            int offset, DateTimeUnit offsetUnit)
        {
            CheckVariables();

            DateTime[] bounds = DateTimeScale.CreateBounds(lowerBound, upperBound, unitCount, unit,
                startBehavior, endBehavior, offset, offsetUnit);

            return TransformFrequencyCore(bounds);
        } // method TransformFrequency(different upper/lower bounds)


        /// <summary>
        /// Extracts a subset of entries in time series.
        /// </summary>
        public TimeSeriesCollection CreateSubset(DateTime dateFrom, DateTime dateTo)
        {
            // GetRowIndex returns -1 before the first row and Length past the last; both are
            // clamped to the ends here.
            CheckVariables();
            int from = GetRowIndex(dateFrom);
            if (from < 0)
            {
                if (dateFrom < startOfPeriodVariable[0])
                {
                    from = 0;
                }
            }
            int to = GetRowIndex(dateTo);
            if (to < 0 || to > endOfPeriodVariable.Length - 1)
            {
                if (dateTo > endOfPeriodVariable[endOfPeriodVariable.Length - 1])
                {
                    to = endOfPeriodVariable.Length - 1;
                }
            }
            // A date inside the range but unmatched leaves a negative index, and then no subset is
            // made.
            if (from < 0 || to < 0)
                return null;

            DateTimeVariable startDate = (DateTimeVariable)startOfPeriodVariable.CreateSubset(from, to);
            DateTimeVariable endDate = startDate;
            // A shared start/end variable is subset once and stays shared in the result.
            if (!ReferenceEquals(startOfPeriodVariable, endOfPeriodVariable))
                endDate = (DateTimeVariable)endOfPeriodVariable.CreateSubset(from, to);
            // Create a zero-length subset
            TimeSeriesCollection result = (TimeSeriesCollection)GetType().GetConstructor(
                Statistics.ReflectionHelper.NoTypes).Invoke(new object[] { });
            // The setters also add these variables as columns of the result.
            result.StartOfPeriodVariable = startDate;
            result.EndOfPeriodVariable = endDate;

            foreach (Variable v in this)
            {
                // Every other column is copied for the same row range, with or without an
                // aggregator.
                if (!ReferenceEquals(v, startOfPeriodVariable) &&
                    !ReferenceEquals(v, endOfPeriodVariable))
                    result.Add(v.CreateSubset(from, to));
            }

            return result;
        } // method CreateSubset()


        /// <summary>
        /// Looks for row whose date best matches the specified date.
        /// (Built for large ranges.)
        /// </summary>
        public int GetRowIndex(DateTime value)
        {
            // Needs at least one row and rows sorted ascending by start, which Initialize
            // guarantees.
            int first = 0;
            int last = startOfPeriodVariable.Length - 1;
            DateTime firstDate = startOfPeriodVariable[first];
            DateTime lastDate = endOfPeriodVariable[last];
            // Before the first start returns -1; after the last end returns Length, one past the
            // last row.
            if (value < firstDate)
                return -1;
            if (value > lastDate)
                return last + 1;

            // Bisection on start instants keeps first.start <= value < last.start until the two
            // are adjacent.
            do // until we find a range that is big enough to loop thru easily
            {
                int middle = (first + last) / 2;
                DateTime middleDate = startOfPeriodVariable[middle];
                if (value < middleDate)
                    last = middle;
                else if (value > middleDate)
                    first = middle;
                else // if right on original - return it
                    return middle;
            }
            while ((first + 1) < last);

            // Between two starts, the value belongs to first if it falls within first's period,
            // otherwise to the next row.
            if (value <= endOfPeriodVariable[first])
                return first;
            else
                return last;
        } // method GetRowIndex()

        /// <summary>
        /// Looks for row whose date best matches the specified date, but makes an
        /// (optimistic) effort to search in the nearby rows first.
        /// </summary>
        public int GetRowIndex(DateTime value, int startIndex)
        {
            int first = startIndex;
            // Searches a window of one eighth of the rows after startIndex first, e.g. 800 rows
            // from 100 gives rows 100 to 200.
            int last = Math.Min(startIndex + (startOfPeriodVariable.Length >> 3), startOfPeriodVariable.Length - 1);
            DateTime firstDate = startOfPeriodVariable[first];
            DateTime lastDate = endOfPeriodVariable[last];
            // Before the window, search from row 0 up to startIndex; at or past its end, search
            // from there to the last row.
            if (value < firstDate)
            {
                last = first;
                lastDate = firstDate;
                first = 0;
                firstDate = startOfPeriodVariable[0];
            }
            else if (value >= lastDate)
            {
                first = last;
                firstDate = lastDate;
                last = startOfPeriodVariable.Length - 1;
                lastDate = endOfPeriodVariable[last];
            }
            // Unlike the single-argument overload, out-of-range dates all give -1, including a
            // value equal to the last end.
            if (value < firstDate || value >= lastDate)
                return -1;

            do // until we find a range that is big enough to loop thru easily
            {
                int middle = (first + last) / 2;
                DateTime middleDate = startOfPeriodVariable[middle];
                if (value < middleDate)
                    last = middle;
                else if (value > middleDate)
                    first = middle;
                else // if right on original - return it
                    return middle;
            }
            while ((first + 1) < last);

            if (value <= endOfPeriodVariable[first])
                return first;
            else
                return last;
        } // method GetRowIndex()
    } // class TimeSeriesCollection
} // namespace
