#if !PocketPC && !Smartphone && !SILVERLIGHT

// Provides static members for the common aggregators
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading;

using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
#endregion
namespace Extreme.Collections
{
	/// <summary>
	/// Provides static members for the most common aggregators.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1052:StaticHolderTypesShouldBeSealed", Justification = "Auto-generated")]
	public static class Aggregators
	{
#region Built-in aggregators

		static Aggregator2Group<double> covariance;
		/// <summary>
		/// Gets an <see cref="Aggregator2Group{T}"/> that can be used to compute the covariance of paired values.
		/// </summary>
		public static Aggregator2Group<double> Covariance
		{
			get
			{
				if (object.ReferenceEquals(covariance, null))
					Interlocked.CompareExchange(ref covariance, new CovarianceGroup(), null);
				return covariance;
			}
		}

		static Aggregator2Group<double> correlation;
		/// <summary>
		/// Gets an <see cref="Aggregator2Group{T}"/> that can be used to compute the correlation coefficient between paired values.
		/// </summary>
		public static Aggregator2Group<double> Correlation
		{
			get
			{
				if (object.ReferenceEquals(correlation, null))
					Interlocked.CompareExchange(ref correlation, new CorrelationGroup(), null);
				return correlation;
			}
		}

		static AggregatorGroup<double> count;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to count the number of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup<double> Count
		{
			get
			{
				if (object.ReferenceEquals(count, null))
					Interlocked.CompareExchange(ref count, new CountGroup(), null);
				return count;
			}
		}

		static AggregatorGroup first;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the first value in an aggregation group.
		/// </summary>
		/// <value>The first value in the aggregation group.</value>
		public static AggregatorGroup First
		{
			get
			{
				if (object.ReferenceEquals(first, null))
					Interlocked.CompareExchange(ref first, new FirstGroup(), null);
				return first;
			}
		}

		static AggregatorGroup<double> kurtosis;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the kurtosis of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup<double> Kurtosis
		{
			get
			{
				if (object.ReferenceEquals(kurtosis, null))
					Interlocked.CompareExchange(ref kurtosis, new KurtosisGroup(), null);
				return kurtosis;
			}
		}

		static AggregatorGroup last;
		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the last value in an aggregation group.
		/// </summary>
		/// <value>The last aggregator.</value>
		public static AggregatorGroup Last
		{
			get
			{
				if (object.ReferenceEquals(last, null))
					Interlocked.CompareExchange(ref last, new LastGroup(), null);
				return last;
			}
		}

		static AggregatorGroup max;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the maximum of a collection of values.
		/// </summary>
		/// <value>The maximum aggregator.</value>
		public static AggregatorGroup Max
		{
			get
			{
				if (object.ReferenceEquals(max, null))
					Interlocked.CompareExchange(ref max, new MaxGroup(), null);
				return max;
			}
		}

		static AggregatorGroup<double> mean;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the mean of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup<double> Mean
		{
			get
			{
				if (object.ReferenceEquals(mean, null))
					Interlocked.CompareExchange(ref mean, new MeanGroup(), null);
				return mean;
			}
		}

		static AggregatorGroup min;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to comput the minimum of a collection of values.
		/// </summary>
		/// <value>The minimum aggregator.</value>
		public static AggregatorGroup Min
		{
			get
			{
				if (object.ReferenceEquals(min, null))
					Interlocked.CompareExchange(ref min, new MinGroup(), null);
				return min;
			}
		}

		static AggregatorGroup median;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the median of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup Median
		{
			get
			{
				if (object.ReferenceEquals(median, null))
					Interlocked.CompareExchange(ref median, new QuantileGroup(0.5), null);
				return median;
			}
		}

		static AggregatorGroup firstQuartile;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the first quartile of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup FirstQuartile
		{
			get
			{
				if (object.ReferenceEquals(firstQuartile, null))
					Interlocked.CompareExchange(ref firstQuartile, new QuantileGroup(0.25), null);
				return firstQuartile;
			}
		}

		static AggregatorGroup thirdQuartile;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the third quartile of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup ThirdQuartile
		{
			get
			{
				if (object.ReferenceEquals(thirdQuartile, null))
					Interlocked.CompareExchange(ref thirdQuartile, new QuantileGroup(0.75), null);
				return thirdQuartile;
			}
		}

		/// <summary>
		/// Returns an <see cref="AggregatorGroup{T}"/> that can be used to compute a quantile with a specified probability.
		/// </summary>
		/// <param name="probability">The probability of the quantile.</param>
		public static AggregatorGroup Quantile(double probability)
		{
			return new QuantileGroup(probability);
		}

		/// <summary>
		/// Returns an <see cref="AggregatorGroup"/> that can be used to skip a number of values and return the following value.
		/// </summary>
		/// <param name="count">The number of values to skip.</param>
		public static AggregatorGroup Skip(int count)
		{
			if (count < 0)
				throw new ArgumentOutOfRangeException("count");
			return new SkipAggregatorGroup(count);
		}

		static AggregatorGroup<double> skewness;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the skewness of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup<double> Skewness
		{
			get
			{
				if (object.ReferenceEquals(skewness, null))
					Interlocked.CompareExchange(ref skewness, new SkewnessGroup(), null);
				return skewness;
			}
		}

		static AggregatorGroup<double> sum;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the sum over the values in an aggregation group.
		/// </summary>
		public static AggregatorGroup<double> Sum
		{
			get
			{
				if (object.ReferenceEquals(sum, null))
					Interlocked.CompareExchange(ref sum, new SumGroup(), null);
				return sum;
			}
		}

		static AggregatorGroup<double> variance;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the variance of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup<double> Variance
		{
			get
			{
				if (object.ReferenceEquals(variance, null))
					Interlocked.CompareExchange(ref variance, new VarianceGroup(), null);
				return variance;
			}
		}

		static AggregatorGroup<double> stdev;

		/// <summary>
		/// Gets an <see cref="AggregatorGroup{T}"/> that can be used to compute the standard deviation of values in an aggregation group.
		/// </summary>
		public static AggregatorGroup<double> StandardDeviation
		{
			get
			{
				if (object.ReferenceEquals(stdev, null))
					Interlocked.CompareExchange(ref stdev, new StandardDeviationGroup(), null);
				return stdev;
			}
		}

		// Weighted variances

		static Aggregator2Group<double> weightedAverage;

		/// <summary>
		/// Gets an <see cref="Aggregator2Group{T}"/> that can be used to compute weighted averages.
		/// </summary>
		public static Aggregator2Group<double> WeightedMean
		{
			get
			{
				if (object.ReferenceEquals(weightedAverage, null))
					Interlocked.CompareExchange(ref weightedAverage, new WeightedMeanGroup(), null);
				return weightedAverage;
			}
		}

		static Aggregator2Group<double> weightedVariance;

		/// <summary>
		/// Gets an <see cref="Aggregator2Group{T}"/> that can be used to compute weighted variances.
		/// </summary>
		public static Aggregator2Group<double> WeightedVariance
		{
			get
			{
				if (object.ReferenceEquals(weightedVariance, null))
					Interlocked.CompareExchange(ref weightedVariance, new WeightedVarianceGroup(), null);
				return weightedVariance;
			}
		}

		static Aggregator2Group<double> weightedStdev;

		/// <summary>
		/// Gets an <see cref="Aggregator2Group{T}"/> that can be used to compute weighted standard deviations.
		/// </summary>
		public static Aggregator2Group<double> WeightedStandardDeviation
		{
			get
			{
				if (object.ReferenceEquals(weightedStdev, null))
					Interlocked.CompareExchange(ref weightedStdev, new WeightedStandardDeviationGroup(), null);
				return weightedStdev;
			}
		}
		#endregion




		/// <summary>
		/// Creates a single-vector aggregator based on a specified function.
		/// </summary>
		/// <param name="f">The function to use to compute the aggregate.</param>
		/// <typeparam name="T">The type of the result.</typeparam>
		/// <typeparam name="U">The type of the elements of the vector to aggregate.</typeparam>
		public static AggregatorGroup<T> Create<U, T>(Func<Vector<U>, T> f)
		{
			return new AggregatorGroup<T>.DelegateAggregatorGroup<U>(f);
		}

		/// <summary>
		/// Creates a dual-vector aggregator based on a specified function.
		/// </summary>
		/// <param name="f">The function to use to compute the aggregate.</param>
		/// <typeparam name="T">The type of the result.</typeparam>
		/// <typeparam name="U">The type of the elements of the vector to aggregate.</typeparam>
		public static Aggregator2Group<T> Create<U, T>(Func<Vector<U>, Vector<U>, T> f)
		{
			return new Aggregator2Group<T>.Delegate2AggregatorGroup<U>(f);
		}




		#region Correlation aggregators

		sealed class CorrelationGroup : Aggregator2Group<double>
		{
			public CorrelationGroup() : base("Correlation") {}

            protected override bool TrySpecialize(Type type, out IAggregator2<double> aggregator)
			{
				Type AggregatorType;
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Double:
						aggregator = new Accumulator2Aggregator<double, double, Accumulators.CorrelationAccumulator>();
						break;
					case TypeCode.Int32:
						aggregator = new Accumulator2Aggregator<int, double, Int32PairAccumulator<double, Accumulators.CorrelationAccumulator>>();
						break;
					case TypeCode.Single:
						aggregator = new Accumulator2Aggregator<float, double, SinglePairAccumulator<double, Accumulators.CorrelationAccumulator>>();
						break;
					case TypeCode.Decimal:
						aggregator = new Accumulator2Aggregator<decimal, double, Accumulators.DecimalCorrelationAccumulator>();
						break;
					default:
						AggregatorType = typeof(Accumulators.CorrelationAccumulator<>).MakeGenericType(type);
						Type CorrelationType = typeof(Accumulator2Aggregator<,,>).MakeGenericType(type, typeof(double), AggregatorType);
						aggregator = (IAggregator2<double>)Activator.CreateInstance(CorrelationType);
						break;
				}
				return true;
			}
		}
		#endregion

		#region CountAggregator
		class CountGroup : AggregatorGroup<double>
		{
			public CountGroup() : base("Count") {}

			public override bool EmptyGroupsHaveValue
			{
				get { return true; }
			}

			protected override bool TrySpecialize(Type type, out IAggregator<double> aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = new CountAggregator<int>();
						break;
					case TypeCode.Double:
						aggregator = new CountAggregator<double>();
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}
			class CountAggregator<A> : Aggregator<A, double>
			{
				public override bool TryGetAccumulator(bool canRemove, out IAccumulator<A, double> accumulator)
				{
					accumulator = new Accumulator();
					return true;
				}

				public override bool TryAggregate(Vector<A> values, out double result)
				{
					if (values.Attributes.CheckForMissingValues)
					{
						int nMissing = 0;
						A mv = values.MissingValue;
						for (int i = 0; i < values.Length; i++)
						{
							if (values.GetValue(i).Equals(mv))
								nMissing++;
						}
						result = values.Length - nMissing;
					}
					else
						result = values.Length;
					return true;
				}

				public override bool TryAggregate(Vector<A> values, Array1D<int> indexes, int length, out double result)
				{
					if (values.Attributes.CheckForMissingValues)
					{
						int nMissing = 0;
						var missingValue = values.MissingValue;
						for (int i = 0; i < length; i++)
						{
							var value = values.GetValue(indexes[i]);
							if (value.Equals(missingValue))
								nMissing++;
						}
						result = length - nMissing;
					}
					else
						result = length;
					return true;
				}

				public override bool TryAggregate(Vector<A> values, int startIndex, int endIndex, out double result)
				{
					if (values.Attributes.CheckForMissingValues)
					{
						int nMissing = 0;
						A mv = values.MissingValue;
						for (int i = startIndex; i <= endIndex; i++)
						{
							if (values.GetValue(i).Equals(mv))
								nMissing++;
						}
						result = endIndex + 1 - startIndex - nMissing;
					}
					else
						result = endIndex + 1 - startIndex;
					return true;
				}

				[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
				public override Vector<double> AggregateInto(Vector<A> values, int[] levels, Vector<double> result)
				{
					var rv = result.SetToZero();
					A mv = values.MissingValue;

					for (int i = 0; i < levels.Length; i++)
					{
						if (!values.GetValue(i).Equals(mv))
						{
							int j = levels[i];
							result.SetValue(result.GetValue(j) + 1, j);
						}
					}
					return result;
				}
                private class Accumulator : IAccumulator<A, double>
				{
					double currentValue;

					public void Reset()
					{
						currentValue = 0;
					}

					public double CurrentValue
					{
						get { return currentValue; }
					}

					public void Add(A value)
					{
						currentValue++;
					}

					public void Remove(A value)
					{
						currentValue--;
					}

					public bool HasValue
					{
						get { return true; }
					}
				}
			}
		}
		#endregion

		#region Covariance aggregators

		sealed class CovarianceGroup : Aggregator2Group<double>
		{
			public CovarianceGroup() : base("Covariance") {}

			protected override bool TrySpecialize(Type type, out IAggregator2<double> aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = new Accumulator2Aggregator<int, double, Int32PairAccumulator<double, Accumulators.CovarianceAccumulator>>();
						break;
					case TypeCode.Double:
						aggregator = new Accumulator2Aggregator<double, double, Accumulators.CovarianceAccumulator>();
						break;
					case TypeCode.Single:
						aggregator = new Accumulator2Aggregator<float, double, SinglePairAccumulator<double, Accumulators.CovarianceAccumulator>>();
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}
		}
		#endregion

		#region FirstAggregator
		sealed class FirstGroup : AggregatorGroup
		{
			public FirstGroup() : base("First") { }

            public override bool TrySpecialize(Type type, out IAggregator aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = FirstAggregator<int>.Instance;
						break;
					case TypeCode.Double:
						aggregator = FirstAggregator<double>.Instance;
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}
            private class FirstAggregator<A> : Aggregator<A, A>
			{
                private FirstAggregator() { }

				public static readonly FirstAggregator<A> Instance = new FirstAggregator<A>();

				public override bool TryAggregate(Vector<A> values, out A result)
				{
					result = ElementType<A>.MissingValue;
					if (!values.Attributes.CheckForMissingValues)
					{
						if (values.Length == 0)
						{
							result = values.MissingValue;
							return false;
						}
						else
						{
							result = values.GetValue(0);
							return true;
						}
					}
					else
						return TryAggregate(values, 0, values.Length - 1, out result);
				}

				public override bool TryAggregate(Vector<A> values, Array1D<int> indexes, int length, out A result)
				{
					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = 0; i < length; i++)
						{
							var j = indexes[i];
							if (!values.IsMissing(j))
							{
								result = values.GetValue(j);
								return true;
							}
						}
					}
					else if (length > 0)
					{
						result = values.GetValue(indexes[0]);
						return true;
					}
					result = values.MissingValue;
					return false;
				}

				public override bool TryAggregate(Vector<A> values, int startIndex, int endIndex, out A result)
				{
					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = startIndex; i <= endIndex; i++)
						{
							if (!values.IsMissing(i))
							{
								result = values.GetValue(i);
								return true;
							}
						}
					}
					else if (startIndex <= endIndex)
					{
						result = values.GetValue(startIndex);
						return true;
					}
					result = values.MissingValue;
					return false;
				}

				public override Vector<A> AggregateInto(Vector<A> values, int[] levels, Vector<A> result)
				{
					var mv = values.MissingValue;
					result.SetValue(mv);

					var gotValu = new bool[result.Length];
					int gotCount = 0;

					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = 0; i < levels.Length; i++)
						{
							if (!values.IsMissing(i))
							{
								int j = levels[i];
								if (!gotValu[j])
								{
									result.SetValue(values.GetValue(i), j);
									gotValu[j] = true;
									gotCount++;
									if (gotCount == result.Length)
										break;
								}
							}
						}
					}
					else
					{
						for (int i = 0; i < levels.Length; i++)
						{
							int j = levels[i];
							if (!gotValu[j])
							{
								result.SetValue(values.GetValue(i), j);
								gotValu[j] = true;
								gotCount++;
								if (gotCount == result.Length)
									break;
							}
						}
					}
					return result;
				}
			}
		}
		#endregion

		#region SkewnessAggregator
		sealed class SkewnessGroup : AggregatorGroup<double>
		{
			public SkewnessGroup()
				: base("Variance")
			{
			}

			protected override bool TrySpecialize(Type type, out IAggregator<double> aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = new StateAccumulatorAggregator<int, double, Moments<double>, Int32Accumulator<Moments<double>, Accumulators.MomentAccumulator>>(CreateResult);
						break;
					case TypeCode.Double:
						aggregator = new StateAccumulatorAggregator<double, double, Moments<double>, Accumulators.MomentAccumulator>(CreateResult);
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}

			static double CreateResult(Moments<double> accumulator)
			{
				return accumulator.M3 * Math.Sqrt(accumulator.Count / Elementary.Pow(accumulator.M2, 3));
			}
		}
		#endregion

		#region KurtosisAggregator
		sealed class KurtosisGroup : AggregatorGroup<double>
		{
			public KurtosisGroup()
				: base("Variance")
			{
			}

			protected override bool TrySpecialize(Type type, out IAggregator<double> aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = new StateAccumulatorAggregator<int, double, Moments<double>, Int32Accumulator<Moments<double>, Accumulators.MomentAccumulator>>(CreateResult);
						break;
					case TypeCode.Double:
						aggregator = new StateAccumulatorAggregator<double, double, Moments<double>, Accumulators.MomentAccumulator>(CreateResult);
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}

			static double CreateResult(Moments<double> accumulator)
			{
				return accumulator.Count * accumulator.M4 / (accumulator.M2 * accumulator.M2) - 3;
			}
		}
		#endregion

		#region LastAggregator
		sealed class LastGroup : AggregatorGroup
		{
			public LastGroup() : base("Last") { }

            public override bool TrySpecialize(Type type, out IAggregator aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = LastAggregator<int>.Instance;
						break;
					case TypeCode.Double:
						aggregator = LastAggregator<double>.Instance;
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}
            private class LastAggregator<A> : Aggregator<A, A>
			{
                private LastAggregator() { }

				public static readonly LastAggregator<A> Instance = new LastAggregator<A>();

				public override bool TryAggregate(Vector<A> values, out A result)
				{
					result = ElementType<A>.MissingValue;
					if (!values.Attributes.CheckForMissingValues)
					{
						if (values.Length == 0)
						{
							result = values.MissingValue;
							return false;
						}
						else
						{
							result = values.GetValue(values.Length - 1);
							return true;
						}
					}
					else
						return TryAggregate(values, 0, values.Length - 1, out result);
				}

				public override bool TryAggregate(Vector<A> values, Array1D<int> indexes, int length, out A result)
				{
					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = length - 1; i >= 0; i--)
						{
							int j = indexes[i];
							if (!values.IsMissing(j))
							{
								result = values.GetValue(j);
								return true;
							}
						}
					}
					else if (length > 0)
					{
						result = values.GetValue(indexes[length - 1]);
						return true;
					}
					result = values.MissingValue;
					return false;
				}

				public override bool TryAggregate(Vector<A> values, int startIndex, int endIndex, out A result)
				{
					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = endIndex; i >= startIndex; i--)
						{
							if (!values.IsMissing(i))
							{
								result = values.GetValue(i);
								return true;
							}
						}
					}
					else if (startIndex <= endIndex)
					{
						result = values.GetValue(endIndex);
						return true;
					}
					result = values.MissingValue;
					return false;
				}

				public override Vector<A> AggregateInto(Vector<A> values, int[] levels, Vector<A> result)
				{
					var mv = values.MissingValue;
					result.SetValue(mv);

					var gotValu = new bool[result.Length];
					int gotCount = 0;

					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = levels.Length - 1; i >= 0; i--)
						{
							if (!values.IsMissing(i))
							{
								int j = levels[i];
								if (!gotValu[j])
								{
									result.SetValue(values.GetValue(i), j);
									gotValu[j] = true;
									gotCount++;
									if (gotCount == result.Length)
										break;
								}
							}
						}
					}
					else
					{
						for (int i = levels.Length - 1; i >= 0; i--)
						{
							int j = levels[i];
							if (!gotValu[j])
							{
								result.SetValue(values.GetValue(i), j);
								gotValu[j] = true;
								gotCount++;
								if (gotCount == result.Length)
									break;
							}
						}
					}
					return result;
				}
			}
		}
		#endregion

		#region Max aggregator
		sealed class MaxGroup : AggregatorGroup
		{
			public MaxGroup() : base("Max") { }

			static int Max(int a, int b)
			{
				return Math.Max(a, b);
			}

			static float Max(float a, float b)
			{
				return Math.Max(a, b);
			}

			private class MaxAggregator : Aggregator<double, double>
			{
				[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
				public override Vector<double> AggregateInto(Vector<double> values, int[] levels, Vector<double> result)
				{
					int n = result.Length;
					result.SetValue(double.NaN);
					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = 0; i < levels.Length; i++)
						{
							if (!values.IsMissing(i))
							{
								double a = values[i];
								int j = levels[i];
								result[j] = Elementary.Max(result[j], a);
							}
						}
					}
					else
					{
						for (int i = 0; i < levels.Length; i++)
						{
							double a = values[i];
							int j = levels[i];
							result[j] = Elementary.Max(result[j], a);
						}
					}
					return result;
				}
			}

			private struct Accumulator<A> : IAccumulator<A, A>
			{
				bool hasValue;
				A currentValue;

				public void Reset()
				{
					hasValue = false;
				}

				public A CurrentValue
				{
					get
					{
						if (!hasValue)
							return ElementType<A>.MissingValue;
						else
							return currentValue;
					}
				}

				public void Add(A value)
				{
					if (!hasValue)
					{
						currentValue = value;
						hasValue = true;
					}
					else
						currentValue = Operations<A>.Max(value, currentValue);
				}

				public void Remove(A value)
				{
					throw new NotSupportedException();
				}

				public bool HasValue
				{
					get { return hasValue; }
				}
			}
		}
		#endregion

		#region Mean aggregators
		sealed class MeanGroup : AggregatorGroup<double>
		{
			public MeanGroup() : base("Mean") { }

			protected override bool TrySpecialize(Type type, out IAggregator<double> aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Double:
						aggregator = new MeanAggregator();
						break;
					case TypeCode.Single:
						aggregator = new SingleMeanAggregator();
						break;
					case TypeCode.Int32:
						aggregator = new IntegerMeanAggregator();
						break;
					case TypeCode.Decimal:
						aggregator = new DecimalMeanAggregator();
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}

			private struct MeanAccumulator : IAccumulator<double, double>
			{
				int count;
				double sum;

				public void Reset()
				{
					count = 0;
					sum = 0;
				}

				public double CurrentValue
				{
					get
					{
						return sum / count;
					}
				}

				public void Add(double value)
				{
					count++;
					sum += value;
				}

				public void Remove(double value)
				{
					count--;
					sum -= value;
				}

				public bool HasValue
				{
					get
					{
						return count > 0;
					}
				}
			}

			#region Mean aggregators
			class MeanAggregator : Aggregator<double, double>
			{
				public override bool TryGetAccumulator(bool canRemove, out IAccumulator<double, double> accumulator)
				{
					accumulator = new MeanAccumulator();
					return true;
				}
			}

			class SingleMeanAggregator : Aggregator<float, double>
			{
                [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
                public override bool TryAggregate(Vector<float> values, out double result)
				{
					result = (double)values.Sum() / values.Count;
					return true;
				}
			}

			class IntegerMeanAggregator : Aggregator<int, double>
			{
				public override bool TryGetAccumulator(bool canRemove, out IAccumulator<int, double> accumulator)
				{
					accumulator = new Int32Accumulator<double, MeanAccumulator>();
					return true;
				}

                [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
                public override bool TryAggregate(Vector<int> values, out double result)
				{
					if (values.Attributes.CheckForMissingValues)
						return TryAggregate(values, 0, values.Length - 1, out result);
					else
					{
						result = (double)values.Sum() / values.Length;
						return !double.IsNaN(result);
					}
				}

				public override bool TryAggregate(Vector<int> values, Array1D<int> indexes, int length, out double result)
				{
					// At least one value must be non-missing here:

					int k = 0;
					while (k < length)
					{
						if (!values.IsMissing(indexes[k]))
							break;
						k++;
					}
					if (k == length)
					{
						result = double.NaN;
						return false;
					}

					// Kick off the accumulation:
					int cnt = 1;
					double avg = values[indexes[k++]];
					while (k < length)
					{
						int i = indexes[k];

						if (!values.IsMissing(i))
						{
							cnt++;
							avg += values.GetValue(i);
						}
						k++;
					}
					result = (double)avg / cnt;
					return true;
				}
			}

			class DecimalMeanAggregator : Aggregator<decimal, double>
			{
				public override bool TryGetAccumulator(bool canRemove, out IAccumulator<decimal, double> accumulator)
				{
					accumulator = new DecimalAccumulator<double, MeanAccumulator>();
					return true;
				}

                [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
                public override bool TryAggregate(Vector<decimal> values, out double result)
				{
					if (values.Attributes.CheckForMissingValues)
						return TryAggregate(values, 0, values.Length - 1, out result);
					else
					{
						result = (double)values.Sum() / values.Length;
						return !double.IsNaN(result);
					}
				}

				public override bool TryAggregate(Vector<decimal> values, Array1D<int> indexes, int length, out double result)
				{
					// At least one value must be non-missing here:

					int k = 0;
					while (k < length)
					{
						if (!values.IsMissing(indexes[k]))
							break;
						k++;
					}
					if (k == length)
					{
						result = double.NaN;
						return false;
					}

					// Kick off the accumulation:
					int cnt = 1;
					double avg = (double)values[indexes[k++]];
					while (k < length)
					{
						int i = indexes[k];

						if (!values.IsMissing(i))
						{
							cnt++;
							double value = (double)values.GetValue(i);
							// A recursive formula that is much more
							// accurate than the obvious averaging formula
							avg = (value + (cnt - 1) * avg) / cnt;                             // recursive
						}
						k++;
					}
					result = avg;
					return true;
				}
			}
			#endregion
		}
		#endregion

		#region MinAggregator
		sealed class MinGroup : AggregatorGroup
		{
			public MinGroup() : base("Min") { }

			static int Min(int a, int b)
			{
				return Math.Min(a, b);
			}

			static float Min(float a, float b)
			{
				return Math.Min(a, b);
			}


			private class MinAggregator : Aggregator<double, double>
			{
                [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
                public override Vector<double> AggregateInto(Vector<double> values, int[] levels, Vector<double> result)
				{
					int n = result.Length;
					result.SetValue(double.NaN);

					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = 0; i < levels.Length; i++)
						{
							if (!values.IsMissing(i))
							{
								double a = values[i];
								int j = levels[i];
								result[j] = Elementary.Min(result[j], a);
							}
						}
					}
					else
					{
						for (int i = 0; i < levels.Length; i++)
						{
							double a = values[i];
							int j = levels[i];
							result[j] = Elementary.Min(result[j], a);
						}
					}
					return result;
				}
			}

			private struct Accumulator<A> : IAccumulator<A, A>
			{
				bool hasValue;
				A currentValue;

				public void Reset()
				{
					hasValue = false;
				}

				public A CurrentValue
				{
					get
					{
						if (!hasValue)
							return ElementType<A>.MissingValue;
						else
							return currentValue;
					}
				}

				public void Add(A value)
				{
					if (!hasValue)
					{
						currentValue = value;
						hasValue = true;
					}
					else
						currentValue = Operations<A>.Min(value, currentValue);
				}

				public void Remove(A value)
				{
					throw new NotSupportedException();
				}

				public bool HasValue
				{
					get { return hasValue; }
				}
			}
		}
		#endregion

		#region Median / Quantile
		sealed class QuantileGroup : AggregatorGroup
		{
			double probability;

			public QuantileGroup(double probability) : base("Median")
			{
				this.probability = probability;
			}

			public override bool TrySpecialize(Type type, out IAggregator aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.DateTime:
						aggregator = new DateTimeQuantileAggregator(probability);
						break;
					case TypeCode.Double:
						aggregator = new DoubleQuantileAggregator(probability);
						break;
					case TypeCode.Int32:
						aggregator = new IntegerQuantileAggregator(probability);
						break;
					default:
						aggregator = BuiltInVectorAggregator<double>.Instance;
						return false;
				}
				return true;
			}

			class DoubleQuantileAggregator : Aggregator<double, double>
			{
				double probability;

				public DoubleQuantileAggregator(double probability)
				{
					this.probability = probability;
				}

				public override bool TryAggregate(Vector<double> values, out double result)
				{
					if (values.Length == 0)
					{
						result = double.NaN;
						return false;
					}
					result = QuantileHelper.Quantile((IList<double>)values, probability);
					return true;
				}
			}

			class IntegerQuantileAggregator : Aggregator<int, double>
			{
				double probability;

				public IntegerQuantileAggregator(double probability)
				{
					this.probability = probability;
				}

				public override bool TryAggregate(Vector<int> values, out double result)
				{
					if (values.Length == 0)
					{
						result = double.NaN;
						return false;
					}
					result = QuantileHelper.Quantile((IList<int>)values, probability);
					return true;
				}
			}

			class DateTimeQuantileAggregator : Aggregator<DateTime, DateTime>
			{
				double probability;

				public DateTimeQuantileAggregator(double probability)
				{
					this.probability = probability;
				}
			}
		}
		#endregion

		#region SkipAggregator
		sealed class SkipAggregatorGroup : AggregatorGroup
		{
			int skipCount;

			public SkipAggregatorGroup(int count)
				: base(string.Format("Skip({0})", count))
			{
				skipCount = count;
			}

			public override bool TrySpecialize(Type type, out IAggregator aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = new SkipAggregator<int>(skipCount);
						break;
					case TypeCode.Double:
						aggregator = new SkipAggregator<double>(skipCount);
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}
			class SkipAggregator<A> : Aggregator<A, A>
			{
				int skipCount;

				public SkipAggregator(int count)
				{
					this.skipCount = count;
				}

				public override bool TryAggregate(Vector<A> values, out A result)
				{
					result = ElementType<A>.MissingValue;
					if (!values.Attributes.CheckForMissingValues)
					{
						if (values.Length <= skipCount)
						{
							result = values.MissingValue;
							return false;
						}
						else
						{
							result = values.GetValue(skipCount);
							return true;
						}
					}
					else
						return TryAggregate(values, 0, values.Length - 1, out result);
				}

				public override bool TryAggregate(Vector<A> values, Array1D<int> indexes, int length, out A result)
				{
					int nCount = 0;
					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = 0; i < length; i++)
						{
							var j = indexes[i];
							if (!values.IsMissing(j))
							{
								if (nCount == skipCount)
								{
									result = values.GetValue(j);
									return true;
								}
								else
									nCount++;
							}
						}
					}
					else if (length > skipCount)
					{
						result = values.GetValue(indexes[skipCount]);
						return true;
					}
					result = values.MissingValue;
					return false;
				}

				public override bool TryAggregate(Vector<A> values, int startIndex, int endIndex, out A result)
				{
					if (values.Attributes.CheckForMissingValues)
					{
						int nCount = 0;
						for (int i = startIndex; i <= endIndex; i++)
						{
							if (!values.IsMissing(i))
							{
								if (nCount == skipCount)
								{
									result = values.GetValue(i);
									return true;
								}
								else
									nCount++;
							}
						}
					}
					else if (startIndex + skipCount <= endIndex)
					{
						result = values.GetValue(startIndex + skipCount);
						return true;
					}
					result = values.MissingValue;
					return false;
				}

				public override Vector<A> AggregateInto(Vector<A> values, int[] levels, Vector<A> result)
				{
					var mv = values.MissingValue;
					result.SetValue(mv);

					var nCount = new int[result.Length];
					int nGroups = 0;

					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = 0; i < levels.Length; i++)
						{
							if (!values.IsMissing(i))
							{
								int j = levels[i];
								int jCount = nCount[j];
								if (jCount == skipCount)
								{
									result.SetValue(values.GetValue(i), j);
									nGroups++;
									if (nGroups == result.Length)
										break;
								}
								nCount[j] = jCount + 1;
							}
						}
					}
					else
					{
						for (int i = 0; i < levels.Length; i++)
						{
							int j = levels[i];
							int jCount = nCount[j];
							if (jCount == skipCount)
							{
								result.SetValue(values.GetValue(i), j);
								nGroups++;
								if (nGroups == result.Length)
									break;
							}
							nCount[j] = jCount + 1;
						}
					}
					return result;
				}
			}
		}
		#endregion

		#region SumAggregator
		sealed class SumGroup : AggregatorGroup<double>
		{
			public SumGroup() : base("Sum") { }

			public override bool EmptyGroupsHaveValue
			{
				get { return true; }
			}


			protected override bool TrySpecialize(Type type, out IAggregator<double> aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Double:
						aggregator = new DoubleSumAggregator();
						break;
					case TypeCode.Single:
						aggregator = new SingleSumAggregator();
						break;
					case TypeCode.Int32:
						aggregator = new IntegerSumAggregator();
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}

			private sealed class DoubleSumAggregator : Aggregator<double, double>
			{
				public override bool TryGetAccumulator(bool canRemove, out IAccumulator<double, double> accumulator)
				{
					accumulator = new Accumulator();
					return true;
				}

                [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
                public override bool TryAggregate(Vector<double> values, out double result)
				{
					result = values.Sum();
					return true;
				}

				public override bool TryAggregate(Vector<double> values, Array1D<int> indexes, int length, out double result)
				{
					int i = 0;
					while (i < length)
					{
						if (!values.IsMissing(indexes[i]))
							break;
						i++;
					}
					if (i == length)
						result = 0;
					else
					{
						var val = values[indexes[i++]];
						if (values.Attributes.CheckForMissingValues)
						{
							while (i < length)
							{
								int j = indexes[i];
								if (!values.IsMissing(j))
									val += values.GetValue(j);
								i++;
							}
						}
						else
						{
							while ( i < length)
							{
								int j = indexes[i];
								val += values.GetValue(j);
								i++;
							}
						}
						result = val;
					}
					return true;
				}

				public override bool TryAggregate(Vector<double> values, int startIndex, int endIndex, out double result)
				{
					int i = startIndex;
					while (i <= endIndex)
					{
						if (!values.IsMissing(i))
							break;
						i++;
					}
					if (i > endIndex)
						result = 0;
					else
					{
						var val = values[i++];
						while (i <= endIndex)
						{
							if (!values.IsMissing(i))
								val += values.GetValue(i);
							i++;
						}
						result = val;
					}
					return true;
				}

                [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
                public override Vector<double> AggregateInto(Vector<double> values, int[] levels, Vector<double> result)
				{
					int n = result.Length;
					result.SetToZero();
					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = 0; i < levels.Length; i++)
						{
							if (!values.IsMissing(i))
							{
								double a = values[i];
								int j = levels[i];
								result[j] = result[j] + a;
							}
						}
					}
					else
					{
						for (int i = 0; i < levels.Length; i++)
						{
							double a = values[i];
							int j = levels[i];
							result[j] = result[j] + a;
						}
					}
					return result;
				}

                private class Accumulator : IAccumulator<double, double>
				{
					double currentValue;

					public void Reset()
					{
						currentValue = 0;
					}

					public double CurrentValue
					{
						get { return currentValue; }
					}

					public void Add(double value)
					{
						currentValue += value;
					}

					public void Remove(double value)
					{
						currentValue -= value;
					}

					public bool HasValue
					{
						get { return true; }
					}
				}
			}

			private sealed class SingleSumAggregator : Aggregator<float, double>
			{
				public override bool TryAggregate(Vector<float> values, out double result)
				{
					return TryAggregate(values, 0, values.Length - 1, out result);
				}
			}

			private class IntegerSumAggregator : Aggregator<int, double>
			{
				public override bool TryGetAccumulator(bool canRemove, out IAccumulator<int, double> accumulator)
				{
					accumulator = new CastAccumulator();
					return true;
				}

                [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
                public override bool TryAggregate(Vector<int> values, out double result)
				{
					return TryAggregate(values, 0, values.Length - 1, out result);
				}

				public override bool TryAggregate(Vector<int> values, Array1D<int> indexes, int length, out double result)
				{
					int i = 0;
					while (i < length)
					{
						if (!values.IsMissing(indexes[i]))
							break;
						i++;
					}
					if (i == length)
						result = 0;
					else
					{
						double val = values[indexes[i++]];
						while (i < length)
						{
							int j = indexes[i];
							if (!values.IsMissing(j))
								val += values.GetValue(j);
							i++;
						}
						result = val;
					}
					return true;
				}

				public override bool TryAggregate(Vector<int> values, int startIndex, int endIndex, out double result)
				{
					int i = startIndex;
					while (i <= endIndex)
					{
						if (!values.IsMissing(i))
							break;
						i++;
					}
					if (i > endIndex)
						result = 0;
					else
					{
						double val = values[i++];
						while (i <= endIndex)
						{
							if (!values.IsMissing(i))
								val += values.GetValue(i);
							i++;
						}
						result = val;
					}
					return true;
				}

                [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The argument checks are madein the base class.")]
                public override Vector<double> AggregateInto(Vector<int> values, int[] levels, Vector<double> result)
				{
					int n = result.Length;
					result.SetToZero();
					if (values.Attributes.CheckForMissingValues)
					{
						for (int i = 0; i < levels.Length; i++)
						{
							if (!values.IsMissing(i))
							{
								double a = values[i];
								int j = levels[i];
								result[j] = result[j] + a;
							}
						}
					}
					else
					{
						for (int i = 0; i < levels.Length; i++)
						{
							double a = values[i];
							int j = levels[i];
							result[j] = result[j] + a;
						}
					}
					return result;
				}

                private class CastAccumulator : IAccumulator<int, double>
				{
					double currentValue;

					public void Reset()
					{
						currentValue = 0;
					}

					public double CurrentValue
					{
						get { return currentValue; }
					}

					public void Add(int value)
					{
						currentValue += (double)value;
					}

					public void Remove(int value)
					{
						currentValue -= (double)value;
					}

					public bool HasValue
					{
						get { return true; }
					}
				}
			}
		}
		#endregion

		#region Standard Deviation aggregators
		sealed class StandardDeviationGroup : AggregatorGroup<double>
		{
			public StandardDeviationGroup() : base("Variance") { }

			protected override bool TrySpecialize(Type type, out IAggregator<double> aggregator)
			{
				Type AggregatorType;
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = new AccumulatorAggregator<int, double, Int32Accumulator<double, Accumulators.VarianceAccumulator>>(z => Math.Sqrt(z));
						break;
					case TypeCode.Double:
						aggregator = new AccumulatorAggregator<double, double, Accumulators.VarianceAccumulator>(z => Math.Sqrt(z));
						break;
					case TypeCode.Single:
						aggregator = new AccumulatorAggregator<float, double, SingleAccumulator<double, Accumulators.VarianceAccumulator>>(z => Math.Sqrt(z));
						break;
					case TypeCode.Decimal:
						aggregator = new AccumulatorAggregator<decimal, double, Accumulators.DecimalVarianceAccumulator>(z => Math.Sqrt((double)z));
						break;
					default:
						AggregatorType = typeof(Accumulators.VarianceAccumulator<>).MakeGenericType(type);
						Type squareRootType = typeof(AccumulatorAggregator<,,>).MakeGenericType(type, typeof(double), AggregatorType);
						ParameterExpression param = Expression.Parameter(type, "z");
						MethodCallExpression sqrtCall = Expression.Call(typeof(Math).GetMethod("Sqrt"), Expression.Convert(param, typeof(double)));
						LambdaExpression sqrtLambda = Expression.Lambda(sqrtCall, param);
						aggregator = (IAggregator<double>)Activator.CreateInstance(squareRootType, sqrtLambda.Compile());
						break;
				}
				return true;
			}
		}
		#endregion

		#region Variance aggregators
		sealed class VarianceGroup : AggregatorGroup<double>
		{
			public VarianceGroup()
				: base("Variance")
			{
			}

			protected override bool TrySpecialize(Type type, out IAggregator<double> aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Int32:
						aggregator = new AccumulatorAggregator<int, double, Int32Accumulator<double, Accumulators.VarianceAccumulator>>();
						break;
					case TypeCode.Double:
						aggregator = new AccumulatorAggregator<double, double, Accumulators.VarianceAccumulator>();
						break;
					case TypeCode.Single:
						aggregator = new AccumulatorAggregator<float, double, SingleAccumulator<double, Accumulators.VarianceAccumulator>>();
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}
		}
		#endregion

		#region Weighted variance aggregators
		sealed class WeightedVarianceGroup : Aggregator2Group<double>
		{
			public WeightedVarianceGroup() : base("Weighted variance") {}

			protected override bool TrySpecialize(Type type, out IAggregator2<double> aggregator)
			{
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Double:
						aggregator = new Accumulator2Aggregator<double, double, Accumulators.WeightedVarianceAccumulator>();
						break;
					case TypeCode.Int32:
						aggregator = new Accumulator2Aggregator<int, double, Int32PairAccumulator<double, Accumulators.WeightedVarianceAccumulator>>();
						break;
					case TypeCode.Single:
						aggregator = new Accumulator2Aggregator<float, double, SinglePairAccumulator<double, Accumulators.WeightedVarianceAccumulator>>();
						break;
					default:
						aggregator = null;
						return false;
				}
				return true;
			}
		}
		#endregion

		#region Weighted mean aggregator
		sealed class WeightedMeanGroup : Aggregator2Group<double>
		{
			public WeightedMeanGroup() : base("Weighted variance") { }

			protected override bool TrySpecialize(Type type, out IAggregator2<double> aggregator)
			{
				Type accumulatorType;
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Double:
						aggregator = new Accumulator2Aggregator<double, double, Accumulators.WeightedMeanAccumulator>();
						break;
					case TypeCode.Int32:
						aggregator = new Accumulator2Aggregator<int, double, Int32PairAccumulator<double, Accumulators.WeightedMeanAccumulator>>();
						break;
					case TypeCode.Single:
						aggregator = new Accumulator2Aggregator<float, double, SinglePairAccumulator<double, Accumulators.WeightedMeanAccumulator>>();
						break;
					case TypeCode.Decimal:
						aggregator = new Accumulator2Aggregator<decimal, double, Accumulators.DecimalWeightedMeanAccumulator>(z => (double)z);
						break;
					default:
						accumulatorType = typeof(Accumulators.WeightedMeanAccumulator<>).MakeGenericType(type);
						Type aggregatorType = typeof(Accumulator2Aggregator<,,>).MakeGenericType(type, typeof(double), accumulatorType);
						ParameterExpression param = Expression.Parameter(type, "z");
						LambdaExpression convertLambda = Expression.Lambda(Expression.Convert(param, typeof(double)), param);
						aggregator = (IAggregator2<double>)Activator.CreateInstance(aggregatorType, convertLambda.Compile());
						break;
				}
				return true;
			}
		}
		#endregion

		#region Weighted standard deviation aggregators
		sealed class WeightedStandardDeviationGroup : Aggregator2Group<double>
		{
			public WeightedStandardDeviationGroup() : base("Variance") { }

			protected override bool TrySpecialize(Type type, out IAggregator2<double> aggregator)
			{
				Type accumulatorType;
				TypeCode numType = Type.GetTypeCode(type);
				switch (numType)
				{
					case TypeCode.Double:
						aggregator = new Accumulator2Aggregator<double, double, Accumulators.WeightedVarianceAccumulator>(z => Math.Sqrt(z));
						break;
					case TypeCode.Int32:
						aggregator = new Accumulator2Aggregator<int, double, Int32PairAccumulator<double, Accumulators.WeightedVarianceAccumulator>>(z => Math.Sqrt(z));
						break;
					case TypeCode.Single:
						aggregator = new Accumulator2Aggregator<float, double, SinglePairAccumulator<double, Accumulators.WeightedVarianceAccumulator>>(z => Math.Sqrt(z));
						break;
					case TypeCode.Decimal:
						aggregator = new Accumulator2Aggregator<decimal, double, Accumulators.DecimalWeightedVarianceAccumulator>(z => Math.Sqrt((double)z));
						break;
					default:
						accumulatorType = typeof(Accumulators.WeightedVarianceAccumulator<>).MakeGenericType(type);
						Type aggregatorType = typeof(Accumulator2Aggregator<,,>).MakeGenericType(type, typeof(double), accumulatorType);
						ParameterExpression param = Expression.Parameter(type, "z");
						MethodCallExpression sqrtCall = Expression.Call(typeof(Math).GetMethod("Sqrt"), Expression.Convert(param, typeof(double)));
						LambdaExpression sqrtLambda = Expression.Lambda(sqrtCall, param);
						aggregator = (IAggregator2<double>)Activator.CreateInstance(aggregatorType, sqrtLambda.Compile());
						break;
				}
				return true;
			}
		}
		#endregion

	}
}
#endif // !PocketPC && !Smartphone && !SILVERLIGHT
