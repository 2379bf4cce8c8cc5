/*
 * Computes the augmented Dickey-Fuller statistic for a sample. The first differences are regressed
 * on the level series, plus an optional intercept and time trend and a number of lagged
 * differences, and the statistic is the t-ratio of the level coefficient. The lag count comes from
 * the constructor or Order, with a cube-root default. The test type, set by the constructor or
 * Type, chooses both the regressors and the critical-value table. CalculateStatistic also installs
 * a DFD distribution sized by the number of differences, and the lower-tailed test is judged
 * against it.
 */
using System;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves;
using Extreme.Statistics.Tests;
using Extreme.Statistics.Distributions;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    /// <summary>
    /// Augmented Dickey-Fuller test.
    /// </summary>
    public class AugmentedDickeyFullerTest : OneSampleTest<double>
    {
        /// <summary>
        /// Number of lagged differences in the regression; a negative value is replaced by the
        /// cube-root default when the statistic is calculated.
        /// </summary>
        int lags;
        DickeyFullerTestType testType = DickeyFullerTestType.ConstandAndTrend;

        /// <summary>
        /// Initializes a new instance of the AugmentedDickeyFullerTest class.
        /// </summary>
        /// <param name="sample">The sample to test.</param>
        /// <param name="order">Ordering, i.e. number of lags, to use in the analysis.</param>
        /// <param name="type">Type of the Dickey-Fuller distribution to use and test type.</param>
        public AugmentedDickeyFullerTest(Vector<double> sample, int order,
            DickeyFullerTestType type = DickeyFullerTestType.ConstandAndTrend)
            : base(HypothesisType.OneTailedLower)
        {
            this.CheckNotNull(sample, "sample");
            this.Sample = sample;

            this.testType = type;

            if (order <= 0)
            {
                // Zero and negative orders are replaced here, so only the Order setter can ask for
                // a regression without lagged differences.
                order = GetDefaultOrder(sample.Length);
            }
            lags = order;
        }

        private static int GetDefaultOrder(int length)
        {
            // The floor of the cube root of length - 1: a 100-point sample gives 99^(1/3) ≈ 4.63,
            // so 4 lags.
            return (int)System.Math.Pow(length - 1, 1.0 / 3.0);
        }

        protected override double CalculateStatistic()
        {
            if (this.Sample == null)
            {
                throw new InvalidOperationException();
            }

            if (this.lags < 0)
            {
                this.lags = GetDefaultOrder(this.Sample.Length);
            }

            Vector<double> d = Sample;
            // pp is the lag count plus one; the first pp - 1 differences are dropped so that every
            // kept row has all of its lagged differences.
            int pp = lags + 1;

            var tt = TimeSeriesFunctions.Difference(d).AsDenseVector();
            int nl = tt.Length;
            // dx holds differences pp-1 through nl-1 and ldx the levels at those same indices;
            // both have nl - pp + 1 entries, matching the matrix rows below.
            var dx = tt.GetSlice(pp - 1, nl - 1);

            var ldx = d.GetSlice(pp - 1, nl - 1);

            LinearRegressionModel lmd;

            if (pp == 1)
            {
                switch (this.testType)
                {
                    case DickeyFullerTestType.NoConstant:
                        lmd = new LinearRegressionModel(dx, ldx);
                        lmd.NoIntercept = true;
                        break;
                    case DickeyFullerTestType.Constant:
                        lmd = new LinearRegressionModel(dx, ldx);
                        lmd.NoIntercept = false;
                        break;
                    case DickeyFullerTestType.ConstandAndTrend:
                        var c1 = Vector.CreateRange(pp - 1, nl - 1, ArrayMutability.Immutable);
                        lmd = new LinearRegressionModel(dx, ldx, c1);
                        lmd.NoIntercept = false;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {

                int p1 = 1;

                if (this.testType == DickeyFullerTestType.ConstandAndTrend)
                {
                    p1 = 2;
                }

                // Column 0 holds the level, column 1 the trend when p1 is 2, and the next pp - 1
                // columns the differences lagged 1 to pp - 1. Example: 2 lags with a constant
                // gives the columns level, tt[1..nl-2] and tt[0..nl-3] over nl - 2 rows.
                var ComDsc = Matrix.Create<double>(nl - pp + 1, pp - 1 + p1);
                var tmp1 = ldx.CopyTo(ComDsc.GetColumn(0));

                for (var j = 1; j < pp; j++)
                {
                    tt.GetSlice(pp - 1 - j, nl - 1 - j).CopyTo(ComDsc.GetColumn(p1 + j - 1));
                }

                switch (this.testType)
                {
                    case DickeyFullerTestType.NoConstant:
                        lmd = new LinearRegressionModel(dx, ComDsc, false);
                        lmd.NoIntercept = true;
                        break;
                    case DickeyFullerTestType.Constant:
                        lmd = new LinearRegressionModel(dx, ComDsc, false);
                        lmd.NoIntercept = false;
                        break;
                    case DickeyFullerTestType.ConstandAndTrend:
                        var tmp2 = Vector.CreateRange(pp, nl, ArrayMutability.Immutable).CopyTo(ComDsc.GetColumn(1));
                        lmd = new LinearRegressionModel(dx, ComDsc, false);
                        lmd.NoIntercept = false;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }

            lmd.Fit();

            // The table lookup uses nl, the number of differences, as the sample size.
            this.Distribution = new DFD(nl, testType);


            // The level coefficient is read at index 1 when an intercept is fitted and at index 0
            // otherwise, and its estimate divided by its standard error is the statistic.
            int jt = this.testType == DickeyFullerTestType.NoConstant ? 0 : 1;
            return lmd.Parameters[jt].Value / lmd.Parameters[jt].StandardError;
        }

        public override string Name
        {
            get { return "Augmented Dickey-Fuller test"; }
        }

        public int Order
        {
            get { return lags; }
            set { lags = value; }
        }

        public DickeyFullerTestType Type
        {
            get { return testType; }
            set { testType = value; }
        }
    }

}
