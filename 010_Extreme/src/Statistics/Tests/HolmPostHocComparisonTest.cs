/*
 * Computes pairwise post hoc comparisons after a one-way ANOVA, and the Bartlett test for equal
 * variances. AnovaPostHocTest picks a Scheffé or a studentized-range statistic from its
 * PostHocTestType. It reads cell means, cell counts and the error mean square from the fitted
 * model. Along the way it sets Distribution and the DifferenceBetweenMeans parameter, including
 * its confidence interval function. BartlettTest pools sample variances, either from several
 * separate vectors or from one vector split by a grouping, and compares the result with a
 * chi-square distribution.
 */
using System;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
	public class AnovaPostHocTest : HypothesisTest
	{
		OneWayAnovaModel anovaModel;
		int firstLevel;
		int secondLevel;
		PostHocTestType testType;
		Parameter differenceBetweenMeans;

		/// <summary>
		/// firstLevel and secondLevel index the model's Cells; only those two cells' means and
		/// counts enter the comparison, while the other cells count toward k and the error mean
		/// square.
		/// </summary>
		internal AnovaPostHocTest(OneWayAnovaModel anovaModel,
			PostHocTestType testType, int firstLevel, int secondLevel)
			: base(HypothesisType.OneTailedUpper)
		{
			this.anovaModel = anovaModel;
			this.testType = testType;
			this.firstLevel = firstLevel;
			this.secondLevel = secondLevel;
		}

		protected override double CalculateStatistic()
		{
			switch (this.testType)
			{
				case PostHocTestType.Scheffe:
					return CalculateScheffeTest();
				case PostHocTestType.Tukey:
				case PostHocTestType.TukeyKramer:
				case PostHocTestType.FisherHayter:
					return CalculateTukeyTest();
				// A PostHocTestType value not listed above has no statistic here and throws.
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// The statistic is the squared difference of the two cell means over MSE·(1/n1 + 1/n2). It
		/// is compared with (k−1) times an F(k−1, N−k) variable, where k is the number of cells and
		/// N the number of observations. For example, means 5 and 8, counts 4 and 4, and MSE 2 give
		/// 9 / (2·0.5) = 9.
		/// </summary>
		double CalculateScheffeTest()
		{
			var cells = this.anovaModel.Cells;
			var denominator = this.anovaModel.AnovaTable.ErrorRow.MeanSquare
				* (1.0 / cells[firstLevel].Count + 1.0 / cells[secondLevel].Count);
			var categoryCount = cells.Length;
			var n = this.anovaModel.DependentVariable.Length;
			var mean = cells[secondLevel].Mean - cells[firstLevel].Mean;
			var fRatio = Elementary.Pow(mean, 2) / denominator;
			var fDistribution = new FDistribution(categoryCount - 1, n - categoryCount);
			this.Distribution = new ScaledDistribution(fDistribution, categoryCount - 1);

			var parameter = new Parameter("C", null, mean, Math.Sqrt(denominator), null);
			// The half-width is √(MSE·(1/n1+1/n2)·(k−1)·F quantile), the same (k−1)·F scaling used
			// for Distribution, so the interval excludes 0 when the test rejects at that level.
			parameter.ConfidenceIntervalFunction = delegate (double probability)
				{
					var tmp = Math.Sqrt(denominator * (categoryCount - 1) * fDistribution.InverseDistributionFunction(probability));
					return new Interval(mean - tmp, mean + tmp);
				};
			this.differenceBetweenMeans = parameter;
			return fRatio;
		}

		double CalculateTukeyTest()
		{
			var cells = this.anovaModel.Cells;
			var categoryCount = cells.Length;
			double n = this.anovaModel.ObservationsPerCell;
			// Plain Tukey on unbalanced cells replaces the common cell size by the harmonic mean
			// of all cell sizes; for example, sizes 2 and 4 give 2 / (0.5 + 0.25) ≈ 2.67.
			// Tukey-Kramer and Fisher-Hayter instead use the two compared cells' own counts below.
			if (this.testType == PostHocTestType.Tukey)
			{
				if (!anovaModel.IsBalanced)
				{
					n = 0;
					for (int i = 0; i < cells.Length; i++)
					{
						n += 1.0 / cells[i].Count;
					}
					n = categoryCount / n;
				}
			}
			var totalN = this.anovaModel.DependentVariable.Length;
			// Fisher-Hayter refers the statistic to the range of one fewer mean than there are
			// cells.
			var numberOfMeans = this.testType == PostHocTestType.FisherHayter ? categoryCount - 1 : categoryCount;
			var studentizedRange = new StudentizedRangeDistribution(numberOfMeans, totalN - categoryCount);
			var difference = Math.Abs(cells[secondLevel].Mean - cells[firstLevel].Mean);
			var denominator2 = this.testType == PostHocTestType.Tukey ? 2 / n :
				1.0 / cells[firstLevel].Count + 1.0 / cells[secondLevel].Count;
			denominator2 = denominator2 * this.anovaModel.AnovaTable.ErrorRow.MeanSquare;
			this.Distribution = studentizedRange;
			var parameter = new Parameter("C", null, difference, Math.Sqrt(0.5 * denominator2), studentizedRange);
			// The probability goes unchanged to the studentized range inverse, which accepts only
			// 0.9 to 0.99.
			parameter.ConfidenceIntervalFunction = delegate (double probability)
				{
					double tmp = studentizedRange.InverseDistributionFunction(probability) * Math.Sqrt(0.5 * denominator2);
					return new Interval(difference - tmp, difference + tmp);
				};
			this.differenceBetweenMeans = parameter;
			// Multiplying by √2 turns difference / √(MSE·d) into difference / √(MSE·d/2). That is
			// the studentized range q, whose standard error √(MSE·d/2) is also stored in the
			// parameter.
			return 1.4142135623730951 * (difference / Math.Sqrt(denominator2));
		}

		public override string Name
		{
			get
			{
				switch (this.testType)
				{
					case PostHocTestType.FisherHayter:
						return "Fisher-Hayter test";
					case PostHocTestType.Scheffe:
						return "Scheffé test";
					case PostHocTestType.Tukey:
						return "Tukey test";
					case PostHocTestType.TukeyKramer:
						return "Tukey-Kramer test";
					default:
						throw new InvalidOperationException();
				}
			}
		}

		public Parameter DifferenceBetweenMeans
		{
			get
			{
				// differenceBetweenMeans is assigned only inside the Calculate* methods, so the
				// calculation is triggered before the field is read.
				this.Calculate();
				return this.differenceBetweenMeans;
			}
		}
	}

	/// <summary>
	/// Represents the Bartlett test.
	/// </summary>
	public sealed class BartlettTest : MultiSampleTest<double>
	{
		public BartlettTest()
			: base(HypothesisType.OneTailedUpper)
		{ }

		public BartlettTest(params Vector<double>[] samples)
			: base(samples, HypothesisType.OneTailedUpper)
		{ }

		public BartlettTest(IDataFrame samples)
			: base(samples, HypothesisType.OneTailedUpper)
		{ }

		public BartlettTest(Vector<double> samples, IGrouping grouping)
			: base(samples, grouping, HypothesisType.OneTailedUpper)
		{ }

		public override string Name
		{
			get
			{
				return "Bartlett test";
			}
		}

		/// <summary>
		/// The statistic is (dof·ln s − Σ(nᵢ−1)·ln sᵢ²) / (1 + (Σ1/(nᵢ−1) − 1/dof) / (3(k−1))).
		/// Here s is the pooled variance, dof = N−k, and k is the number of groups; it is compared
		/// with chi-square on k−1 degrees of freedom.
		/// </summary>
		protected override double CalculateStatistic()
		{
			var s = 0.0;
			var a = 0.0;
			var b = 0.0;
			var dof = 0;
			int count;
			// With more than one sample vector the vectors are used as the groups; otherwise the
			// single Sample is split by Grouping.
			if (this.Samples != null && this.Samples.Count > 1)
			{
				count = this.Samples.Count;

				foreach (var vector in this.Samples)
				{
					// n here is one sample's degrees of freedom, its length minus one, and it
					// weights both the log variance and the pooled variance.
					var n = vector.Length - 1;
					a += n * Math.Log(vector.Variance());
					b += 1.0 / n;
					s += n * vector.Variance();
					dof += n;
				}
				s /= dof;
			}
			else
			{
				count = this.Grouping.Count;

				var vector = Vector.Create<double>(count);
				Vector<double> counts = Vector.Create<double>(count);

				this.Grouping.AggregateInto(this.Sample, DataAnalysis.Aggregators.Variance.Specialize<double>(), vector);
				this.Grouping.AggregateInto(this.Sample, DataAnalysis.Aggregators.Count.Specialize<double>(), counts);
				// Turning counts into per-group degrees of freedom makes the vectorised sums below
				// match the loop in the other branch.
				counts -= 1;
				a = counts.DotProduct(Vector.Log(vector));
				b = Vector.Reciprocal(counts).Sum();
				dof = (int)counts.Sum();
				s = counts.DotProduct(vector) / dof;
			}

			this.Distribution = new ChiSquareDistribution(count - 1);
			return (dof * Math.Log(s) - a) / (1 + (b - 1.0 / dof) / (3.0 * (count - 1)));
		}

		/// <summary>
		/// Gets the degrees of freedom.
		/// </summary>
		/// <value>The degrees of freedom.</value>
		public double DegreesOfFreedom
		{
			// This counts Samples when several are given; otherwise it counts the groups of
			// Grouping.
			get { return (this.Samples != null && this.Samples.Count > 1 ? this.Samples.Count : this.Grouping.Count) - 1; }
		}
	}
}
