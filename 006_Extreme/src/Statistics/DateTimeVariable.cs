using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using Extreme.Mathematics;


namespace Extreme.Statistics
{
	/// <summary>Provides a model of a random variable observed along times.</summary>
	public class DateTimeVariable : Variable, IList<DateTime>
	{
		#region Fields

		/// <summary>
		/// Underlying storage for the values. Filter indices and unfiltered accessors refer to
		/// positions in this vector.
		/// </summary>
		DataVector<DateTime> data;

		// Statistics
		[Flags]
		enum AvailableStatistics
		{
			None = 0, Mean = 1, StandardDeviation = 4, Minimum = 32, Maximum = 64,
			Range = 128, CoefficientOfVariation = 256,
			NumberOfObservations = 512,
			BasicStatistics = 999,
			HigherOrderStatistics = 8 + 16,
			MeanConfidenceInterval = 1024,
			VarianceConfidenceInterval = 2048,
			Median = 4096,
			MedianOfDeviationFromMedian = 8192,
			ScaleEstimate = 16384,
			MedianStatistics = Median + MedianOfDeviationFromMedian + ScaleEstimate,
			All = BasicStatistics + HigherOrderStatistics + MeanConfidenceInterval + VarianceConfidenceInterval + MedianStatistics,
		}

		/// <summary>
		/// Bit set of the cached statistics that are currently valid. ResetCalculations clears it.
		/// </summary>
		AvailableStatistics availableStatistics;

		int count;
		DateTime mean;
		TimeSpan standardDeviation;
		DateTime minimum;
		DateTime maximum;

		DateTime median;

		#endregion

		#region Membership

		/// <summary>Sets flags indicating that certain statistics can no longer
		/// be assumed to be valid.</summary>
		/// <remarks>This method is called by methods and properties that alter the object's
		/// state.</remarks>
		protected override void ResetCalculations()
		{
			base.ResetCalculations();
			availableStatistics = AvailableStatistics.None;
		}

		// Calculates the basic statistics (number of observations, mean, standard deviation,
		// minimum, maximum) in one pass over the data.
		private void CalculateBasicStatistics()
		{
			// Every bit of BasicStatistics must be set before the cached values are reused.
			// ResetCalculations clears them all, so any change to the data forces a new pass.
			if (((availableStatistics & AvailableStatistics.BasicStatistics)
				== AvailableStatistics.BasicStatistics))
				return; // No need to calculate if it's already been done.

			// The extremes start at the opposite ends of the DateTime range, so the first valid
			// value replaces both of them.
			minimum = DateTime.MaxValue;
			maximum = DateTime.MinValue;
			double sum = 0;
			double sumOfSquares = 0;
			count = 0;
			for (int i = 0; i < Length; i++)
			{
				DateTime x = this[i];
				// Entries equal to the missing marker are left out of count, sum, sum of squares,
				// minimum and maximum. CountValid and CountMissing depend on this.
				if (x != missingValue)
				{
					count++;

					if (x < minimum)
						minimum = x;

					if (x > maximum)
						maximum = x;

					// Each value is turned into a count of days since DateTime.MinValue as a
					// double, so that sums of squares stay well inside double range. With
					// 864,000,000,000 ticks per day, noon on any day adds a fractional 0.5 to the
					// whole-day count.
					double deltaX = (double)x.Ticks / TimeSpan.TicksPerDay;
					sum += deltaX;
					sumOfSquares += deltaX * deltaX;
				}
			}

			// The mean in days is turned back into ticks. For two values at day 10 and day 12, sum
			// is 22 and count is 2, so the mean is day 11.
			mean = count == 0 ? missingValue : new DateTime((long)(sum * TimeSpan.TicksPerDay / count));
			// This is the population sum of squared deviations, sumOfSquares - sum²/n. It is
			// clamped at zero because rounding can push the difference slightly negative when all
			// values lie close together, and Math.Sqrt of a negative number gives NaN.
			double sumOfDeviationsSquared = Math.Max(sumOfSquares - sum * sum / count, 0);
			// Dividing by count gives the population standard deviation in days, which is then
			// scaled back to ticks. StandardDeviation applies the sample correction on top of this
			// value.
			standardDeviation = count == 0 ? TimeSpan.Zero : new TimeSpan((long)(Math.Sqrt(sumOfDeviationsSquared / count) *
				TimeSpan.TicksPerDay));

			// Set the statistics as available.
			availableStatistics = AvailableStatistics.BasicStatistics;
		}

		// Calculates the median.
		private void CalculateMedian()
		{
			// The median is reused only while every MedianStatistics bit is still set.
			if (((availableStatistics & AvailableStatistics.MedianStatistics)
				== AvailableStatistics.MedianStatistics))
			{
				return; // If already calculated, done.
			}

			// Make a sorted copy of the valid values in the current view.
			List<DateTime> values = new List<DateTime>();
			foreach (DateTime x in data.GetComponents(Filter))
				if (!IsMissing(x)) values.Add(x);
			DateTime[] components = values.ToArray();
			// The sorted array is the one built above. The median is then taken from
			// its middle.
			Array.Sort(components);

			// For an odd length the median is the middle entry: length 5 uses index 2. For an even
			// length it is the tick average of the two middle entries: length 4 averages indices 1
			// and 2.
			if (components.Length == 0)
			{
				median = missingValue;
			}
			else if ((components.Length & 1) == 1)
			{
				// If the sample size is odd, the median is the middle value.
				median = components[(components.Length - 1) / 2];
			}
			else
			{
				// Otherwise, the middle two values are averaged.
				median = new DateTime((components[components.Length / 2].Ticks + components[components.Length / 2 - 1].Ticks) / 2);
			}

			// Set the statistics as available.
			availableStatistics |= AvailableStatistics.MedianStatistics;
		}
		#endregion

        /// <summary>
        /// The missing marker defaults to DateTime.MinValue, which is also default(DateTime).
        /// Entries that were never assigned therefore count as missing.
        /// </summary>
        DateTime missingValue = DateTime.MinValue;

        /// <summary>
        /// This constructor shares the vector it is given. Clone passes a fresh copy. CreateView
        /// passes the same vector, so a write through a view changes the source variable as well.
        /// </summary>
        private DateTimeVariable(DateTimeVariable variable, DataVector<DateTime> data)
            : base(variable.Name)
        {
            this.data = data;
            this.missingValue = variable.missingValue;
            this.Aggregator = variable.Aggregator;
        }

		/// <summary>Initializes a new <see cref="DateTimeVariable"/> instance with an empty
		/// data set and the specified <see cref="Variable.Name">name</see>.</summary>
		// to be used only by derived classes.
		protected DateTimeVariable(string name) : base(name)
		{}

		#region Construction

		/// <summary>Initializes a new instance of the <see cref="DateTimeVariable"/> class with the
		/// contents of the specified <see cref="System.Data.DataColumn"/>.</summary>
		/// <param name="column">The <see cref="System.Data.DataColumn"/> to use for data values.</param>
		/// <remarks>The current culture is assumed in interpretation of
		/// <see cref="DateTime"/> values in the tabled <see cref="System.Data.DataColumn"/>.</remarks>
		public DateTimeVariable(DataColumn column) : this(column, CultureInfo.CurrentCulture) {}

		/// <summary>Initializes a new instance of the <see cref="DateTimeVariable"/> class with the
		/// contents of the specified <see cref="System.Data.DataColumn"/> using the provider
		/// for type conversion.</summary>
		/// <param name="column">The <see cref="System.Data.DataColumn"/> to use for data values.</param>
		/// <param name="provider">The format provider to use for type conversion.</param>
		public DateTimeVariable(DataColumn column, IFormatProvider provider) : base(column == null ? null : column.Caption)
		{
			if (column == null) ThrowException.ArgumentNull("column");

			// Copy the data from the data column.
			DataTable table = column.Table;
			// The array has one slot per row of the column's table, so positions match row order.
			DateTime[] array = new DateTime[table.Rows.Count];
			int j = 0;
			foreach (DataRow row in table.Rows)
			{
				// Null cells are stored as the missing marker. Other cells are converted with the
				// supplied provider, and a cell that cannot be converted throws.
				array[j++] = row.IsNull(column) ? missingValue : Convert.ToDateTime(row[column], provider);
			}

			data = new DataVector<DateTime>(array);
		}

		/// <summary>Initializes a new instance of the <see cref="DateTimeVariable"/>
		/// class with the specified array of <see cref="DateTime"/> as its data.</summary>
		/// <param name="dataArray">An array of <see cref="DateTime"/> to use as data values.</param>
		public DateTimeVariable(DateTime[] dataArray) : this(null, dataArray) {}

		/// <summary>Initializes a new instance of the <see cref="DateTimeVariable"/>
		/// class with the specified array of <see cref="DateTime"/> as its data.</summary>
		/// <param name="dataArray">An array of <see cref="DateTime"/> to use as data values.</param>
		/// <param name="name"></param>
		public DateTimeVariable(string name, DateTime[] dataArray) : base(name)
		{
			if (dataArray == null)
				ThrowException.ArgumentNull("dataArray");

			// The caller's array is cloned, so later changes to that array do not reach this
			// variable.
			data = new DataVector<DateTime>((DateTime[])dataArray.Clone());
		}

		/// <summary>Initializes a new instance of the <see cref="DateTimeVariable"/> class
		/// containing the sequence of <see cref="DateTime"/> values between
		/// the two bounds with the specified offsets.</summary>
		/// <param name="name"></param>
		/// <param name="lowerBound">The lower bound of the range of values to initialize.</param>
		/// <param name="upperBound">The upper bound of the range of values to initialize.</param>
		/// <param name="unit">The time unit making up each element.</param>
		/// <param name="startBehavior">The initial alignment of the sequence.</param>
		/// <param name="endBehavior">The terminal alignment of the sequence.</param>
		/// <param name="offset">The offset added to the value of each element.</param>
		/// <param name="offsetUnit">The time unit making up the offset.</param>
		/// <remarks><para>This constructor makes it possible to create a sequence of dates
		/// or times with the specified initial and terminal alignment. For example, one could
		/// create a sequence aligned with the first day of every month between February 12,
		/// 2008, and May 20, 2009, with the values marking the end of each month,
		/// instead of the start.</para></remarks>
		public DateTimeVariable(string name, DateTime lowerBound, DateTime upperBound,
			DateTimeUnit unit, BoundaryIntervalBehavior startBehavior,
			BoundaryIntervalBehavior endBehavior, int offset, DateTimeUnit offsetUnit)
			: this(name, lowerBound, upperBound, 1, unit, startBehavior, endBehavior, offset, offsetUnit)
		{ }

		/// <summary>Initializes a new instance of the <see cref="DateTimeVariable"/> class
		/// containing the sequence of <see cref="DateTime"/> values between
		/// the two bounds with the specified offsets.</summary>
		/// <param name="name"></param>
		/// <param name="lowerBound">The lower bound of the range of values to initialize.</param>
		/// <param name="upperBound">The upper bound of the range of values to initialize.</param>
		/// <param name="unitCount">The number of time units making up each element.</param>
		/// <param name="unit">The time unit making up each element.</param>
		/// <param name="startBehavior">The initial alignment of the sequence.</param>
		/// <param name="endBehavior">The terminal alignment of the sequence.</param>
		/// <param name="offset">The offset added to the value of each element.</param>
		/// <param name="offsetUnit">The time unit making up the offset.</param>
		/// <remarks>This constructor makes it possible to create a sequence of dates
		/// or times with the specified initial and terminal alignment. For example, one could
		/// create a sequence aligned with the first day of every third month between February 12,
		/// 2008, and May 20, 2009, with the values marking the beginning of each period.</remarks>
		public DateTimeVariable(string name, DateTime lowerBound, DateTime upperBound, int unitCount,
			DateTimeUnit unit, BoundaryIntervalBehavior startBehavior,
			BoundaryIntervalBehavior endBehavior, int offset, DateTimeUnit offsetUnit)
			: base(name)
		{
			// Reversed bounds are rejected before the sequence is built. Equal bounds are allowed.
			if (upperBound < lowerBound)
				ThrowException.ArgumentOutOfRange("upperBound");

			DateTime[] array = DateTimeHelper.GetBounds(lowerBound, upperBound, unitCount,
				unit, startBehavior, endBehavior, offset, offsetUnit);

			data = new DataVector<DateTime>(array);
		}

		#endregion

		#region Properties

		/// <summary>Gets or sets the value indicating missing data values for the
		/// <see cref="DateTimeVariable"/>.</summary>
		/// <value>The value indicating missing data values for the
		/// <see cref="DateTimeVariable"/>. The default value is <see cref="DateTime.MinValue"/>.</value>
		public override object MissingValue
		{
			get
			{
				return this.missingValue;
			}
			set
			{
				// Changing the marker changes which entries count as missing. The cached
				// statistics are therefore reset.
				this.missingValue = Convert.ToDateTime(value, CultureInfo.CurrentCulture);
				ResetCalculations();
			}
		}

		protected override int UnfilteredLength
		{
			get { return data.Length; }
		}

		/// <summary>Gets or sets the value stored at the specified index in the variable.</summary>
		/// <param name="index">The index of the value.</param>
		/// <value>The value stored at the specified index in the variable.</value>
		/// <remarks>Statistics involving this variable will not be automatically updated if
		/// those already have been calculated.</remarks>
		public virtual DateTime this[int index]
		{
			get
			{
				// The index is checked against the filtered Length. It is then mapped through
				// Filter to a position in the underlying data.
				if (index < 0 || index >= Length)
					ThrowException.ArgumentOutOfRange("index");

				if (Filter != null)
					index = this.Filter[index];

				return data[index];
			}
			set
			{
				if (index < 0 || index >= Length)
					ThrowException.ArgumentOutOfRange("index");

				if (Filter != null)
					index = this.Filter[index];

				data.SetValue(value, index);
				// Writing a value invalidates every cached statistic.
				ResetCalculations();
			}
		}


		#region Statistics

		/// <summary>Gets the difference between the <see cref="Maximum"/> and the
		/// <see cref="Minimum"/> values in the data vector.</summary>
		/// <value>The difference between the maximum and the minimum values in the data.</value>
		public TimeSpan Range
		{
			get
			{
				CalculateBasicStatistics();
				return maximum - minimum;
			}
		}

		/// <summary>Gets the maximum value represented in the data.</summary>
		/// <value>The maximum value in the data.</value>
		public DateTime Maximum
		{
			get
			{
				CalculateBasicStatistics();
				return maximum;
			}
		}

		/// <summary>Gets the minimum value represented in the data.</summary>
		/// <value>The minimum value in the data.</value>
		public DateTime Minimum
		{
			get
			{
				CalculateBasicStatistics();
				return minimum;
			}
		}

		/// <summary>Gets the mean or average of the values in the data.</summary>
		/// <value>The mean or average of the values in the data.</value>
		public DateTime Mean
		{
			get
			{
				CalculateBasicStatistics();
				return mean;
			}
		}

		/// <summary>Gets the root of the mean of the squared values in the data.</summary>
		/// <value>The root of the mean of the squared values in the data.</value>
		public TimeSpan RootMeanSquare
		{
			get
			{
				CalculateBasicStatistics();
				if (data.Length == 0) return new TimeSpan(0);
				// Hypot(sd, mean) equals sqrt(sd² + mean²), and that equals the root mean square
				// when sd is the population deviation. Both terms are in ticks, so the result is
				// in ticks too.
				return new TimeSpan((long)ElementaryFunctions.Hypot(standardDeviation.Ticks, mean.Ticks));
			}
		}

		/// <summary>Gets the population standard deviation of the values in the data.</summary>
		/// <value>The population standard deviation of the values in the data.</value>
		public TimeSpan PopulationStandardDeviation
		{
			get
			{
				CalculateBasicStatistics();
				return standardDeviation;
			}
		}

		/// <summary>Gets the corrected sample standard deviation of the values in the data.</summary>
		/// <value>The corrected sample standard deviation of the values in the data.</value>
		/// <remarks>Calculates the sample standard deviation for the values in the data.</remarks>
		public TimeSpan StandardDeviation
		{
			get
			{
				CalculateBasicStatistics();
				// The population value is scaled by sqrt(n/(n-1)) to give the sample standard
				// deviation. For n = 4 the factor is sqrt(4/3), about 1.1547.
				return new TimeSpan((long)(standardDeviation.Ticks * Math.Sqrt(count / (count - 1.0))));
			}
		}

		/// <summary>Gets the median of the sample data.</summary>
		/// <value>The median of the sample data.</value>
		/// <seealso cref="Mean"/>
		public DateTime Median
		{
			get
			{
				CalculateMedian();
				return median;
			}
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>Gets a utility object with methods that return filters selecting values with
		/// certain properties.</summary>
		/// <value>An instance of the <see cref="DateTimeFilters"/> struct, used to identify values in the
		/// <see cref="DateTimeVariable"/>.</value>
		/// <seealso cref="DateTimeVariable.DateTimeFilters"/>
		public DateTimeFilters Filters
		{
			// Each call builds a new struct over this variable. The filters it returns hold
			// indices into the underlying data, and the current Filter is not applied to them.
			get { return new DateTimeFilters(this); }
		}

		#region Methods for Processing Missing Values

		/// <summary>Performs the specified action on missing values in the <see cref="DateTimeVariable"/>.</summary>
		/// <param name="action">A <see cref="MissingValueAction"/> value specifying the action to take on
		/// missing data.</param>
		/// <seealso cref="MissingValueAction"/>
		public void ProcessMissingValues(MissingValueAction action)
		{
			// DateTime.MinValue is the replacement value for the actions that use one.
			ProcessMissingValues(action, DateTime.MinValue);
		}

		/// <summary>Performs the specified action on missing values in the <see cref="DateTimeVariable"/>.</summary>
		/// <param name="action">A <see cref="MissingValueAction"/> value specifying the action to take on
		/// missing data.</param>
		/// <param name="replacementValue">A value to use as the replacement value for missing values.</param>
		/// <seealso cref="MissingValueAction"/>
		public void ProcessMissingValues(MissingValueAction action, DateTime replacementValue)
		{
			bool flag = false;
			switch (action)
			{
				case MissingValueAction.ReplaceWithValue:
					for (int i = 0; i < data.Length; i++)
					{
						if (IsMissing(i))
						{
							data.SetValue(replacementValue, i);
							flag = true;
						}
					}

					break;
				case MissingValueAction.Fail:
					for (int i = 0; i < data.Length; i++)
					{
						// The first missing entry throws, and the data is left unchanged.
						if (IsMissing(i)) throw new MissingValueException();
					}
					break;
				case MissingValueAction.ReplaceWithPrevious:
					// Entries are filled forward from the last valid value. Missing entries before
					// the first valid value receive replacementValue, so [missing, a, missing]
					// becomes [replacementValue, a, a].
					DateTime lastValue = replacementValue;
					for (int i = 0; i < data.Length; i++)
					{
						DateTime tempValue = data.GetValue(i);
						if (IsMissing(i))
						{
							data.SetValue(lastValue, i);
							flag = true;
						}
						else
						{
							lastValue = tempValue;
						}
					}

					break;
				case MissingValueAction.ReplaceWithNext:
					DateTime nextValue = replacementValue;
					// The walk runs backward, so each missing entry takes the next valid value
					// after it. Trailing missing entries receive replacementValue, so [missing, a,
					// missing] becomes [a, a, replacementValue].
					for (int i = data.Length - 1; i >= 0; i--)
					{
						DateTime tempValue = data.GetValue(i);
						if (IsMissing(i))
						{
							data.SetValue(nextValue, i);
							flag = true;
						}
						else
						{
							nextValue = tempValue;
						}
					}
					break;
				case MissingValueAction.Default:
					DateTime[] components = new DateTime[data.Length];
					int k = 0;
					for (int i = 0; i < data.Length; i++)
					{
						DateTime x = data.GetValue(i);
						if (!IsMissing(i)) components[k++] = x;
						else flag = true;
					}

					// When nothing is missing, the existing data vector is kept as it is.
					if (!flag) break;
					Array.Resize(ref components, k);
					data = new DataVector<DateTime>(components);
					break;
				case MissingValueAction.Ignore: break;
				default: ThrowException.ArgumentOutOfRange("action"); break;
			}

			// Cached statistics are reset only when an entry was actually replaced or removed.
			if (flag) ResetCalculations();
		}

		/// <summary>Performs the specified action on missing values in the <see cref="DateTimeVariable"/>.</summary>
		/// <param name="action">A <see cref="MissingValueAction"/> value specifying the action to take on
		/// missing data.</param>
		/// <seealso cref="MissingValueAction"/>
		[Obsolete("Use the ProcessMissingValues method instead.")]
		public void ReplaceMissingValues(MissingValueAction action)
		{
			ProcessMissingValues(action, DateTime.MinValue);
		}

		/// <summary>Performs the specified action on missing values in the <see cref="DateTimeVariable"/>.</summary>
		/// <param name="action">A <see cref="MissingValueAction"/> value specifying the action to take on
		/// missing data.</param>
		/// <param name="replacementValue">A value to use as the replacement value for missing values.</param>
		/// <seealso cref="MissingValueAction"/>
		[Obsolete("Use the ProcessMissingValues method instead.")]
		public void ReplaceMissingValues(MissingValueAction action, DateTime replacementValue)
		{
			ProcessMissingValues(action, replacementValue);
		}
		#endregion

		/// <summary>Returns a value indicating if the value at the specified index is missing.</summary>
		/// <param name="index">The index of the value to check.</param>
		/// <returns><see langword="true"/> if the value at the specified index is missing; otherwise
		/// <see langword="false"/>.</returns>
		/// <seealso cref="MissingValueAction"/>
		public override bool IsMissing(int index)
		{
			if (index < 0 || index >= data.Length)
				ThrowException.ArgumentOutOfRange("index");

			// The index refers to the underlying data, not the filtered view.
			return data.GetValue(index) == this.missingValue;
		}

		// this is used for sorting.
		internal bool IsMissing(DateTime x)
		{
			return x == this.missingValue;
		}

		/// <summary>Returns an enumerator that iterates through a collection.</summary>
		/// <returns>Always <see langword="null"/>.</returns>
		public override IEnumerator GetEnumerator()
		{
			return null;
		}

		/// <summary>Returns the unfiltered value of the variable at the specified index.</summary>
		/// <param name="index">The index of the vector element to get.</param>
		/// <returns>The <see cref="DateTime"/> of the vector element at the given index.</returns>
		public override object GetValueUnfiltered(int index)
		{
			return data[index];
		}

		/// <summary>Sets the unfiltered value of the variable at the specified index.</summary>
		/// <param name="index">The index of the vector element to set.</param>
		/// <param name="value">The <see cref="DateTime"/> value to set at the given index.</param>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="index"/>
		/// is outside of the bounds of the vector.</exception>
		public override void SetValueUnfiltered(object value, int index)
		{
			data[index] = (DateTime)value;
			ResetCalculations();
		}

		/// <summary>Creates a new <see cref="DateTimeVariable"/> that is a deep copy of
		/// the current instance.</summary>
		/// <returns>Returns a a new <see cref="DateTimeVariable"/> that is a deep copy of the current instance.</returns>
		/// <remarks>Cloning a read-only <see cref="DateTimeVariable"/> object returns a read-write object.</remarks>
		public override Variable Clone()
		{
            // Only the entries selected by the current filter are copied into a new vector, so the
            // clone starts without a filter. It keeps the name, the missing marker and the
            // Aggregator.
            return new DateTimeVariable(this, new DataVector<DateTime>(data.GetComponents(Filter)));
		}

		/// <summary>Creates a new <see cref="DateTimeVariable"/> that is a view of
		/// the current instance subject to the specified filter.</summary>
		/// <param name="filter">The <see cref="Filter"/> to apply to the view.</param>
		/// <returns>Returns a a new <see cref="DateTimeVariable"/> that is a view of
		/// the current instance subject to the specified filter.</returns>
		public override Variable CreateView(Filter filter)
		{
			if (filter == null) ThrowException.ArgumentNull("filter");

            // A view of a view intersects both filters, so the new view only exposes entries the
            // current view already selects.
            if (Filter != null)
				filter = Filter.Intersection(filter, Filter);

            var newVariable = new DateTimeVariable(this, data);
            newVariable.Filter = filter;
            return newVariable;
		}

		/// <summary>Returns the contents of the <see cref="DateTimeVariable"/> as an array.</summary>
		/// <returns>An array of <see cref="DateTime"/> containing the contents
		/// of the <see cref="DateTimeVariable"/>.</returns>
		public override Array ToArray()
		{
			return data.GetComponents();
		}

		/// <summary>Returns a <see cref="CategoricalVariable"/> corresponding to the values of
		/// the current variable.</summary>
		/// <returns>A <see cref=" CategoricalVariable"/>.</returns>
		/// <seealso cref="ToCategoricalVariable(DateTimeScale)"/>
		public override CategoricalVariable ToCategoricalVariable()
		{
			return new CategoricalVariable(this.data.GetComponents());
		}

		/// <summary>Returns a <see cref="CategoricalVariable"/> corresponding to the values of
		/// the current variable, classified according to a the specified scale.</summary>
		/// <returns>A <see cref=" CategoricalVariable"/> classified according to the provided scale.</returns>
		public CategoricalVariable ToCategoricalVariable(DateTimeScale scale)
		{
			if (scale == null) ThrowException.ArgumentNull("scale");

			return new CategoricalVariable(scale, scale.Map(this.data.GetComponents()));
		}

		/// <summary>Compares the specified elements.</summary>
		/// <param name="x">The index of the first element to compare.</param>
		/// <param name="y">The index of the second element to compare.</param>
		/// <returns>An <see cref="int"/> indicating the order of the two elements:
		/// <c>-1</c> indicates that the first element precedes the second in the sort order,
		/// <c>0</c> indicates no sort order preference, and <c>1</c> indicates that
		/// the second element precedes the first in the sort order.</returns>
		public override int Compare(int x, int y)
		{
			// Missing elements are ordered before everything else and are equal to each other.
			if (IsMissing(x)) return IsMissing(y) ? 0 : -1; // missing values always go on top.
			if (IsMissing(y)) return 1;

			// This code omits extensive argument checking comparison methods
			// because it is made not to be invoked from user code.
			DateTime dx = this.data[x];
			DateTime dy = this.data[y];

			if (dx < dy) return -1;
			if (dx == dy) return 0;
			return 1;
		}

		/// <summary>Gets a value indicating that the elements of the
		/// <see cref="DateTimeVariable"/> are ordered.</summary>
		/// <value><see langword="true"/> because the elements in
		/// the <see cref="DateTimeVariable"/> are ordered.</value>
		public override bool IsSortable
		{
			get { return true; }
		}

		/// <summary>Gets the number of missing values stored by the <see cref="DateTimeVariable"/>.</summary>
		/// <value>The number of missing values stored by the <see cref="DateTimeVariable"/>.</value>
		public override int CountMissing
		{
			get
			{
				CalculateBasicStatistics();
				// The number of missing entries is the length minus the number of valid
				// observations from the basic statistics pass.
				return this.Length - this.count;
			}
		}

		/// <summary>Gets the number of observations with valid responses in the <see cref="DateTimeVariable"/>.</summary>
		/// <value>The number of observations with valid responses in the <see cref="DateTimeVariable"/>.</value>
		public override int CountValid
		{
			get
			{
				CalculateBasicStatistics();
				return this.count;
			}
		}


		#region IList<DateTime> implementation

		/// <summary>Copies the contents of the <see cref="DateTimeVariable"/> to a <see cref="DateTime"/>
		/// array.</summary>
		/// <param name="array">The destination <see cref="DateTime"/> array.</param>
		/// <remarks>Equivalent to the <see cref="DateTimeVariable.ToArray"/> method, which may be easier,
		/// but not compatible with the <see cref="IList{DateTime}"/> interface. Unlike ToArray, this method
		/// does not return an array, but fills the existing array.</remarks>
		public void CopyTo(DateTime[] array)
		{
			if (array == null) ThrowException.ArgumentNull("array");

			if (array.Length < Length) throw new DimensionMismatchException();
			for (int i = 0; i < data.Length; i++)
				array[i] = data.GetValue(i);
		}

		/// <summary>Copies the contents of the <see cref="DateTimeVariable"/> to a <see cref="DateTime"/>
		/// array, starting at the provided index in the array.</summary>
		/// <param name="array">The destination <see cref="DateTime"/> array.</param>
		/// <param name="arrayIndex">The index in the <see paramref="array"/> at which to start writing.</param>
		/// <remarks>Equivalent to the <see cref="DateTimeVariable.ToArray"/> method, which may be easier,
		/// but not compatible with the <see cref="IList{DateTime}"/> interface. Unlike ToArray, this method
		/// does not return an array, but fills the existing array.</remarks>
		public void CopyTo(DateTime[] array, int arrayIndex)
		{
			if (array == null) ThrowException.ArgumentNull("array");

			if (arrayIndex < 0) ThrowException.ArgumentOutOfRange("arrayIndex");
			if (array.Length < Length)
				throw new ArgumentException(Resources.GetString("cpyNoSpace"));
			for (int i = 0; i < data.Length; i++)
				array[i + arrayIndex] = data.GetValue(i);
		}

		/// <summary>Removes the element at the specified index.</summary>
		/// <param name="index">The index of element to remove.</param>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="index"/> is
		/// outside of the bounds of the vector.</exception>
		/// <exception cref="NotSupportedException">Collection has a fixed size.</exception>
		public override void RemoveAt(int index)
		{
			if (!CanAddRemove)
				throw Variable.NotWhenInCollectionException();

			if(index < 0 || index >= data.Length)
				ThrowException.ArgumentOutOfRange("index");

			data.RemoveAt(index);
			ResetCalculations();
		}

		/// <summary>Removes all elements from the <see cref="DateTimeVariable"/>.</summary>
		/// <exception cref="NotSupportedException">Collection has a fixed size.</exception>

		public override void Clear()
		{
			if (!CanAddRemove)
				throw Variable.NotWhenInCollectionException();

			this.data.Clear();
			this.ResetCalculations();
		}

		/// <summary>Inserts an item at the specified index.</summary>
		/// <param name="index">The index at which to insert the item.</param>
		/// <param name="value">The value to insert.</param>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="index"/> is
		/// outside of the bounds of the vector.</exception>
		/// <exception cref="NotSupportedException">Collection is read-only or has a fixed size.</exception>
		/// <remarks>Parameter <paramref name="value"/> is converted to <see cref="DateTime"/> with
		/// the current culture.</remarks>
		public override void Insert(int index, object value)
		{
			this.Insert(index, Convert.ToDateTime(value, CultureInfo.CurrentCulture));
		}

		/// <summary>Inserts an item at the specified index.</summary>
		/// <param name="index">The index at which to insert the item.</param>
		/// <param name="item">The value to add.</param>
		/// <exception cref="NotSupportedException">Collection is read-only or has a fixed size.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="index"/> is not
		/// within the bounds of the vector.</exception>
		public void Insert(int index, DateTime item)
		{
			if (!CanAddRemove)
				throw Variable.NotWhenInCollectionException();

			// An index equal to the length is allowed and appends at the end.
			if (index < 0 || index > data.Length)
				ThrowException.ArgumentOutOfRange("index");

			data.Insert(index, item);
			ResetCalculations();
		}

		/// <summary>Adds an item to the <see cref="DateTimeVariable"/>.</summary>
		/// <param name="item">The <see cref="DateTime"/> to add.</param>
		/// <exception cref="NotSupportedException">Collection is read-only or has a fixed size.</exception>
		public void Add(DateTime item)
		{
			if (!CanAddRemove)
				throw Variable.NotWhenInCollectionException();

			data.Add(item);
			this.ResetCalculations();
		}

		/// <summary>Determines whether the vector contains a specific value.</summary>
		/// <param name="item">The <see cref="DateTime"/> to locate in the <see cref="DateTimeVariable"/>.</param>
		/// <returns><see langword="true"/> if the 
		/// <see cref="DateTimeVariable"/> contains a specific value; otherwise,
		/// <see langword="false"/>.</returns>
		public bool Contains(DateTime item)
		{
			return this.data.Contains(item);
		}

		/// <summary>Returns the index of the first occurrence of the specified
		/// item in the <see cref="DateTimeVariable"/>.</summary>
		/// <param name="item">The <see cref="DateTime"/> to locate.</param>
		/// <returns>The index of the first occurrence of <paramref name="item"/>
		/// in the vector, or <c>-1</c> if <paramref name="item"/> cannot be
		/// found.</returns>
		public int IndexOf(DateTime item)
		{
			return data.IndexOf(item, Filter);
		}

		/// <summary>Removes the first occurrence of the specified item from
		/// the <see cref="DateTimeVariable"/>.</summary>
		/// <param name="item">The <see cref="DateTime"/> to remove.</param>
		/// <returns><see langword="true"/> if <paramref name="item"/> was successfully removed
		/// from the <see cref="DateTimeVariable"/>; otherwise, <see langword="false"/>.
		/// This method also returns <see langword="false"/> if <paramref name="item"/> 
		/// is not found in the <see cref="DateTimeVariable"/>.</returns>
		/// <exception cref="NotSupportedException">Collection is read-only or has a fixed size.</exception>
		public bool Remove(DateTime item)
		{
			if (!CanAddRemove)
				throw Variable.NotWhenInCollectionException();

			bool b = data.Remove(item);
			if(b) this.ResetCalculations();
			return b;
		}

		/// <summary>Removes all occurrences of the specified item from the
		/// <see cref="DateTimeVariable"/>.</summary>
		/// <param name="item">The <see cref="DateTime"/> to remove.</param>
		/// <returns>The number of items removed.</returns>
		/// <exception cref="NotSupportedException">Collection is read-only or has a fixed size.</exception>
		public int RemoveAll(DateTime item)
		{
			if (!CanAddRemove)
				throw Variable.NotWhenInCollectionException();

			int i = data.RemoveAll(item);
			if (i > 0) this.ResetCalculations();
			return i;
		}

		int ICollection<DateTime>.Count
		{
			// Count reports the filtered length.
			get { return Length; }
		}

		bool ICollection<DateTime>.IsReadOnly
		{
			get { return false; }
		}

		IEnumerator<DateTime> IEnumerable<DateTime>.GetEnumerator()
		{
			return data.GetEnumerator();
		}

		#endregion

		/// <summary>Utility structure that contains methods that return filters selecting values with certain
		/// properties.</summary>
		/// <remarks>Instances of this class are returned by the <see cref="DateTimeVariable.Filters"/>
		/// property.</remarks>
		public struct DateTimeFilters
		{
			private DateTimeVariable variable;

			internal DateTimeFilters(DateTimeVariable variable)
			{
				this.variable = variable;
			}

			// With value

			/// <summary>Returns a filter for the data that selects values less than
			/// the specified value.</summary>
			/// <param name="value">The value against which to compare all values in the data.</param>
			/// <returns>A <see cref="Filter"/> that selects values less than the specified value.</returns>
			public Filter LessThan(DateTime value)
			{
				DataVector<DateTime> dv = variable.data;
				// The index array is sized for the case where every entry matches. Filter receives
				// count, so unused trailing slots are ignored.
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					// Missing entries are skipped, so the marker value never satisfies a
					// comparison.
					if (variable.IsMissing(x)) continue;
					if (x < value) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter for the data that selects values less than or
			/// equal to the specified value.</summary>
			/// <param name="value">The value against which to compare all values in the data.</param>
			/// <returns>A <see cref="Filter"/> that selects values less than or equal to the
			/// specified value.</returns>
			public Filter LessThanOrEqualTo(DateTime value)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					if (x <= value) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter for the data that selects values greater than
			/// the specified value.</summary>
			/// <param name="value">The value against which to compare all values in the data.</param>
			/// <returns>A <see cref="Filter"/> that selects values greater than the
			/// specified value.</returns>
			public Filter GreaterThan(DateTime value)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					if (x > value) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter for the data that selects values greater than or
			/// equal to the specified value.</summary>
			/// <param name="value">The value against which to compare all values in the data.</param>
			/// <returns>A <see cref="Filter"/> that selects values greater than or
			/// equal to the specified value.</returns>
			public Filter GreaterThanOrEqualTo(DateTime value)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					if (x >= value) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter for the data that selects values between, and
			/// inclusive of, the specified values.</summary>
			/// <param name="lowerBound">The lower bound of the range of selected values.</param>
			/// <param name="upperBound">The upper bound of the range of selected values.</param>
			/// <returns>A <see cref="Filter"/> that selects values between the specified bounds.</returns>
			/// <remarks>If the lower bound is greater than the upper bound, the resulting
			/// filter will be empty.</remarks>
			public Filter Between(DateTime lowerBound, DateTime upperBound)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					if (lowerBound <= x && x <= upperBound) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter for the data that selects values that lie outside of the
			/// range between, and inclusive of, the specified values.</summary>
			/// <param name="lowerBound">The lower bound of the range of excluded values.</param>
			/// <param name="upperBound">The upper bound of the range of excluded values.</param>
			/// <returns>A <see cref="Filter"/> that selects values outside of the specified bounds.</returns>
			public Filter NotBetween(DateTime lowerBound, DateTime upperBound)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					if (x < lowerBound || x > upperBound) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values equal to the specified value.</summary>
			/// <param name="value">The value to match.</param>
			/// <returns>A <see cref="Filter"/> that selects values equal to the specified value.</returns>
			public Filter EqualTo(DateTime value)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					if (x == value) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values equal, with the specified tolerance,
			/// to the specified value.</summary>
			/// <param name="value">The value to match.</param>
			/// <param name="tolerance">The tolerance to allow.</param>
			/// <returns>A <see cref="Filter"/> that selects values equal, with the specified
			/// tolerance, to the specified value.</returns>
			public Filter EqualTo(DateTime value, TimeSpan tolerance)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					TimeSpan ts = x - value;
					// An entry is selected when |x - value| <= tolerance. With value 12:00 and a
					// tolerance of one hour, entries from 11:00 to 13:00 inclusive are selected.
					if (ts <= tolerance && ts + tolerance >= TimeSpan.Zero) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values not equal to the specified value.</summary>
			/// <param name="value">The value to match.</param>
			/// <returns>A <see cref="Filter"/> that selects values not equal to the specified value.</returns>
			public Filter NotEqualTo(DateTime value)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					if (x != value) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values not equal, with the specified tolerance,
			/// to the specified value.</summary>
			/// <param name="value">The value to match.</param>
			/// <param name="tolerance">The tolerance to allow.</param>
			/// <returns>A <see cref="Filter"/> that selects values not equal, with the specified
			/// tolerance, to the specified value.</returns>
			public Filter NotEqualTo(DateTime value, TimeSpan tolerance)
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					TimeSpan ts = x - value;
					// An entry is selected when it lies strictly outside the window value ±
					// tolerance.
					if (ts > tolerance || ts + tolerance < TimeSpan.Zero) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			// With another variable

			/// <summary>Returns a filter that selects values pairwise less than the corresponding value in
			/// the specified <see cref="DateTimeVariable"/>.</summary>
			/// <param name="variable">The <see cref="DateTimeVariable"/> against which to compare values in the
			/// current variable.</param>
			/// <returns>A <see cref="Filter"/> that selects values less than the
			/// corresponding value in the specified <see cref="DateTimeVariable"/>.</returns>
			public Filter LessThan(DateTimeVariable variable)
			{
				DataVector<DateTime> dv = this.variable.data;
				if (variable == null) ThrowException.ArgumentNull("variable");

				// Pairwise filters require both variables to have the same length. The other
				// variable is read through its indexer, which applies its own filter.
				if (variable.Length != dv.length) throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (this.variable.IsMissing(x)) continue;
					// A pair is skipped when either side is missing.
					DateTime y = variable[i];
					if (variable.IsMissing(y)) continue;
					if (x < y) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values pairwise less than or
			/// equal to the corresponding value in
			/// the specified <see cref="DateTimeVariable"/>.</summary>
			/// <param name="variable">The <see cref="DateTimeVariable"/> against which to compare values in the
			/// current variable.</param>
			/// <returns>A <see cref="Filter"/> that selects values less than or
			/// equal to the corresponding value in the specified <see cref="DateTimeVariable"/>.</returns>
			public Filter LessThanOrEqualTo(DateTimeVariable variable)
			{
				DataVector<DateTime> dv = this.variable.data;
				if (variable == null) ThrowException.ArgumentNull("variable");

				if (variable.Length != dv.length) throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (this.variable.IsMissing(x)) continue;
					if (x <= variable[i]) indices[count++] = i;
				}

				return new Filter(count, indices);
			}


			/// <summary>Returns a filter that selects values pairwise greater than the corresponding value in
			/// the specified <see cref="DateTimeVariable"/>.</summary>
			/// <param name="variable">The <see cref="DateTimeVariable"/> against which to compare values in the
			/// current variable.</param>
			/// <returns>A <see cref="Filter"/> that selects values greater than the
			/// corresponding value in the specified <see cref="DateTimeVariable"/>.</returns>
			public Filter GreaterThan(DateTimeVariable variable)
			{
				DataVector<DateTime> dv = this.variable.data;
				if (variable == null) ThrowException.ArgumentNull("variable");

				if (variable.Length != dv.length) throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (this.variable.IsMissing(x)) continue;
					DateTime y = variable[i];
					if (variable.IsMissing(y)) continue;
					if (x > y) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values pairwise greater than or
			/// equal to the corresponding value in
			/// the specified <see cref="DateTimeVariable"/>.</summary>
			/// <param name="variable">The <see cref="DateTimeVariable"/> against which to compare values in the
			/// current variable.</param>
			/// <returns>A <see cref="Filter"/> that selects values greater than or
			/// equal to the corresponding value in the specified <see cref="DateTimeVariable"/>.</returns>
			public Filter GreaterThanOrEqualTo(DateTimeVariable variable)
			{
				DataVector<DateTime> dv = this.variable.data;
				if (variable == null) ThrowException.ArgumentNull("variable");

				if (variable.Length != dv.length) throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (this.variable.IsMissing(x)) continue;
					DateTime y = variable[i];
					if (variable.IsMissing(y)) continue;
					if (x >= y) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values pairwise between the corresponding
			/// bounds variables.</summary>
			/// <param name="lowerBound">The variable containing the corresponding lower bound of the range
			/// of selected values.</param>
			/// <param name="upperBound">The variable containing the corresponding upper bound of the range
			/// of selected values.</param>
			/// <returns>A <see cref="Filter"/> that selects values between the corresponding bounds.</returns>
			/// <remarks>If a lower bound is greater than its corresponding upper bound, the
			/// resulting filter will not include the pair.</remarks>
			public Filter Between(DateTimeVariable lowerBound, DateTimeVariable upperBound)
			{
				DataVector<DateTime> dv = variable.data;
				if (lowerBound == null) ThrowException.ArgumentNull("lowerBound");
				if (upperBound == null) ThrowException.ArgumentNull("upperBound");

				if (lowerBound.Length != dv.length)
					throw new DimensionMismatchException(DimensionType.Length, "lowerBound", DimensionType.Length);
				if (upperBound.Length != dv.length)
					throw new DimensionMismatchException(DimensionType.Length, "upperBound", DimensionType.Length);

				int[] indices = new int[dv.length];
				int count = 0;
				for(int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					DateTime low = lowerBound[i];
					if (lowerBound.IsMissing(low)) continue;
					DateTime up = upperBound[i];
					if (upperBound.IsMissing(up)) continue;
					// A pair whose lower bound is greater than its upper bound can never satisfy
					// this test, so it is never selected.
					if (low <= x && x <= up)
						indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values pairwise outside of the range between, and inclusive to, the
			/// values in the provided corresponding bounds variables.</summary>
			/// <param name="lowerBound">The lower bound of the range of excluded values.</param>
			/// <param name="upperBound">The upper bound of the range of excluded values.</param>
			/// <returns>A <see cref="Filter"/> that selects values outside of the corresponding bounds.</returns>
			public Filter NotBetween(DateTimeVariable lowerBound, DateTimeVariable upperBound)
			{
				DataVector<DateTime> dv = variable.data;
				if (lowerBound == null) ThrowException.ArgumentNull("lowerBound");
				if (upperBound == null) ThrowException.ArgumentNull("upperBound");

				if (lowerBound.Length != dv.length)
					throw new DimensionMismatchException(DimensionType.Length, "lowerBound", DimensionType.Length);
				if (upperBound.Length != dv.length)
					throw new DimensionMismatchException(DimensionType.Length, "upperBound", DimensionType.Length);

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					DateTime low = lowerBound[i];
					if (lowerBound.IsMissing(low)) continue;
					DateTime up = upperBound[i];
					if (upperBound.IsMissing(up)) continue;
					// A pair is selected when x is strictly below its lower bound or strictly
					// above its upper bound.
					if (low > x || x > up)
						indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values that are equal, pairwise, to the
			/// values in the specified variable.</summary>
			/// <param name="variable">A variable whose values are used to determine
			/// whether values in the current variable are selected.</param>
			/// <returns>A <see cref="Filter"/> that selects values that are equal, pairwise, to the
			/// values in the specified variable.</returns>
			public Filter EqualTo(DateTimeVariable variable)
			{
				DataVector<DateTime> dv = this.variable.data;
				if (variable == null) ThrowException.ArgumentNull("variable");

				if (variable.Length != dv.length) throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (this.variable.IsMissing(x)) continue;
					DateTime y = variable[i];
					if (variable.IsMissing(y)) continue;
					if (x == y) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values that are equal, within the specified tolerance
			/// and pairwise, to the values in the specified variable.</summary>
			/// <param name="variable">A variable whose values are used to determine
			/// whether values in the current variable are selected.</param>
			/// <param name="tolerance">The tolerance with which to compare values.</param>
			/// <returns>A <see cref="Filter"/> that selects values that are equal, within the specified
			/// tolerance and pairwise, to the values in the specified variable.</returns>
			public Filter EqualTo(DateTimeVariable variable, TimeSpan tolerance)
			{
				DataVector<DateTime> dv = this.variable.data;
				if (variable == null) ThrowException.ArgumentNull("variable");

				if (variable.Length != dv.length) throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);
				// A negative tolerance would make the window empty, so it is rejected.
				if (tolerance < TimeSpan.Zero) ThrowException.ArgumentOutOfRange("tolerance");

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (this.variable.IsMissing(x)) continue;
					DateTime y = variable[i];
					if (variable.IsMissing(y)) continue;
					// The window y - tolerance to y + tolerance is inclusive at both ends.
					if (x >= y - tolerance && x <= y + tolerance) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values that are not equal, pairwise, to the
			/// values in the specified variable.</summary>
			/// <param name="variable">A variable whose values are used to determine
			/// whether values in the current variable are selected.</param>
			/// <returns>A <see cref="Filter"/> that selects values that are not equal, pairwise, to the
			/// values in the specified variable.</returns>
			public Filter NotEqualTo(DateTimeVariable variable)
			{
				DataVector<DateTime> dv = this.variable.data;
				if (variable == null) ThrowException.ArgumentNull("variable");

				if (variable.Length != dv.length) throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (this.variable.IsMissing(x)) continue;
					DateTime y = variable[i];
					if (variable.IsMissing(y)) continue;
					if (x != y) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values that are not equal, within the specified
			/// tolerance, pairwise, to the values in the specified variable.</summary>
			/// <param name="variable">A variable whose values are used to determine
			/// whether values in the current variable are selected.</param>
			/// <param name="tolerance">The tolerance with which to compare values.</param>
			/// <returns>A <see cref="Filter"/> that selects values that are not equal,
			/// within the specified tolerance, pairwise, to the
			/// values in the specified variable.</returns>
			public Filter NotEqualTo(DateTimeVariable variable, TimeSpan tolerance)
			{
				DataVector<DateTime> dv = this.variable.data;
				if (variable == null) ThrowException.ArgumentNull("variable");

				if (variable.Length != dv.length) throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);
				if (tolerance < TimeSpan.Zero) ThrowException.ArgumentOutOfRange("tolerance");

				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (this.variable.IsMissing(x)) continue;
					DateTime y = variable[i];
					if (variable.IsMissing(y)) continue;
					// A pair is selected when x lies strictly outside the window around y.
					if (x < y - tolerance || x > y + tolerance) indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			// Is Missing

			/// <summary>Returns a filter that selects only values that are not missing.</summary>
			/// <returns>A <see cref="Filter"/> that selects only values that are not missing.</returns>
			public Filter NotMissing()
			{
				DataVector<DateTime> dv = variable.data;
				int[] indices = new int[dv.length];
				int count = 0;
				for (int i = 0; i < dv.length; i++)
				{
					DateTime x = dv[i];
					if (variable.IsMissing(x)) continue;
					indices[count++] = i;
				}

				return new Filter(count, indices);
			}

			/// <summary>Returns a filter that selects values matching the specified predicate.</summary>
			/// <returns>A <see cref="Filter"/> that selects values matching the specified predicate.</returns>
			public Filter Find(Predicate<DateTime> predicate)
			{
				if (predicate == null)
					ThrowException.ArgumentNull("predicate");

				DataVector<DateTime> data = variable.data;
				int[] indices = new int[data.length];
				int count = 0;
				for (int i = 0; i < data.Length; i++)
				{
					// The predicate sees every entry, including entries equal to the missing
					// marker.
					if (predicate(data[i]))
						indices[count++] = i;
				}

				return new Filter(count, indices);
			}
		}
	}
	#endregion
}
