using System;
using System.Linq;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics;


namespace Extreme.Statistics.Tests {
    /// <summary>
    /// Represents the studentized range distribution with a specified sample size and
    /// degrees of freedom.
    /// </summary>
    /// <remarks>
    /// <para>The studentized range distribution is the distribution of the 
    /// studentized range statistic. This statistic is defined as follows:</para>
    /// 
    /// <list type="bullet">
    ///   <item>Let y<sub>1</sub>, ..., y<sub>n</sub> be a simple random sample 
    ///   from a normal distribution with unknown mean and variance σ<sup>2</sup>,
    ///   and let
    ///   <blockquote><para>s = <m>\sqrt(\frac1{n} \sum_{i=1}^n (y_i-\bar y))^2</m></para></blockquote>
    ///   be a standard error estimate for σ, based on ν = n - 1 degrees of freedom;</item>
    ///   <item>and let
    ///   <blockquote><para>R = max{y<sub>1</sub>,..., y<sub>n</sub>} - min{y<sub>1</sub>,..., y<sub>n</sub>}
    ///   </para></blockquote> 
    ///   be the sample range of {y<sub>1</sub>, ..., y<sub>n</sub>}.</item>
    /// </list>
    /// 
    /// <para>The studentized range statistic q is then
    /// <blockquote><para><m>q = \frac{R}{s}</m>.</para></blockquote></para>
    /// 
    /// <para>Note that q is always positive.</para>
    /// </remarks>
    public class StudentizedRangeDistribution : ContinuousDistribution {
        private double m_degreesOfFreedom;
        private double m_sampleSize;
        private Func<double, double> m_pdf;

        /// <summary>
        /// Creates a new instance of the <strong>StudentizedRangeDistribution</strong>
        /// class.
        /// </summary>
        /// <param name="sampleSize">Sample size for which the studentized range
        /// distribution should be applied.</param>
        /// <param name="degreesOfFreedom">Degrees of freedom that have been used
        /// for the standard deviation estimate.</param>
        public StudentizedRangeDistribution(double sampleSize, double degreesOfFreedom) {
            m_degreesOfFreedom = degreesOfFreedom;
            m_sampleSize = sampleSize;
        }

        /// <summary>
        /// Gets the statistic symbol (last part of the variable name in the
        /// population).
        /// </summary>
        /// <value>The string <strong>"q"</strong>.</value>
        public override string StatisticSymbol {
            get { return "q"; }
        }

        /// <summary>
        /// Returns the probability of observing the given the observed
        /// value <i>x</i> or something "more extreme" when sampling from a stochastic
        /// process with this distribution - where more extreme is in the
        /// left tail of the distribution.
        /// </summary>
        /// <param name="x">A random variate of this distribution.</param>
        /// <returns>The probability of observing the given the observed
        /// value <i>x</i> or something "more extreme" when sampling from a
        /// stochastic process with this distribution.</returns>
        public override double DistributionFunction(double x) {
            return RangeFun(x, m_degreesOfFreedom, m_sampleSize);
	}

        /// <summary>
        /// Calculates the probability density at the specified X value.
        /// </summary>
        /// <param name="x">The variate value for which to evaluation the
        /// density function.</param>
        /// <returns>The probability density at the specified X value.</returns>
        /// <remarks>Normally, the probability density function reports the
        /// chance of being close to the specified value. However, since this
        /// distribution function has no analytic form, the probability density
        /// is calculated by numerically differentiating
        /// the distribution function.</remarks>
        public override double ProbabilityDensityFunction(double x) {
            if (m_pdf == null) {
                m_pdf = FunctionMath.GetNumericalDifferentiator(new Func<double, double>(DistributionFunction));
            }

            return m_pdf(x);
        }


        /// <summary>
        /// Calculates the inverse of the distribution function.
        /// </summary>
        /// <param name="probability">The probability of observing a random 
        /// variate equal to or lower than the returned value.</param>
        /// <returns>
        /// Returns the value <i>x</i> for which the probability of observing 
        /// a lower value in a stochastic process with this distribution is <i>p</i>.
        /// </returns>
        /// <remarks>The inverse distribution function is also called
        /// quantile function.</remarks>
        public override double InverseDistributionFunction(double probability) {
            return RangeStat(probability, m_degreesOfFreedom, m_sampleSize);
        }

        /// <summary>
        /// Gets the mean of this distribution.
        /// </summary>
        /// <value>The mean of this distribution cannot be calculated.</value>
        public override double Mean {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets the variance of this distribution.
        /// </summary>
        /// <value>The variance of this distribution cannot be calculated.</value>
        public override double Variance {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets the degrees of freedom that have been used to estimate the
        /// standard deviation.
        /// </summary>
        public double DegreesOfFreedom {
            get { return m_degreesOfFreedom; }
        }

        /// <summary>
        /// Gets the size <i>n</i> of the sample from which the observed range
        /// was obtained.
        /// </summary>
        public double SampleSize {
            get { return m_sampleSize; }
        }

        /// <summary>
        /// Indicates whether this distribution is symmetrical (<strong>true
        /// </strong>) or not (<strong>false</strong>).
        /// </summary>
        /// <value>Always <strong>false</strong>.</value>
        public override bool IsSymmetrical {
            get { return false; }
        }

        /// <summary>
        /// Evaluates the distribution function of the studentized range by
        /// numerical integration. Returns zero for non-positive values and
        /// for invalid parameters.
        /// </summary>
        private double RangeFun(double w, double df, double nmeans) {
	    double[] sa = new double[5] {0.0, 3.18309886e-1, -2.68132716e-3, 3.47222222e-3, 8.33333333e-2};

	    double ValueOfRangeFun = 0;
	    bool invalid = (df < 1.0) || (nmeans < 2.0);

	    if (w > 0.0 && !invalid) {
		    double KeyQuant = 0.45 * Math.Pow (nmeans, -0.20);
		    double HighestQuant = 0.5 * Math.Log (nmeans);
		    double bigJ = nmeans - 1;
		    double RangeRightTail = Math.Log (nmeans * KeyQuant * 0.39894228);
		    double te = 0.45 / Math.Sqrt (df);
		    if (df <= 120) {
			    double HalfDf = 0.5 * df;
			    if (df == 1)
				    RangeRightTail = 1.93064705e-1;
			    else if (df == 2)
				    RangeRightTail = 2.93525326e-1;
			    else
				    RangeRightTail = Math.Sqrt (HalfDf) * sa[1] / (1.0 + ((sa[2] / HalfDf + sa[3]) / HalfDf + sa[4]) / HalfDf);
			    RangeRightTail = Math.Log (RangeRightTail * nmeans * KeyQuant * te);
		    }
		    double Offset = KeyQuant;

		    double[] Lvalue = new double[31];
		    double[] Lweight = new double[31];
		    Lvalue[1] = -1;
		    Lvalue[16] = -1;

		    double uppv = 1;
		    double lowv = 1;
		    for (int d3w = 1; d3w <= 15; d3w++) {
			    Offset -= KeyQuant;
			    do {
				    Offset = -Offset;
				    double QuantLevel = HighestQuant + Offset;
				    double TempProb = 0;
				    if (!((lowv <= 1e-4) && (d3w > 7))) {
					    double fScaledTerm = RangeRightTail - 0.5 * QuantLevel * QuantLevel;
					    double RightTailNormalLogLikelihood = Normal (QuantLevel, true);
					    double LogLikelValDiff = Normal (QuantLevel - w, true) - RightTailNormalLogLikelihood;

					    if (LogLikelValDiff > 0.0)
						    TempProb = Math.Exp (fScaledTerm + bigJ * Math.Log (LogLikelValDiff));

					    if (df <= 120) {
						    int i = -15;
						    do {
							    i += 15;
							    for (int i2 = 1; i2 <= 15; i2++) {
								    int i3 = i2 + i;
								    if (Lvalue[i3] <= 0.0) {
									    double LogStep = te * i2;
									    if (i2 < 15)
										    Lvalue[i3 + 1] = -1;
									    double Jv = Math.Exp (LogStep);
									    Lvalue[i3] = w * Jv;
									    Lweight[i3] = df * (LogStep + 0.5 - 0.5 * Jv * Jv);
								    }
								    double BelowFn = 0.0;

								    LogLikelValDiff = Normal (QuantLevel - Lvalue[i3], true) - RightTailNormalLogLikelihood;

								    if (LogLikelValDiff > 0.0)
									    BelowFn = Math.Exp (fScaledTerm + Lweight[i3] + bigJ * Math.Log (LogLikelValDiff));

								    TempProb += BelowFn;

								    if (!(BelowFn > 3e-5) && (i3 > 3 || d3w > 7))
									    break;
							    }

							    te = -te;
						    } while (te < 0.0);
					    }
				    }

				    ValueOfRangeFun += TempProb;
				    if (d3w > 7 && TempProb <= 1e-4 && uppv <= 1e-4)
					    return ValueOfRangeFun;
				    lowv = uppv;
				    uppv = TempProb;
			    } while (Offset > 0.0);
		    }
	    }

	    return ValueOfRangeFun;
	}

	/// <summary>
	/// Inverse of the studentized range distribution function, computed
	/// with a secant iteration starting from an approximation.
	/// </summary>
	#region RangeFun inverse for statistical distribution
	private double RangeStat (double UpperLim, double df, double nmeans) {
	    double rangestat, upper, x, dx, ex;
	    int iter, errind;
	    double[] ax = new double[10];

	    errind = 0;
	    if (df < 1 || nmeans < 2) {
		    errind = 1;
	    }
	    if (UpperLim < 0.90 || UpperLim > 0.99) {
		    errind = 2;
	    }
	    if (errind != 0) {
		    throw new ArgumentException ();
	    }
	    x = ALEXEP (UpperLim, df, nmeans);
	    upper = RangeFun (x, df, nmeans);
	    rangestat = x;
	    if (errind == 0) {
		    if (Math.Abs (upper - UpperLim) >= 1e-3) {
			    ex = 0;
			    if (upper > UpperLim) {
				    upper = 1.75 * UpperLim - 0.75 * upper;
			    }
			    if (upper < UpperLim) {
				    ex = UpperLim + (UpperLim - upper) * (1 - UpperLim) / (1 - upper) * 0.75;
			    }
			    if (ex < 0.80) {
				    ex = 0.8;
			    }
			    if (ex > .995) {
				    ex = .995;
			    }
			    ax[2] = ALEXEP (ex, df, nmeans);
			    if (errind == 0) {
				    for (iter = 2; iter <= 8; iter++) {
					    ex = RangeFun (ax[2], df, nmeans);
					    double sx = upper - UpperLim;
					    double ux = ex - UpperLim;
					    rangestat = 0.5 * (x + ax[2]);
					    dx = ux - sx;
					    if (Math.Abs (dx) > 0.0001) {
						    rangestat = (ux * x - sx * ax[2]) / dx;
					    }
					    if (Math.Abs (sx) >= Math.Abs (ux)) {
						    x = ax[2];
						    upper = ex;
					    }
					    if (Math.Abs (upper - UpperLim) < 0.005)
						    break;
					    ax[2] = rangestat;
				    }
			    }
		    }
	    }
	    return rangestat;
	}
	#endregion
	#region ALEXEP
	private static double ALEXEP (double ZValue, double df, double nmeans) {
	    double AlexepApprox;
	    AlexepApprox = AinvNormC(0.5 + 0.5 * ZValue);
	    if (df < 120) AlexepApprox = AlexepApprox + 0.25 * (AlexepApprox * AlexepApprox * AlexepApprox + AlexepApprox) / df;
	    double varq = 0.8843 - 0.2368 * AlexepApprox;
	    if (df < 120) varq = varq + (-1.214 + 1.208 * AlexepApprox) / df;
	    return AlexepApprox * (varq * Math.Log (nmeans - 1.0) + 1.4142);
	}
	#endregion

	private static double Normal(double ZValue, bool Complement) {
		NormalDistribution dist = NormalDistribution.Standard;

		if (Complement) {
			return dist.RightTailProbability(ZValue);
		}
		return dist.LeftTailProbability(ZValue);
	}

        private static double AinvNormC(double AValue) {
            return NormalDistribution.Standard.InverseDistributionFunction(AValue);
        }
    }
}
