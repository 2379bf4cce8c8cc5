/*
 * Implements the studentized range distribution, a post-hoc pairwise comparison for a one-way
 * ANOVA model, and Bartlett's test for equal variances. The distribution function is a numerical
 * double integration, the density is its numerical derivative, and the inverse starts from a
 * closed-form guess refined by secant steps. AnovaPostHocTest.CalculateStatistic picks the Scheffé
 * or studentized range branch. That branch returns the statistic and also sets Distribution and
 * the difference parameter. The studentized range branch builds its distribution with the number
 * of compared means as sampleSize and n − k as degrees of freedom. BartlettTest reads either
 * separate sample vectors or one sample split by a grouping, and compares its statistic with a
 * chi-square distribution.
 */
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Statistics.Distributions;
using System;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents the studentized range (q) distribution, which is used in multiple comparison tests.
    /// </summary>
    /// <remarks>
    /// This class implements an approximation of the studentized range distribution.
    /// </remarks>
    public class StudentizedRangeDistribution : ContinuousDistribution
    {
        /// <summary>
        /// Degrees of freedom of the variance estimate. F and VF need it to be at least 1, and at
        /// 120 or below F adds an inner integration over the scale.
        /// </summary>
        double degreesOfFreedom;
        /// <summary>
        /// Number of ranges compared; AnovaPostHocTest passes the group count (k or k − 1) here. F
        /// and VF need it to be at least 2.
        /// </summary>
        double sampleSize;

        /// <summary>
        /// Built on first use and cached, so the differentiator is created once per instance.
        /// </summary>
        System.Func<double, double> probabilityDensitySpline = null;

        /// <summary>
        /// Creates a new <see cref="StudentizedRangeDistribution"/> object.
        /// </summary>
        /// <param name="sampleSize">The number of observations in the sample.</param>
        /// <param name="degreesOfFreedom">The degrees of freedom, i.e. the difference between the sample size and the number of groups.</param>
        public StudentizedRangeDistribution(double sampleSize, double degreesOfFreedom)
        {
            this.degreesOfFreedom = degreesOfFreedom;
            this.sampleSize = sampleSize;
        }

        /// <summary>
        /// Gets the symbol corresponding to the distribution's statistic.
        /// </summary>
        public override string StatisticSymbol
        {
            get { return "q"; }
        }

        /// <summary>
        /// Evaluates the distribution function at x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public override double DistributionFunction(double x)
        {
            return F(x, degreesOfFreedom, sampleSize);
        }

        /// <summary>
        /// Evaluates the probability density function at x.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public override double ProbabilityDensityFunction(double x)
        {
            if (probabilityDensitySpline == null)
            {
                // The density has no closed form here, so it is the numerical derivative of
                // DistributionFunction, which evaluates the double integration near x.
                probabilityDensitySpline = FunctionMath.GetNumericalDifferentiator(DistributionFunction);
            }

            return probabilityDensitySpline(x);
        }

        /// <summary>
        /// Given a probabilty, returns the corresponding statistic value which is the inverse of the
        /// distribution function.
        /// </summary>
        /// <param name="probability"></param>
        /// <returns></returns>
        public override double InverseDistributionFunction(double probability)
        {
            // VF accepts only probabilities from 0.9 to 0.99 and throws ArgumentException
            // otherwise.
            return VF(probability, degreesOfFreedom, sampleSize);
        }

        /// <summary>
        /// Gets the mean of the distribution. This property is not supported.
        /// </summary>
        public override double Mean
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the variance of the distribution. This property is not supported.
        /// </summary>
        public override double Variance
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the degrees of freedom of the distribution.
        /// </summary>
        public double DegreesOfFreedom
        {
            get
            {
                return degreesOfFreedom;
            }
        }

        /// <summary>
        /// Gets the size of the sample from which the the statistic is obtained.
        /// </summary>
        public double SampleSize
        {
            get
            {
                return sampleSize;
            }
        }

        /// <summary>
        /// Gets whether the distribution is symmetrical.
        /// </summary>
        public override bool IsSymmetrical
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The outer sum runs over normal points pp, weighting the probability that the other n − 1
        /// values fall between pp − q and pp. For f ≤ 120 an inner sum over scale points y replaces
        /// q by q·e^y and adds a log weight. F returns 0 when q ≤ 0, f &lt; 1 or n &lt; 2.
        /// </summary>
        internal double F(double q, double f, double n)
        {
            // Series coefficients used only when 2 < f ≤ 120 to form the weight constant; index 0
            // is unused.
            double[] d = new double[] { 0, 0.318309886, -0.00268132716, 0.00347222222, 0.0833333333 };
            double sum = 0;
            int flag = 0;

            // Invalid parameters leave sum at 0 instead of throwing, so F returns 0 for them.
            if ((f < 1) | (n < 2))
            {
                flag = 1;
            }

            if (q > 0 && flag != 1)
            {
                // a is the spacing of the outer points and shrinks as n grows: for n = 5 it is
                // 0.45·5^(-0.2) ≈ 0.326.
                double a = 0.45 * Math.Pow(n, -1.0 / 5);
                // The outer points are pp = nPrime + xInc, centred on half of ln n.
                double nPrime = 0.5 * Math.Log(n);
                double np = n - 1;
                double aConstant = Math.Log(n * a * 0.39894228);
                // Spacing of the inner points y = ±sd·jj; for f = 9 it is 0.15.
                double sd = 0.45 / Math.Sqrt(f);
                // Above 120 degrees of freedom the inner integration is skipped and aConstant
                // keeps its normal-only value.
                if (f <= 120)
                {
                    double nu = 0.5 * f;
                    if (f == 1)
                    {
                        aConstant = 0.193064705;
                    }
                    else if (f == 2)
                    {
                        aConstant = 0.293525326;
                    }
                    else
                    {
                        aConstant = Math.Sqrt(nu) * d[1] / (1 + ((d[2] / nu + d[3]) / nu + d[4]) / nu);
                    }
                    // Kept as a log, so each term is exp of a sum of logs and its tiny factors are
                    // not multiplied directly.
                    aConstant = Math.Log(aConstant * n * a * sd);
                }
                // xInc yields offsets 0, +a, −a, +2a, −2a, and so on. Each for pass subtracts a,
                // and the do-while flips the sign, running once for x = 1 (offset 0) and twice
                // after that, 29 points in all.
                double xInc = a;
                //used for scaled chi
                double[] hi = new double[31];
                // hi and qk cache, per inner index, the scaled range q·e^y and its log weight.
                // They depend only on q, sd and f, so each is computed once and reused at every
                // later outer point. Indices 1–15 hold positive y and 16–30 negative y; index 0 is
                // unused.
                double[] qk = new double[31];
                // A value ≤ 0 in hi marks an index not yet computed; each computed index marks the
                // next one.
                hi[1] = -1;
                hi[16] = -1;
                // These hold the two previous outer terms, used to stop once terms die out.
                double ppUpper = 1;
                double pLower = 1;
                for (int x = 1; x <= 15; x++)
                {
                    xInc -= a;
                    do
                    {
                        xInc = -xInc;
                        double pp = nPrime + xInc;
                        double pUpper = 0;
                        // After the first seven for passes, a point is evaluated only while the
                        // term two points back exceeds 0.0001; otherwise it contributes 0.
                        if ((pLower > 0.0001) || (x <= 7))
                        {
                            // Log of the outer weight at pp.
                            double exa = aConstant - 0.5 * pp * pp;
                            // xth term of outer integration
                            double ulim = S(pp, true);
                            // Non-positive differences contribute nothing, which also keeps
                            // Math.Log off non-positive values.
                            double rectDiff = S(pp - q, true) - ulim;
                            if (rectDiff > 0)
                            {
                                // At y = 0, q·e^0 = q and the qk weight f·(0 + 0.5 − 0.5) is 0, so
                                // this term also serves as the centre point of the inner sum when
                                // f ≤ 120.
                                pUpper = Math.Exp(exa + np * Math.Log(rectDiff));
                            }
                            if (f <= 120)
                            {
                                // The do-while covers the 15 inner points twice, first with sd
                                // positive (indices 1–15), then with sd negated (16–30). The
                                // second negation restores sd for the next outer point.
                                int j = -15;
                                do
                                {
                                    j += 15;
                                    for (int jj = 1; jj <= 15; jj++)
                                    {
                                        int jjj = jj + j;
                                        if (hi[jjj] <= 0)
                                        {
                                            double yPrime = sd * jj;
                                            if (jj < 15)
                                            {
                                                hi[jjj + 1] = -1;
                                            }
                                            double ddYp = Math.Exp(yPrime);
                                            hi[jjj] = q * ddYp;
                                            qk[jjj] = f * (yPrime + 0.5 - 0.5 * ddYp * ddYp);
                                        }
                                        double alast = 0;
                                        double rd1 = S(pp - hi[jjj], true) - ulim;
                                        if (rd1 > 0)
                                        {
                                            alast = Math.Exp(exa + qk[jjj] + np * Math.Log(rd1));
                                        }
                                        pUpper += alast;
                                        // Inner terms stop once one is 0.00003 or below, except
                                        // for the first three positive-y points during the first
                                        // seven for passes.
                                        if ((alast <= 0.00003) && ((jjj > 3) || (x > 7)))
                                        {
                                            break;
                                        }
                                    }
                                    sd = -sd;
                                } while (sd < 0);
                            }
                        }
                        sum += pUpper;
                        // F returns early only after seven for passes, once both the current and
                        // previous terms are at most 0.0001.
                        if (x > 7)
                        {
                            if (pUpper <= 0.0001)
                            {
                                if (ppUpper <= 0.0001)
                                {
                                    return sum;
                                }
                            }
                        }
                        pLower = ppUpper;
                        ppUpper = pUpper;

                    } while (xInc > 0);
                }
            }
            return sum;
        }

        // inverse of above
        double VF(double p, double f, double n)
        {
            int i = 0, j = 0;
            if ((f < 1) | (n < 2))
            {
                i = 1;
            }

            // Bad parameters and probabilities outside 0.9 to 0.99 both end in the
            // ArgumentException below.
            if ((p < 0.9) || (p > 0.99))
            {
                i = 2;
            }

            if (i != 0)
            {
                throw new ArgumentException();
            }

            // The closed-form guess is checked against F; a guess within 0.001 of p is returned as
            // is.
            double xQ0 = Qu(p, f, n);
            double ppNx2 = F(xQ0, f, n);
            double xNx2 = xQ0;

            if (j == 0)
            {
                if (Math.Abs(ppNx2 - p) >= 0.001)
                {
                    // superlinear iteration on nonlinear (pp-p in x) equation
                    double x0 = 0;
                    // A first probability above p is reflected below it: p = 0.95 and 0.97 give
                    // 1.75·0.95 − 0.75·0.97 = 0.935.
                    if (ppNx2 > p)
                    {
                        ppNx2 = 1.75 * p - 0.75 * ppNx2;
                    }

                    if (ppNx2 < p)
                    {
                        // Extrapolates a second target probability past p, then clamps it to [0.8,
                        // 0.995]: p = 0.95 and 0.935 give 0.95 + 0.015·0.05/0.065·0.75 ≈ 0.9587.
                        x0 = p + (p - ppNx2) * (1 - p) / (1 - ppNx2) * 0.75;
                    }

                    if (x0 < 0.8)
                    {
                        x0 = 0.8;
                    }

                    if (x0 > 0.995)
                    {
                        x0 = 0.995;
                    }

                    double xx0 = Qu(x0, f, n);

                    if (j == 0)
                    {
                        // Secant steps on F(x) − p between (xQ0, ppNx2) and (xx0, F(xx0)), with at
                        // most seven F evaluations. When the two errors differ by 0.0001 or less,
                        // the midpoint is used instead.
                        for (int it = 2; it <= 8; it++)
                        {
                            x0 = F(xx0, f, n);
                            double fYQ = ppNx2 - p;
                            double fYF = x0 - p;
                            xNx2 = 0.5 * (xQ0 + xx0);
                            double cc = fYF - fYQ;
                            if (Math.Abs(cc) > 0.0001)
                            {
                                xNx2 = (fYF * xQ0 - fYQ * xx0) / cc;
                            }
                            // The point with the smaller error replaces xQ0, so xQ0 tracks the
                            // better estimate.
                            if (Math.Abs(fYQ) >= Math.Abs(fYF))
                            {
                                xQ0 = xx0;
                                ppNx2 = x0;
                            }

                            // Stops once the kept estimate is within 0.005 of p; the value
                            // returned is the last secant point xNx2, not xQ0.
                            if (Math.Abs(ppNx2 - p) < 0.005)
                            {
                                break;
                            }
                            xx0 = xNx2;
                        }
                    }
                }
            }
            return xNx2;
        }

        // initial approximation of the quantile
        static double Qu(double p, double v, double k)
        {
            // Starts from the standard normal z with P(|Z| ≤ z) = p, adds 1/v corrections below
            // 120 degrees of freedom, then scales by a factor growing with log(k − 1). For k = 2
            // that log is 0.
            double x = BB(0.5 + 0.5 * p);
            if (v < 120)
            {
                x += 0.25 * (x * x * x + x) / v;
            }

            double y = 0.8843 - 0.2368 * x;
            if (v < 120)
            {
                y = y + (-1.214 + 1.208 * x) / v;
            }
            return x * (y * Math.Log(k - 1) + 1.4142);
        }

        static double S(double x, bool paran)
        {
            var normal = NormalDistribution.Standard;
            // true selects the upper tail; F always passes true.
            if (paran)
            {
                return normal.RightTailProbability(x);
            }

            return normal.LeftTailProbability(x);
        }

        static double BB(double p)
        {
            var normal = NormalDistribution.Standard;

            return normal.InverseDistributionFunction(p);
        }
    }

    /// <summary>
    /// Provides methods for performing multiple comparison tests.
    /// </summary>
    public class AnovaPostHocTest : HypothesisTest
    {
        OneWayAnovaModel anovaModel;
        int testGroup;
        int controlGroup;
        AnovaPostHocTestType type;

        /// <summary>
        /// Only stores its arguments; CalculateStatistic sets the statistic, Distribution and
        /// difference.
        /// </summary>
        internal AnovaPostHocTest(OneWayAnovaModel anovaModel, AnovaPostHocTestType type, int testGroup, int controlGroup)
            : base(HypothesisType.OneTailedUpper)
        {
            this.anovaModel = anovaModel;
            this.type = type;
            this.testGroup = testGroup;
            this.controlGroup = controlGroup;
        }

        /// <summary>
        /// Calculates the test statistic.
        /// </summary>
        /// <returns></returns>
        protected override double CalculateStatistic()
        {
            // Any other type value falls through to InvalidOperationException.
            switch (type)
            {
                case AnovaPostHocTestType.Scheffe:
                    {
                        return Scheffe();
                    }
                case AnovaPostHocTestType.Tukey:
                case AnovaPostHocTestType.TukeyKramer:
                case AnovaPostHocTestType.FisherHayter:
                    {
                        return StudentizedRange();
                    }
            }

            throw new InvalidOperationException();
        }

        double Scheffe()
        {
            Vector<Cell> cells = anovaModel.Cells;

            // Variance of the difference of the two cell means: with an error mean square of 4 and
            // 5 observations per cell it is 4·0.4 = 1.6.
            double sigmaFSquared = anovaModel.AnovaTable.ErrorRow.MeanSquare * (1.0 / cells[testGroup].Count + 1.0 / cells[controlGroup].Count);
            int k = cells.Length;
            int n = anovaModel.DependentVariable.Length;

            // Signed as control minus test; the Scheffé interval is centred on it, while
            // StudentizedRange uses the absolute difference.
            double CoffFisherHayterGeneral = cells[controlGroup].Mean - cells[testGroup].Mean;

            // A mean difference of 2 with variance 1.6 gives 4/1.6 = 2.5.
            double returnValue = Math.Pow(CoffFisherHayterGeneral, 2) / sigmaFSquared;

            FDistribution fDist2 = new FDistribution(k - 1, n - k);

            // The F(k − 1, n − k) distribution is scaled by k − 1, matching the interval below,
            // whose half-width is √(σ²·(k − 1)·F quantile).
            this.Distribution = new ScaledDistribution(fDist2, k - 1);
            difference = new Parameter("C", null, CoffFisherHayterGeneral, Math.Sqrt(sigmaFSquared), null);
            difference.ConfidenceIntervalFunction = delegate(double q)
            {
                double limit = Math.Sqrt(sigmaFSquared * (k - 1) * fDist2.InverseDistributionFunction(q));
                return new Interval(CoffFisherHayterGeneral - limit, CoffFisherHayterGeneral + limit);
            };

            return returnValue;
        }

        double StudentizedRange()
        {
            Vector<Cell> cells = anovaModel.Cells;

            int k = cells.Length;

            // ObservationsPerCell throws for unbalanced cells, and only Tukey reads n0.
            double n0 = anovaModel.IsBalanced ? anovaModel.ObservationsPerCell : 0;
            // Unbalanced Tukey uses the harmonic mean of all cell sizes: counts 4, 5 and 10 give
            // 3/(0.25 + 0.2 + 0.1) ≈ 5.45.
            if (type == AnovaPostHocTestType.Tukey && !anovaModel.IsBalanced)
            {
                n0 = 0;
                for (int i = 0; i < cells.Length; i++)
                {
                    n0 += 1.0 / cells[i].Count;
                }

                n0 = k / n0;
            }

            int n = anovaModel.DependentVariable.Length;
            // Fisher-Hayter uses the range of k − 1 means, the other types k. This goes into the
            // distribution's sampleSize slot, with n − k as degrees of freedom.
            int f = type == AnovaPostHocTestType.FisherHayter ? k - 1 : k;

            StudentizedRangeDistribution qDist = new StudentizedRangeDistribution(f, n - k);

            // studentized range that computes the observed test-statistic
            double difference = Math.Abs(cells[controlGroup].Mean - cells[testGroup].Mean);
            // Tukey uses the same 2/n0 for every pair; Tukey-Kramer and Fisher-Hayter use the
            // pair's own 1/n_i + 1/n_j.
            double sigmaSquared = type == AnovaPostHocTestType.Tukey ?
                2 / n0 : 1.0 / cells[testGroup].Count + 1.0 / cells[controlGroup].Count;
            sigmaSquared = sigmaSquared * anovaModel.AnovaTable.ErrorRow.MeanSquare;

            Distribution = qDist;

            // The standard error on the q scale is √(σ²/2). The interval is |difference| ± the q
            // quantile times that, and the quantile accepts only levels from 0.9 to 0.99.
            this.difference = new Parameter("C", null, difference, Math.Sqrt(0.5 * sigmaSquared), qDist);
            this.difference.ConfidenceIntervalFunction = delegate(double q)
            {
                double limit = qDist.InverseDistributionFunction(q) * Math.Sqrt(0.5 * sigmaSquared);
                return new Interval(difference - limit, difference + limit);
            };

            // Equals difference/√(σ²/2): an error mean square of 2, cells of 4 and 4 and a
            // difference of 3 give σ² = 1 and √2·3 ≈ 4.24.
            return Math.Sqrt(2.0) * (difference / Math.Sqrt(sigmaSquared));

        }

        #region Public Properties

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        public override string Name
        {
            get
            {
                switch (type)
                {
                    case AnovaPostHocTestType.FisherHayter:
                        return "Fisher-Hayter test";
                    case AnovaPostHocTestType.Scheffe:
                        return "Scheffé test";
                    case AnovaPostHocTestType.Tukey:
                        return "Tukey test";
                    case AnovaPostHocTestType.TukeyKramer:
                        return "Tukey-Kramer test";
                }

                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Assigned only inside Scheffe or StudentizedRange.
        /// </summary>
        Parameter difference;

        /// <summary>
        /// Gets a point estimate of the difference between the means of the specified
        /// test and control groups.
        /// </summary>
        public Parameter DifferenceBetweenMeans
        {
            get
            {
                // Called first because difference is assigned only while the statistic is
                // calculated.
                DemandCalculated();
                return difference;
            }
        }

        #endregion
    }

    /// <summary>
    /// Contains methods for performing Bartlett tests.
    /// </summary>
    /// <remarks>
    /// Bartlett tests test for the homogeneity of variances (homoscedasticity)
    /// in multiple samples.
    /// </remarks>
    public sealed class BartlettTest : MultiSampleTest<double>
    {
        /// <summary>
        /// Creates a new <see cref="BartlettTest"/>.
        /// </summary>
        public BartlettTest()
            : base(HypothesisType.OneTailedUpper)
        {
        }

        /// <summary>
        /// Creates a new <see cref="BartlettTest"/>.
        /// </summary>
        public BartlettTest(Vector<double>[] samples)
            : base(samples, HypothesisType.OneTailedUpper, 0.05, null)
        {
        }

        /// <summary>
        /// Creates a new <see cref="BartlettTest"/>.
        /// </summary>
        public BartlettTest(IDataFrame samples)
            : base(samples, HypothesisType.OneTailedUpper, 0.05, null)
        {
        }

        /// <summary>
        /// Creates a new <see cref="BartlettTest"/>.
        /// </summary>
        public BartlettTest(Vector<double> samples, IGrouping grouping)
            : base(samples, grouping, HypothesisType.OneTailedUpper, 0.05, null)
        {
        }

        /// <summary>
        /// Gets the name of the Bartlett test.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Bartlett test";
            }
        }

        /// <summary>
        /// Computes the Bartlett test statistic.
        /// </summary>
        /// <returns>The Bartlett test statistic as a double.</returns>
        protected override double CalculateStatistic()
        {
            double sum1 = 0;
            double sum2 = 0;
            double sum3 = 0;

            int totalCount = 0;
            int k;
            // Separate vectors are used only when there are at least two; otherwise the single
            // Sample is split by Grouping.
            if (Samples != null && Samples.Count > 1)
            {
                k = Samples.Count;
                foreach (Vector<double> vec in Samples)
                {
                    // Each group needs at least two observations and a positive variance, or the
                    // reciprocal or logarithm becomes infinite.
                    int dof = vec.Length - 1;
                    sum2 += dof * System.Math.Log(Stats.Variance(vec));
                    sum3 += 1.0 / dof;
                    sum1 += dof * Stats.Variance(vec);
                    totalCount += dof;
                }
                // sum1 becomes the pooled variance, the degrees-of-freedom weighted mean of the
                // group variances.
                sum1 /= totalCount;
            }
            else
            {
                k = Grouping.Count;
                Vector<double> groupVariances = Vector.Create<double>(k);
                Vector<double> degreesOfFreedom = Vector.Create<double>(k);
                Grouping.AggregateInto<double, double>(this.Sample, Aggregators.Variance.Specialize<double>(), groupVariances);
                Vector<double> groupCounts = Grouping.AggregateInto<double, double>(this.Sample, Aggregators.Count.Specialize<double>(), degreesOfFreedom);
                // After the count aggregation, subtracting 1 turns each group's count into its
                // degrees of freedom. The same three sums as in the other branch are then formed
                // with vector operations.
                degreesOfFreedom -= 1;
                sum2 = degreesOfFreedom.DotProduct(Vector.Log(groupVariances));
                sum3 = Vector.Reciprocal(degreesOfFreedom).Sum();
                totalCount = (int)degreesOfFreedom.Sum();
                sum1 = degreesOfFreedom.DotProduct(groupVariances) / totalCount;
            }

            // N·ln(pooled) − Σ dof·ln s², divided by 1 + (Σ 1/dof − 1/N)/(3(k − 1)), with N the
            // total degrees of freedom. Two groups of 5 with variances 2 and 8 give pooled 5,
            // numerator ≈ 1.785, divisor 1.125 and a statistic ≈ 1.587.
            this.Distribution = new ChiSquareDistribution(k - 1);
            return (totalCount * System.Math.Log(sum1) - sum2) / (1.0 + (sum3 - 1.0 / totalCount) / (3.0 * (k - 1)));
        }

        /// <summary>
        /// Gets the degrees of freedom of the test distribution.
        /// </summary>
        public double DegreesOfFreedom
        {
            get
            {
                // k - 1, with k counted as in CalculateStatistic.
                return (Samples.Count > 1 ? Samples.Count : Grouping.Count) - 1;
            }
        }
    }
}
