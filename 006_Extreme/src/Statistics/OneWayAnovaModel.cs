using System;
using System.Linq;
using System.Threading.Tasks;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Tests;

namespace Extreme.Statistics
{
    /// <summary>
    /// One-way analysis of variance: the variation of the dependent variable is split into the part between the
    /// levels of one factor (k - 1 degrees of freedom) and the part within them (n - k); their mean squares give the
    /// F statistic of the hypothesis that all level means are equal.
    /// </summary>
    public class OneWayAnovaModel : AnovaModel
    {
        Vector<Cell> cells;
        ICategoricalVector factor;

        public OneWayAnovaModel(IDataFrame dataFrame, string dependentVariable, string factor)
            : base(dataFrame, dependentVariable, new[] { factor })
        {
        }

        public OneWayAnovaModel(IDataFrame dataFrame, string formula)
            : base(dataFrame, formula)
        {
        }

        public OneWayAnovaModel(Vector<double> dependentVariable, ICategoricalVector factor)
            : base(dependentVariable, new[] { factor })
        {
        }

        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            var y = input.Targets.AsVector<double>();
            factor = input.Features.AsCategoricalColumns()[0];
            var levels = factor.LevelIndexes;
            int k = factor.CategoryIndex.Length, n = y.Length;
            var counts = new int[k];
            var sums = new double[k];
            for (int i = 0; i < n; i++) { counts[levels[i]]++; sums[levels[i]] += y[i]; }
            double mean = sums.Sum() / n;
            var means = sums.Select((s, j) => s / counts[j]).ToArray();
            double within = 0, between = 0;
            for (int i = 0; i < n; i++) { double d = y[i] - means[levels[i]]; within += d * d; }
            for (int j = 0; j < k; j++) { double d = means[j] - mean; between += counts[j] * d * d; }
            var variances = new double[k];
            for (int i = 0; i < n; i++) { double d = y[i] - means[levels[i]]; variances[levels[i]] += d * d; }
            cells = Vector.Create(Enumerable.Range(0, k)
                .Select(j => new Cell(factor.CategoryIndex[j], counts[j], means[j], counts[j] > 1 ? variances[j] / (counts[j] - 1) : double.NaN)).ToArray());

            var errorRow = new AnovaRow(Strings.cResiduals, n - k, within, AnovaRowType.Error);
            var modelRow = new AnovaModelRow(Data.Features.ColumnNames.FirstOrDefault() ?? "Factor", k - 1, between, errorRow);
            var totalRow = new AnovaRow(Strings.cTotal, n - 1, within + between, AnovaRowType.Total);
            AnovaTable = new AnovaTable(modelRow, errorRow, totalRow);
        }

        /// <summary>The cells of the model: the count, mean and variance of the observations at each level.</summary>
        public Vector<Cell> Cells { get { Analyze(); return cells; } }

        public override bool IsBalanced { get { Analyze(); return cells.All(c => c.Count == cells[0].Count); } }

        public override int ObservationsPerCell
        {
            get
            {
                if (!IsBalanced) throw UnbalancedError();
                return cells[0].Count;
            }
        }

        /// <summary>The grouping of the observations by the level of the factor.</summary>
        public override IGrouping Grouping { get { Analyze(); return factor; } }

        /// <summary>A post-hoc comparison of the means of two levels.</summary>
        public AnovaPostHocTest GetPostHocTest(AnovaPostHocTestType type, int testGroup, int controlGroup)
        {
            Analyze();
            return new AnovaPostHocTest(this, type, testGroup, controlGroup);
        }
    }

    /// <summary>The observations of an analysis of variance at one level of its factors.</summary>
    public sealed class Cell
    {
        internal Cell(object level, int count, double mean, double variance)
        {
            Level = level;
            Count = count;
            Mean = mean;
            Variance = variance;
        }

        public object Level { get; }
        public int Count { get; }
        public double Mean { get; }
        public double Variance { get; }

        public override string ToString() { return string.Format("{0}: n = {1}, mean = {2:G6}", Level, Count, Mean); }
    }

    /// <summary>The post-hoc tests that compare the means of two levels of a one-way analysis of variance.</summary>
    public enum AnovaPostHocTestType
    {
        Scheffe,
        Tukey,
        TukeyKramer,
        FisherHayter
    }

    /// <summary>A model whose parameters are estimated by maximum likelihood.</summary>
    public interface IMaximumLikelihoodModel
    {
        double LogLikelihood { get; }
        double GetAkaikeInformationCriterion();
        double GetBayesianInformationCriterion();
    }
}

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Levene's test that several samples have equal variances: a one-way analysis of variance of the absolute
    /// deviations from the sample means, whose statistic follows an F distribution with k - 1 and N - k degrees of freedom.
    /// </summary>
    public sealed class LeveneTest : MultiSampleTest<double>
    {
        public LeveneTest()
            : base(HypothesisType.OneTailedUpper)
        {
        }

        public LeveneTest(Vector<double>[] samples)
            : base(samples, HypothesisType.OneTailedUpper, 0.05, null)
        {
        }

        public LeveneTest(Vector<double> samples, IGrouping grouping)
            : base(samples, grouping, HypothesisType.OneTailedUpper, 0.05, null)
        {
        }

        public override string Name { get { return "Levene test"; } }

        protected override double CalculateStatistic()
        {
            var groups = Samples != null && Samples.Count > 1
                ? Samples.ToArray()
                : Enumerable.Range(0, Grouping.Count).Select(g => Vector.Create(Grouping.GetIndexes(g).Select(i => Sample[i]).ToArray())).ToArray();
            int k = groups.Length, total = groups.Sum(g => g.Length);
            var deviations = groups.Select(g => { double m = Stats.Mean(g); return g.Select(v => Math.Abs(v - m)).ToArray(); }).ToArray();
            double grand = deviations.Sum(d => d.Sum()) / total, between = 0, within = 0;
            foreach (var d in deviations)
            {
                double m = d.Average();
                between += d.Length * (m - grand) * (m - grand);
                within += d.Sum(z => (z - m) * (z - m));
            }
            Distribution = new Distributions.FDistribution(k - 1, total - k);
            return (total - k) * between / ((k - 1) * within);
        }
    }
}
