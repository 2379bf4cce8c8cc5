using System;
using Extreme;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;

namespace Extreme.Statistics.Multivariate
{
    /// <summary>
    /// Contains the information relevant to one principal component.
    /// </summary>
    public class PrincipalComponent
    {
        private PrincipalComponentAnalysis model;
        private Vector<double> value;
        private Vector<double> score;
        private int index;

        internal PrincipalComponent(PrincipalComponentAnalysis model, int index)
        {
            this.model = model;
            this.index = index;
        }

        /// <summary>
        /// The proportion of the total variance in the basis variables explained by this
        /// principal component.
        /// </summary>
        public double ProportionOfVariance
        {
            get
            {
                return model.varianceProportions[index];
            }
        }

        /// <summary>
        /// The cumulative proportion of the total variance in the basis variables explained by the
        /// current and all preceeding principal components.
        /// </summary>
        public double CumulativeProportionOfVariance
        {
            get
            {
                return model.cumulativeVarianceProportions[index];
            }
        }

        /// <summary>
        /// Returns the eigenvalue corresponding this principal component.
        /// </summary>
        public double Eigenvalue
        {
            get
            {
                // Singular values come from the centered and scaled data matrix, so squaring one
                // gives this component's eigenvalue of the cross-product matrix X'X, not divided
                // by the number of rows.
                var sv = model.svd[index];
                return sv * sv;
            }
        }

        /// <summary>
        /// Returns the difference between the eigenvalue of this component and the eigenvalue of the
        /// next component.
        /// </summary>
        public double EigenvalueDifference
        {
            get
            {
                // The last component has no successor, so its difference is NaN rather than an
                // index past the end.
                int i = index + 1;
                if (i == model.varianceProportions.Length)
                    return Double.NaN;
                var sv1 = model.svd[index];
                var sv2 = model.svd[i];
                return sv1 * sv1 - sv2 * sv2;
            }
        }

        /// <summary>
        /// Returns the eigenvector corresponding to this principal component, that is, the
        /// vector of factor loadings.
        /// </summary>
        public Vector<double> Value
        {
            get
            {
                // Cached on first access. Later reads return the same vector instance, so callers
                // that modify it affect every later reader.
                if (value == null)
                    value = model.componentMatrix.GetColumn(index);
                return value;
            }
        }

        /// <summary>
        /// Returns the eigenvector of this principal component, scaled by the reciprocal
        /// square root of its eigenvalue and oriented so that its first element
        /// is not negative.
        /// </summary>
        public Vector<double> Eigenvector
        {
            get
            {
                if (score == null)
                {
                    score = model.componentMatrix.GetColumn(index);
                    var sign = score[0] >= 0 ? 1 : -1;
                    score = sign / Math.Sqrt(Eigenvalue) * score;
                }
                return score;
            }
        }

        /// <summary>
        /// Returns a chi-square test for this principal component.
        /// </summary>
        public SimpleHypothesisTest GetChiSquareTest()
        {
            var p = model.varianceProportions.Length;
            var m = index + 1;
            // Degrees of freedom for the test on the components after this one. For example, with
            // p = 4 and index 0, m = 1 and d = (4-1-1)(4-1+2)/2 = 5.
            var d = (p - m - 1) * (p - m + 2) / 2;
            // The statistic was computed once in FitCore. This only pairs it with the matching
            // chi-square distribution.
            return new SimpleHypothesisTest(model.psi[index],
                new ChiSquareDistribution(d));
        }

        /// <summary>
        /// Returns the index of the eigenvalue/eigenvector pair corresponding to this principal component.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
        }

        public PrincipalComponentAnalysis Model
        {
            get
            {
                return model;
            }
        }
    }

    /// <summary>
    /// A read-only view over the array built in FitCore, with one entry per fitted component in
    /// index order.
    /// </summary>
    public class PrincipalComponentCollection :
        System.Collections.ObjectModel.ReadOnlyCollection<PrincipalComponent>
    {
        internal PrincipalComponentCollection(PrincipalComponent[] components) :
            base(components)
        {

        }
    }
}
