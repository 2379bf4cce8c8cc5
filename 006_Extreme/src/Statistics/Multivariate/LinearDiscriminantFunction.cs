using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Statistics.Tests;

namespace Extreme.Statistics.Multivariate
{
    using Algorithms;

    /// <summary>
    /// Represents a particular linear discriminant function (one out of several).
    /// </summary>
    public class LinearDiscriminantFunction
    {
        /// <summary>
        /// Holds references rather than copies, so every property reads whatever the shared
        /// containers hold when it is called.
        /// </summary>
        private LinearDiscriminantAnalysis.GroupStatistics groupStatistics;
        private LinearDiscriminantAnalysis.ResultContainer results;
        /// <summary>
        /// Zero-based column or element index into each per-function array and matrix in the
        /// results and group statistics.
        /// </summary>
        private int functionIndex;

        /// <summary>
        /// Set from inside the assembly after construction; until then GetFTest returns null.
        /// </summary>
        internal FTest fTest;

        internal LinearDiscriminantFunction(
            LinearDiscriminantAnalysis.GroupStatistics groupStatistics, 
            LinearDiscriminantAnalysis.ResultContainer results,
            int functionIndex)
        {
            this.groupStatistics = groupStatistics;
            this.results = results;
            this.functionIndex = functionIndex;
        }

        /// <summary>
        /// Gets the proportion of variance explained by this function.
        /// </summary>
        /// <value>Returns the proportion of variance by this function. A value of 1.0
        /// means 100%</value>
        public double ProportionOfVariance
        {
            get
            {
                return results.ProportionsOfVariance[functionIndex];
            }
        }

        /// <summary>
        /// Gets the proportion of variance explained by this and all preceding functions
        /// </summary>
        /// <value>Returns the proportion of variance by this and all preceding functions.
        /// A value of 1.0
        /// means 100%</value>
        public double CumulativeProportionOfVariance
        {
            get
            {
                return results.CumulativeProportionsOfVariance[functionIndex];
            }
        }

        /// <summary>
        /// Gets the canonical correlation of this function
        /// </summary>
        /// <value>Returns the canonical correlation of this function. This is the
        /// Pearson correlation of the function's outcome with the category membership.</value>
        public double CanonicalCorrelation
        {
            get
            {
                return results.CanonicalCorrelations[functionIndex];
            }
        }

        /// <summary>
        /// Gets the likelihood ratio (also known as Wilks' lambda) for this and all
        /// following functions.
        /// </summary>
        /// <value>Returns the likelihood ratio for this and all following functions (also
        /// known as Wilks' lambda)</value>
        public double LikelihoodRatio
        {
            get
            {
                return results.LikelihoodRatios[functionIndex];
            }
        }

        /// <summary>
        /// Gets Wilks' lambda for this and all following functions.
        /// </summary>
        /// <value>Returns Wilks' lambda for this and all following functions. Also known
        /// as the likelihood ratio.</value>
        public double WilksLambda
        {
            get
            {
                return results.WilksLambdas[functionIndex];
            }
        }

        /// <summary>
        /// Gets the eigenvalue associated with the function.
        /// </summary>
        /// <value>Returns the eigenvalue associated with the function.</value>
        public double Eigenvalue
        {
            get
            {
                return results.FinalEigenvalues[functionIndex];
            }
        }

        /// <summary>
        /// Gets the difference in eigenvalues from the next function.
        /// </summary>
        /// <value>Returns the difference between this function's eigenvalue and the
        /// next function's eigenvalue.</value>
        public double EigenvalueDifference
        {
            get
            {
                int nextIndex = functionIndex + 1;
                // The last function has no successor, so NaN is returned instead of reading past
                // the end of FinalEigenvalues.
                if (nextIndex == results.ProportionsOfVariance.Length)
                {
                    return double.NaN;
                }
                else
                {
                    // Example: eigenvalues 2.5 and 0.75 give a difference of 1.75.
                    double ev1 = results.FinalEigenvalues[functionIndex];
                    double ev2 = results.FinalEigenvalues[nextIndex];
                    return ev1 - ev2;
                }
            }
        }

        /// <summary>
        /// Gets the coefficients of this function
        /// </summary>
        /// <value>Returns the coefficients of this function - i.e. values that can
        /// be used to compute outcomes from predictor variables.</value>
        public Vector<double> Coefficients
        {
            get
            {
                // Each function's coefficients are stored as one column, selected by
                // functionIndex.
                return results.MultivariateNormalDistributionCoefficients.GetColumn(functionIndex);
            }
        }

        /// <summary>
        /// Gets the eigenvector of this function
        /// </summary>
        /// <value>Returns the eigenvector of this function.</value>
        public Vector<double> Eigenvector
        {
            get
            {
                return results.Eigenvectors.GetColumn(functionIndex);
            }
        }

        /// <summary>
        /// Gets the value of the function at the category centroids.
        /// </summary>
        /// <value>
        /// Returns the value of the function at each category's centroid.
        /// A vector with an entry for each category is returned.
        /// </value>
        public Vector<double> ValueAtGroupCentroid
        {
            get
            {
                // Rows are categories and columns are functions, so this column holds one value
                // per category.
                return groupStatistics.CategoryCentroids.GetColumn(functionIndex);
            }
        }

        /// <summary>
        /// Gets the hypothesis test on this function's canonical correlation
        /// </summary>
        /// <returns>Returns a hypothesis test performed on this function's canonical
        /// correlation. The null hypothesis is that the correlation is 0 - 
        /// i.e. the function and the categories are independent.</returns>
        public FTest GetFTest()
        {
            return fTest;
        }

        /// <summary>
        /// Gets the index of this function.
        /// </summary>
        /// <value>The index of this function starting at 0.</value>
        public int Index
        {
            get
            {
                return functionIndex;
            }
        }
    }
}
