/*
 * Gives the distribution function of a Kolmogorov-Smirnov statistic by scaling x by the square
 * root of an effective sample size and evaluating the asymptotic tail function Q. Only the
 * distribution function and Mean return values; the other members throw.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;
using Extreme.Statistics;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
  using Random = System.Random;
  internal class KolmogorovSmirnovDistribution : ContinuousDistribution
  {
    double sampleSize;
    double factor;

    public KolmogorovSmirnovDistribution(int sampleSize)
    {
      this.sampleSize = sampleSize;
      factor = Math.Sqrt(this.sampleSize);
    }

    public KolmogorovSmirnovDistribution(int sampleSize1, int sampleSize2)
    {
      // Uses the effective size n1*n2/(n1+n2) for the two-sample case, for example 4*12/16 = 3.
      this.sampleSize = ((double)sampleSize1 * sampleSize2)
        / ((double)sampleSize1 + sampleSize2);
      factor = Math.Sqrt(sampleSize);
    }

    private static double Q(double lambda)
    {
      // For lambda below 0.27, Q is taken as exactly 1, so the distribution function returns 0.
      if (lambda < 0.27)
        return 1.0;

      if (lambda < 1.0)
      {
        // The three exponentials use x, 9x and 25x, the squares of the odd numbers 1, 3 and 5.
        double x = -Math.PI * Math.PI / 8 / (lambda * lambda);

        return 1 - 2.5066282746310007 / lambda
          * (Math.Exp(x) + Math.Exp(9 * x) + Math.Exp(25 * x));
      }
      else
      {
        double sum = 0.0;
        double a2 = Math.Exp(-2 * lambda * lambda);
        double term = a2;
        double w = a2 * a2;
        double sign = 1;
        // Sums the alternating series of exp(-2k²λ²). The factor a2 grows by w = exp(-4λ²) on each
        // pass, so term runs through exp(-2λ²), exp(-8λ²), exp(-18λ²), and so on, until it reaches
        // 1E-16 or less.
        do
        {
          sum = sum + sign * term;
          sign = -sign;
          a2 = a2 * w;
          term = term * a2;
        } while (term > 1E-16);
        return 2 * sum;
      }
    }

    public override double DistributionFunction(double x)
    {
      // Q is the upper tail, so the distribution function is its complement at the scaled
      // argument.
      return 1 - Q(factor * x);
    }

    public override double Mean
    {
      get { return 0.0; }
    }

    public override double GetRandomVariate(Random random)
    {
      throw new NotSupportedException();
    }

    public override double ProbabilityDensityFunction(double x)
    {
      throw new NotSupportedException();
    }

    public override double Variance
    {
      get { throw new NotSupportedException(); }
    }

    public override double Skewness
    {
      get { throw new NotSupportedException(); }
    }

    public override double Kurtosis
    {
      get { throw new NotSupportedException(); }
    }
  }
}
