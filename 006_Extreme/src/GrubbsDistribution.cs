/*
 * Gives the distribution of a Grubbs-type statistic for a sample of a given size, using a Student
 * t distribution with size minus 2 degrees of freedom as its base. The inverse and the
 * distribution function convert between t quantiles and the statistic. The mean and variance are
 * fixed at 0 and 1.
 */
using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;

namespace Extreme
{
    class GrubbsDistribution : ContinuousDistribution
    {
        int sampleSize;
        StudentTDistribution studentsT;

        public GrubbsDistribution(int sampleSize)
        {
            this.sampleSize = sampleSize;
            // The degrees of freedom are only positive when sampleSize is above 2.
            this.studentsT = new Statistics.Distributions.StudentTDistribution(sampleSize - 2);
        }

        public override double Mean
        {
            get
            {
                return 0;
            }
        }

        public override double Variance
        {
            get
            {
                return 1;
            }
        }

        public override double InverseDistributionFunction(double probability)
        {
            // This is the smaller tail probability divided by n. For example, n = 10 and p = 0.975
            // give (0.5 - 0.475) / 10 = 0.0025.
            double gt = (0.5 - Math.Abs(probability - 0.5)) / sampleSize;
            double t = studentsT.InverseDistributionFunction(gt);
            if (probability > 0.5)
                t = -t;
            // This maps t to (n - 1)t / sqrt(n(n - 2 + t²)), which keeps the sign of t.
            return (sampleSize - 1) * t / Math.Sqrt(sampleSize * (sampleSize - 2 + t * t));
        }

        public override double DistributionFunction(double x)
        {
            // The inverse of InverseDistributionFunction: x gives t² = n(n - 2)x² / ((n - 1)² - n x²), and the tail
            // beyond x is n times the Student t tail beyond t (at most 1/2). The density returns NaN.
            double x2 = x * x, d = (sampleSize - 1.0) * (sampleSize - 1.0) - sampleSize * x2;
            double tail = d <= 0 ? 0 : Math.Min(0.5, sampleSize * studentsT.DistributionFunction(-Math.Sqrt(sampleSize * (sampleSize - 2.0) * x2 / d)));
            return x > 0 ? 1 - tail : tail;
        }

        public override double ProbabilityDensityFunction(double x)
        {
            return double.NaN;
        }

        public override string StatisticSymbol
        {
            get
            {
                return "G";
            }
        }
    }


}
