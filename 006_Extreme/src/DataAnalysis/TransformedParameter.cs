using System;

using Extreme.Statistics.Distributions;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Tests;


namespace Extreme.DataAnalysis
{
	/// <summary>
	/// Represents the value and standard error of a parameter function, such as an
	/// exponentially or logarithmically transformed parameter.
	/// </summary>
	/// <include file='../../Examples/Documentation.xml' path='/Examples/Fitting/TransformedParameter/Class/*'/>
	public class TransformedParameter : Parameter
	{
		Func<double, double> function;
		Func<double, double> derivative;
		double baseValue;
		double baseStandardError;

		/// <summary>
		/// Delta method: the transformed value is f(x) and its standard error is |f'(x)| times the
		/// base error; for Exp with x=0 and error 0.1 this gives value 1 and error 0.1.
		/// </summary>
		internal TransformedParameter(string name, IVector data, double baseValue, double baseStandardError,
			Statistics.Distributions.ContinuousDistribution distribution, Func<double, double> function, Func<double, double> derivative)
			: base(name, data, function(baseValue),
			Math.Abs(derivative(baseValue)) * baseStandardError, distribution)
		{
			this.baseValue = baseValue;
			this.baseStandardError = baseStandardError;
			this.function = function;
			this.derivative = derivative;
		}

		/// <summary>
		/// Gets a confidence interval for a given confidence level.
		/// </summary>
		public override Interval GetConfidenceInterval(double confidenceLevel)
		{
			if (confidenceLevel < 0.0 || confidenceLevel > 1.0)
				throw new ArgumentOutOfRangeException("confidenceLevel");
			// The interval is built on the untransformed scale and its bounds are then mapped, so
			// f should be increasing for the bounds to stay in order.
			var interval = base.GetConfidenceInterval(confidenceLevel);
			double halfWidth = 0.5 * (interval.UpperBound - interval.LowerBound) / Math.Abs(derivative(baseValue));
			return new Interval(function(baseValue - halfWidth), function(baseValue + halfWidth));
		}

		/// <summary>
		/// Gets the statistic (number of standard deviations from the expectation).
		/// </summary>
		/// <value>The statistic.</value>
		public override double Statistic
		{
			// Tests the untransformed parameter, so the statistic and p-value match those of the
			// base parameter.
			get { return this.baseValue / this.baseStandardError; }
		}
	}
}
