using System;
using System.Collections.Generic;
using System.Security;
using System.Runtime.Serialization;

using Extreme.Statistics.Distributions;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme.DataAnalysis
{
	/// <summary>
	/// Models a parameter vector.
	/// </summary>
	/// <include file='../../Examples/Documentation.xml' path='/Examples/Fitting/ParameterVector/Class/*'/>
	public partial class ParameterVector : DenseVector<Parameter>
	{
		ContinuousDistribution distribution;
		Vector<double> values;
		Matrix<double> covariances;
		Vector<double> standardErrors;
		Vector<double> statistics;

		internal ParameterVector(DenseVector<Parameter> parameters, SymmetricMatrix<double> covariances,
			ContinuousDistribution distribution)
			: base(parameters.Length, parameters.Storage, parameters.Attributes)
		{
			Index = parameters.Index;
			// The parameter vector, its values and its covariances are all made immutable once
			// built.
			ProtectInPlace(ArrayMutability.Immutable);
			this.values = parameters.Map(p => p.Value).ProtectInPlace(ArrayMutability.Immutable);
			this.covariances = covariances.ProtectInPlace(ArrayMutability.Immutable) as SymmetricMatrix<double>;
			this.distribution = distribution;
		}

		internal ParameterVector(IEnumerable<string> names, Vector<double> values, 
			SymmetricMatrix<double> covarianceMatrix, ContinuousDistribution distribution)
			: base(values.Length, new ArraySlice<Parameter>(values.Length), ArrayAttributes.Default)
		{
			var index = Extreme.DataAnalysis.Index.Create(names);
			// The values share the parameter index, so they can be looked up by parameter name.
			values.Index = index;
			Index = index;
			this.values = values.ProtectInPlace(ArrayMutability.Immutable);

			for (int i = 0; i < Length; i++)
			{
				var item = new Parameter(index[i], null, values[i],
					Math.Sqrt(covarianceMatrix[i, i]), distribution);
				SetValue(item, i);
			}

			this.covariances = covarianceMatrix.ProtectInPlace(ArrayMutability.Immutable) as SymmetricMatrix<double>;
			this.distribution = distribution;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterVector"/> class with serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds all data.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that additional context information.</param>
		protected ParameterVector(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			distribution = (ContinuousDistribution)info.GetValue("distribution",
				typeof(ContinuousDistribution));
			values = (Vector<double>)info.GetValue("values", typeof(Vector<double>));
			covariances = (Matrix<double>)info.GetValue("covarianceMatrix", typeof(Matrix<double>));
			// The standard errors and statistics are cached lazily and may be serialized as null;
			// the properties rebuild them on first use.
			standardErrors = (Vector<double>)info.GetValue("standardErrors", typeof(Vector<double>));
			statistics = (Vector<double>)info.GetValue("statistics", typeof(Vector<double>));
		}

		static ContinuousDistribution noDistribution = new ContinuousUniformDistribution(double.NegativeInfinity,
			double.PositiveInfinity);


		/// <summary>
		/// Sets the <see cref="SerializationInfo"/> with information about the collection.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds all data.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that additional context information.</param>
		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("distribution", distribution,
				typeof(ContinuousDistribution));
			info.AddValue("values", values, typeof(Vector<double>));
			info.AddValue("covarianceMatrix", covariances, typeof(Matrix<double>));
			info.AddValue("standardErrors", standardErrors, typeof(Vector<double>));
			info.AddValue("statistics", statistics, typeof(Vector<double>));
		}

		/// <summary>
		/// Sets a value to the element at the given index.
		/// </summary>
		/// <param name="value">The value to assign to the element.</param>
		/// <param name="index">The index of the element.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para>
		/// <paramref name="index"/> is equal to or greater than <see cref="Vector.Length"/>.
		/// </para>
		/// <para>-or-</para>
		/// <para>
		/// <paramref name="index"/> is less than 0.
		/// </para></exception>
		public override void SetValue(Parameter value, int index)
		{
			base.SetValue(value, index);
			// Writes straight into the storage so the parallel values vector stays in step even
			// though it is protected as immutable; this assumes values is dense.
			var valuesArray = (values as DenseVector<double>).Storage;
			valuesArray[index] = value.Value;
		}

		/// <summary>
		/// Gets the values of the parameters.
		/// </summary>
		/// <value>The values.</value>
		public Vector<double> Values
		{
			get { return values; }
		}

		/// <summary>
		/// Gets the covariance matrix of the parameters.
		/// </summary>
		/// <value>The covariance matrix.</value>
		public SymmetricMatrix<double> CovarianceMatrix
		{
			get { return covariances as SymmetricMatrix<double>; }
		}

		/// <summary>
		/// Gets the standard errors of the parameters.
		/// </summary>
		/// <value>The standard errors.</value>
		public Vector<double> StandardErrors
		{
			get
			{
				if (standardErrors == null)
				{
					// Computed on first access from the covariance diagonal and then cached.
					standardErrors = Vector.Sqrt<double>(covariances.GetDiagonal());
				}
				return standardErrors;
			}
		}

		/// <summary>
		/// Gets the statistics of the parameters
		/// </summary>
		/// <value>The statistics.</value>
		public Vector<double> Statistics
		{
			get
			{
				if (statistics == null)
				{
					// Computed on first access as value divided by standard error for each
					// parameter, then cached.
					statistics = Vector.ElementwiseDivide(this.values, StandardErrors);
				}
				return statistics;
			}
		}

		/// <summary>
		/// Gets the sampling distribution of the parameters.
		/// </summary>
		/// <value>The sampling distribution.</value>
		public ContinuousDistribution Distribution
		{
			get { return distribution; }
		}

		/// <summary>
		/// Computes a parameter from the parameter vector and its gradient.
		/// </summary>
		public Parameter Map(Func<Vector<double>, double> function, Func<Vector<double>, Vector<double>, Vector<double>> gradient)
		{
			double value = function(values);
			// Delta method: the variance of a function of the parameters is gᵀ Σ g, where g is its
			// gradient at the estimates.
			Vector<double> grad = gradient(values, null);
			double variance = grad.DotProduct(covariances * grad);
			// The mapped parameter has no name and no data.
			return new Parameter(null, null, value, Math.Sqrt(variance), distribution);
		}
	}
}
