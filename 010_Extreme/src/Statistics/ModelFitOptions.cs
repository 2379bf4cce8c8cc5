/*
 * Abstract store of fitting options, each read or set by name with a type argument, whose names
 * are listed as a vector.
 */
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;
using Extreme.DataAnalysis;

namespace Extreme.Statistics
{
	public abstract class ModelFitOptions
	{
		public abstract T GetOption<T>(string name);

		public abstract void SetOption<T>(string name, T value);

		public abstract Vector<string> GetOptionNames();
	}
}
