using System;
using System.Globalization;

using Extreme.Mathematics;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Tests;

namespace Extreme.DataAnalysis
{
	/// <summary>
	/// Represents an scalar model parameter and associated statistics.
	/// </summary>
	/// <include file='../../Examples/Documentation.xml' path='/Examples/Fitting/Parameter/Class/*'/>
	public class Parameter
	{
		private Func<double, Interval> confidenceIntervalFunction;
		private IVector data;
		private string name;
		private double value;
		private double standardError;
		private Statistics.Distributions.ContinuousDistribution distribution;

		internal Parameter(string name, IVector data, double value, double standardError, 
			Statistics.Distributions.ContinuousDistribution distribution)
		{
			this.name = name;
			this.data = data;
			this.value = value;
			this.standardError = standardError;
			this.distribution = distribution;
		}

		internal Func<double, Interval> ConfidenceIntervalFunction
		{
			get
			{
				return confidenceIntervalFunction;
			}
			set
			{
				confidenceIntervalFunction = value;
			}
		}

		/// <summary>
		/// Computes an exponentially transformed parameter.
		/// </summary>
		public static TransformedParameter Exp(Parameter parameter)
		{
			return new TransformedParameter(parameter.name, parameter.data,
				parameter.value, parameter.standardError,
				parameter.distribution,
				Math.Exp, Math.Exp);
		}

		static Func<double, double> logFunction = Math.Log;
		/// <summary>
		/// Derivative of the logarithm, used by the delta method to scale the standard error; it is
		/// undefined at a value of zero.
		/// </summary>
		static Func<double, double> derivativeOfLog = p => 1 / p;

		/// <summary>
		/// Computes a logarithmically transformed parameter.
		/// </summary>
		public static TransformedParameter Log(Parameter parameter)
		{
			return new TransformedParameter(parameter.name, parameter.data,
				parameter.value, parameter.standardError,
				parameter.distribution,
				logFunction, derivativeOfLog);
		}

		/// <summary>
		/// Gets a confidence interval for a given confidence level.
		/// </summary>
		public virtual Interval GetConfidenceInterval(double confidenceLevel)
		{
			if (confidenceLevel < 0.0 || confidenceLevel > 1.0)
				throw new ArgumentOutOfRangeException("confidenceLevel");
			// A supplied interval function overrides the distribution-based interval below.
			if (confidenceIntervalFunction != null)
				return confidenceIntervalFunction(confidenceLevel);

			// For confidence level 0.95 this is the 0.975 quantile, which is about 1.96 under a
			// standard normal.
			double high = distribution.InverseDistributionFunction(
				0.5 * (1.0 + confidenceLevel));
			// For a symmetrical distribution the lower quantile is the negated upper one, which
			// saves a second inverse evaluation.
			double low = distribution.IsSymmetrical ? -high :
				distribution.InverseDistributionFunction(0.5 * (1.0 - confidenceLevel));
			return new Interval(value + standardError * (low), 
				value + standardError * (high));
		}

		/// <summary>
		/// Gets the name of the parameter.
		/// </summary>
		/// <value>The name of the parameter.</value>
		public string Name
		{
			get { return name; }
			internal set { name = value; }
		}

		/// <summary>
		/// Gets the value of the parameter.
		/// </summary>
		/// <value>The parameter value.</value>
		public double Value
		{
			get { return value; }
		}

		/// <summary>
		/// Gets the standard error of the parameter.
		/// </summary>
		/// <value>The standard error.</value>
		public double StandardError
		{
			get { return standardError; }
		}

		/// <summary>
		/// Gets the sampling distribution of the parameter.
		/// </summary>
		/// <value>The sampling distribution.</value>
		public Statistics.Distributions.ContinuousDistribution Distribution
		{
			get { return distribution; }
		}

		/// <summary>
		/// Gets the statistic (number of standard deviations from the expectation).
		/// </summary>
		/// <value>The statistic.</value>
		public virtual double Statistic
		{
			// The statistic tests against zero; a zero standard error gives an infinite or NaN
			// result.
			get { return value / standardError; }
		}

		/// <summary>
		/// Gets the probability associated with t-distributed test statistic than a given statistic.
		/// </summary>
		/// <value>The p value.</value>
		public virtual double PValue
		{
			// Two-sided p-value, found by doubling the lower tail at minus the absolute statistic.
			get { return 2 * distribution.DistributionFunction(-Math.Abs(Statistic)); }
		}

		/// <summary>
		/// Gets the significance test for the parameter.
		/// </summary>
		/// <value>The significance test.</value>
		public SimpleHypothesisTest GetSignificanceTest()
		{
			return new SimpleHypothesisTest(Statistic, Distribution);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="Parameter"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="Parameter"/>.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "{0,-20}{1,10:F5}{2,10:F5}{3,8:F2} {4,7:F4}", name,
				Value, StandardError, Statistic, PValue);
		}

		/// <summary>
		/// Gets the sampled variable, or <c>null</c> if the distribution is not
		/// an empirical distribution.
		/// </summary>
		/// <value>The variable.</value>
		public IVector Variable
		{
			get { return data; }
		}

		/// <summary>
		/// Gets the results of the T test.
		/// </summary>
		public OneSampleTTest GetTTest()
		{
			// Without the sampled data, the t-test is rebuilt from the estimate, so this requires
			// a Student t sampling distribution.
			if (Variable == null || Variable.As<double>() == null)
			{
				// If we only have the estimated value, we can use the standard error to 
				// conduct a t-test.
				var studentT = Distribution as Statistics.Distributions.StudentTDistribution;
				if (studentT == null)
				{
					throw new InvalidOperationException(
						"The t-test is only available for parameters with a student-t sampling distribution.");
				}
				// Standard error times the square root of the degrees of freedom gives the
				// standard deviation OneSampleTTest expects; for example 0.5 with 16 degrees of
				// freedom gives 2.
				return new OneSampleTTest(Value, StandardError * Math.Sqrt(studentT.DegreesOfFreedom), 
					(int)studentT.DegreesOfFreedom, 0);
			}
			else
			{
				// If we have the sampled variable, we can conduct a t-test on the variable.
				return new OneSampleTTest(Variable.As<double>(), 0);
			}
		}
	}
}
