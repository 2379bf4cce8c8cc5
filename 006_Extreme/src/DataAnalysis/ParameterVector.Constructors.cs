using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;

namespace Extreme.DataAnalysis
{
    public partial class ParameterVector
    {
        /// <summary>The estimates <paramref name="values"/> with no covariances: standard errors are NaN.</summary>
        public ParameterVector(Vector<double> values)
            : this(values, null, noDistribution)
        {
        }

        /// <summary>
        /// The estimates <paramref name="values"/>, keyed by their index, with their covariance matrix and the distribution
        /// of their statistics under the null hypothesis.
        /// </summary>
        public ParameterVector(Vector<double> values, SymmetricMatrix<double> covarianceMatrix, ContinuousDistribution distribution)
            : base(values.Length, new ArraySlice<Parameter>(values.Length), ArrayAttributes.Default)
        {
            var index = values.Index ?? Extreme.DataAnalysis.Index.Default(values.Length);
            this.values = values.ToDenseVector();
            this.values.Index = index;
            Index = index;
            this.distribution = distribution;
            for (int i = 0; i < Length; i++)
            {
                double standardError = covarianceMatrix == null ? double.NaN : Math.Sqrt(covarianceMatrix[i, i]);
                SetValue(new Parameter(Convert.ToString(index[i]), null, values[i], standardError, distribution), i);
            }
            this.values.ProtectInPlace(ArrayMutability.Immutable);
            ProtectInPlace(ArrayMutability.Immutable);
            if (covarianceMatrix != null)
                this.covariances = covarianceMatrix.ProtectInPlace(ArrayMutability.Immutable);
        }
    }
}
