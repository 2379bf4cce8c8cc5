using System;
using System.Linq;
using Extreme;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Curves;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;

namespace Extreme.Statistics.Multivariate
{
    /// <summary>
    /// Principal components analysis (abbreviated PCA) is a technique for
    /// transforming a set of multivariate data to a new set of
    /// uncorrelated variables. It is closely related to <b>factor analysis</b>,
    /// although this term is rather vaguely (not to say incoherently) defined.
    /// </summary>
    /// <remarks>
    /// <para>
    /// PCA is computed from the covariance matrix or the correlation matrix of
    /// the data. The covariance matrix measures the correlation between the
    /// variables, whereas the correlation matrix is the covariance matrix of the
    /// scaled variables. In some cases, the analysis is done on a matrix of
    /// association such as a <b>correlation matrix</b>. In any case, the principal
    /// components are the eigenvectors of the specified matrix, sorted by
    /// their eigenvalues. Each eigenvalue is the variance of the corresponding
    /// principal component, and the principal components are uncorrelated.
    /// </para>
    /// <para>
    /// The analysis also provides the scores of the observation units, for
    /// most purposes a more important result. The scores are the values of the
    /// principal components for every observation unit in the data, and they are found
    /// by projecting the raw variables onto the lower-dimensional coordinate
    /// system of the eigenvectors. The <b>PrincipalComponentAnalysis</b>
    /// class provides the
    /// <see cref="PrincipalComponentAnalysis.Transform(Matrix{double})" />
    /// method to do this.
    /// </para>
    /// <para>
    /// Because the data is projected onto an orthogonal coordinate system,
    /// a part of the variability in the original data is lost unless as many
    /// components as there are variables are retained. However, because
    /// PCA gives the components in order of declining variance, it is often
    /// possible to discard the last few components in order to simplify
    /// analysis with only a negligible loss of information, e.g. less than
    /// 2% of the total variance in the raw variables.
    /// </para>
    /// <para>
    /// The variables contributing the most to a specific principal component
    /// are the ones having the highest absolute values or "loadings" for that
    /// component.
    /// </para>
    /// </remarks>
    public sealed class PrincipalComponentAnalysis : TransformationModel
    {
        internal Vector<double> svd;
        internal Matrix<double> componentMatrix;
        private Matrix<double> scoreMatrix;
        private PrincipalComponentCollection components;
        internal DenseVector<double> psi;
        internal Vector<double> varianceProportions;
        internal Vector<double> cumulativeVarianceProportions;
        private int numberOfComponents;
        private bool center = true;
        private ScalingMethod scalingMethod = ScalingMethod.UnitVariance;
        private LinearTransformation tresult;
        Matrix<double> x;
        
        /// <summary>
        /// Constructs a PCA model from the selected variables in the data set.
        /// </summary>
        /// <param name="dataFrame">The data frame containing the variables.</param>
        /// <param name="variableNames">A list of variables to be analyzed.</param>
        /// <remarks>
        /// <para>
        /// PCA is an exploratory technique that does not involve a dependent
        /// <b>response variable</b>. In contrast to for instance linear regression,
        /// it does not predict the value of a variable from the other variables.
        /// Therefore, this class does not follow the <b>formula interface</b> pattern
        /// used by the statistical models that do involve a response variable.
        /// However, it allows the analyst to specify in her PCA model a subset
        /// of the variables found in the data frame.
        /// </para>
        /// </remarks>
        public PrincipalComponentAnalysis(IDataFrame dataFrame,
            string[] variableNames) : base(dataFrame, variableNames)
        {
        }

        /// <summary>
        /// Constructs a PCA model using a formula listing the basis variables.
        /// </summary>
        /// <param name="dataFrame">An <b>IDataframe</b> object containing the data.</param>
        /// <param name="formula">A <b>formula</b> consisting only of explanatory variables.</param>
        /// <remarks>
        /// <para>
        /// PCA is an exploratory technique that does not involve a dependent
        /// <b>response variable</b>. In contrast to for instance linear regression,
        /// it does not predict the value of a variable from the other variables.
        /// Therefore, this class does not follow the <b>formula interface</b> pattern
        /// used by the statistical models that do involve a response variable.
        /// However, it allows the analyst to specify in the model a subset
        /// of the variables found in the data frame.
        /// </para>
        /// </remarks>
        public PrincipalComponentAnalysis(IDataFrame dataFrame,
            string formula) : base(dataFrame, formula)
        {
        }

        /// <summary>
        /// Constructs a PCA model based on the entire data set.
        /// </summary>
        public PrincipalComponentAnalysis(IDataFrame dataFrame) :
            base(dataFrame, (string[])null)
        {
        }

        /// <summary>
        /// Constructs a PCA model from the columns of a matrix.
        /// </summary>
        public PrincipalComponentAnalysis(Matrix<double> data) :
            base(data, (string[])null)
        {
        }

        /// <summary>
        /// Constructs a PCA model from an array of vectors.
        /// </summary>
        public PrincipalComponentAnalysis(Vector<double>[] variables) :
            base(variables, null)
        {
        }

        /// <summary>
        /// Fits a PCA model to the specified data.
        /// </summary>
        protected override void FitCore(ModelInput input, System.Threading.Tasks.ParallelOptions parallelOptions)
        {
            var matrix = input.Features.AsMatrix<double>();
            var n = matrix.RowCount;

            // The centering and scaling found here are kept so that Transform, InverseTransform
            // and GetPredictions apply exactly the same mapping as the fit.
            tresult = LinearTransformation.Standardize(matrix, center, scalingMethod, null);

            x = tresult.Apply(matrix);

            // At most min(rows, columns) components can carry variance, so only that many
            // PrincipalComponent objects are created.
            var numberOfComponents = Math.Min(n, x.ColumnCount);
            var svd = x.GetSingularValueDecomposition(
                SingularValueDecompositionFactors.Thin, true);
            svd.Decompose();
            scoreMatrix = svd.LeftSingularVectors;
            this.svd = svd.SingularValues;
            componentMatrix = svd.RightSingularVectors;

            // A thin SVD can return fewer singular values than there are columns when rows are
            // fewer. Padding with zeros keeps svd indexable by every column of componentMatrix.
            if (this.svd.Length < componentMatrix.ColumnCount)
            {
                var newVector = Vector.Create<double>(componentMatrix.ColumnCount);
                this.svd.CopyTo(newVector);
                this.svd = newVector;
            }

            // Squared singular values are proportional to the eigenvalues of the covariance or
            // correlation matrix, so their ratios give variance proportions.
            var eigvals = Vector.ElementwisePow(this.svd, 2);

            // DivideInPlace overwrites eigvals, so the cumulative sum below runs over proportions
            // and ends at 1. For example, singular values 3 and 1 give eigenvalues 9 and 1,
            // proportions 0.9 and 0.1, and cumulative values 0.9 and 1.0.
            var psi1 = eigvals.DivideInPlace(eigvals.Sum()).ProtectInPlace(ArrayMutability.Immutable);
            // Both vectors are made immutable because the properties hand them out directly.
            varianceProportions = psi1;
            cumulativeVarianceProportions = eigvals.CumulativeSum().ProtectInPlace(ArrayMutability.Immutable);
            var comps = new PrincipalComponent[numberOfComponents];
            for (int i = 0; i < comps.Length; i++)
            {
                comps[i] = new PrincipalComponent(this, i);
            }
            components = new PrincipalComponentCollection(comps);

            // psi[k] is a test statistic for the components from k on. It compares the log of the
            // mean of the remaining values with the mean of their logs, using a factor n -
            // (2c+5)/6. psi for the last component is never assigned and stays 0.
            this.psi = Vector.Create<double>(numberOfComponents);
            var e = this.svd[numberOfComponents - 1] * this.svd[numberOfComponents - 1];
            var logsum = Math.Log(e);
            var sum = e;
            // The loop runs backward so logsum and sum gather the trailing values from k to the
            // end in one pass.
            for (int k = numberOfComponents - 2; k >= 0; k--)
            {
                var ek = this.svd[k] * this.svd[k];
                logsum += Math.Log(ek);
                sum += ek;
                this.psi[k] = (n - (2.0 * numberOfComponents + 5) / 6.0) *
                    (-logsum + (numberOfComponents - k) *
                    (Math.Log(sum) - Math.Log(numberOfComponents - k)));
            }

        }
        
        /// <summary>
        /// Gets or sets the method by which the variables are scaled for analysis according
        /// to the statistical <b>ScalingMethod</b>.
        /// </summary>
        public ScalingMethod ScalingMethod
        {
            get { return scalingMethod; }
            set { scalingMethod = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the variables are to be standardized,
        /// that is, scaled to a mean of 0 and a variance of 1. If this is <b>false</b>,
        /// PCA is computed from the covariance matrix, otherwise from the correlation
        /// matrix.
        /// </summary>
        [Obsolete("Use the ScalingMethod property instead.")]
        public bool Standardize
        {
            get
            {
                // Any scaling other than None counts as standardized.
                return scalingMethod != ScalingMethod.None;
            }
            set
            {
                if (value == false)
                {
                    scalingMethod = ScalingMethod.None;
                }
                else
                {
                    // Setting true keeps an already chosen non-None scaling method and switches to
                    // UnitVariance only from None.
                    if (scalingMethod == ScalingMethod.None)
                        scalingMethod = ScalingMethod.UnitVariance;
                }
            }
        }

        /// <summary>
        /// Gets the proportion of the total variance accounted for by the principal component with the same index.
        /// </summary>
        public Vector<double> VarianceProportions
        {
            get
            {
                Validate();
                return varianceProportions;
            }
        }

        /// <summary>
        /// Gets the cumulative proportion of the total variance accounted for by the
        /// corresponding principal component as well as all principal components with
        /// a lower index. For instance, the third element is
        /// <b>VarianceProportions[0] + VarianceProportions[1] + VarianceProportions[2]</b>.
        /// </summary>
        public Vector<double> CumulativeVarianceProportions
        {
            get
            {
                Validate();
                return cumulativeVarianceProportions;
            }
        }

        /// <summary>
        /// Returns a collection of the principal components.
        /// </summary>
        public PrincipalComponentCollection Components
        {
            get
            {
                Validate();
                return components;
            }
        }

        /// <summary>
        /// Returns the <b>component matrix</b> of the anlaysis. This is the
        /// factor loading matrix containing the eigenvectors as columns.
        /// </summary>
        public Matrix<double> ComponentMatrix
        {
            get
            {
                Validate();
                return componentMatrix;
            }
        }

        /// <summary>
        /// Returns the matrix whose columns contain the scores of the observation
        /// units on the corresponding principal components. This is the matrix of
        /// eigenvectors of the crossproduct matrix of the data.
        /// </summary>
        public Matrix<double> ScoreMatrix
        {
            get
            {
                Validate();
                return scoreMatrix;
            }
        }

        /// <summary>
        /// Determines the smallest number of principal components that accounts
        /// for the specified proportion of variance. For instance, determining the
        /// number of components that account for at least 90 percent of the total
        /// variance is done as follows:
        /// <code>
        /// int n = pca.GetVarianceThreshold(0.9);
        /// </code>
        /// </summary>
        /// <param name="proportion">The cumulative proportion of total variance that
        /// has to be reached.</param>
        /// <returns>The number of components that account for the specified proportion
        /// of variance in the model variables.</returns>
        /// <remarks>
        /// <para>
        /// In some texts, there are elaborate schemes involving stopping rules in determining
        /// the number of principal components to retain. In general, the choice should be
        /// based on 1) an analysis of the decay of eigenvalues so as to avoid components that
        /// are a combination of signal and noise, and/or 2) on a more pragmatic basis such
        /// as choosing as many components as needed to provide at least 80% of the variance of the
        /// basis variables.
        /// </para>
        /// </remarks>
        public int GetVarianceThreshold(double proportion)
        {
            if (proportion < 0 || proportion > 1)
                throw new ArgumentOutOfRangeException("proportion");
            Validate();
            // Counts components until the cumulative proportion reaches the target. For example,
            // with cumulative values 0.6, 0.85 and 1.0 and a target of 0.8, ix stops at 1 and 2 is
            // returned.
            int ix = 0;
            while (ix < components.Count &&
                cumulativeVarianceProportions[ix] < proportion)
                ix++;
            return ix + 1;
        }

        /// <summary>
        /// Gets a table of predicted values of the basis variables when
        /// projected onto a subspace of the specified number of principal
        /// components.
        /// </summary>
        /// <param name="numberOfComponents">The number of principal components
        /// to use for the projection.</param>
        public Matrix<double> GetPredictions(int numberOfComponents)
        {
            Validate();
            if (numberOfComponents < 0 || numberOfComponents > components.Count)
                throw new ArgumentOutOfRangeException("numberOfComponents");
            // The padded singular vectors can exceed the score columns, so the count is clamped to
            // what scoreMatrix holds.
            numberOfComponents = Math.Min(numberOfComponents, scoreMatrix.ColumnCount);
            var pred = Matrix.Create<double>(scoreMatrix.RowCount, componentMatrix.ColumnCount);
            pred.RowIndex = scoreMatrix.RowIndex;
            pred.ColumnIndex = componentMatrix.ColumnIndex;
            for (int i = 0; i < numberOfComponents; i++)
            {
                // A rank-k reconstruction in scaled space: the sum over i of s_i times the outer
                // product of u_i and v_i.
                pred.AddOuterProductInPlace(svd[i], scoreMatrix.GetColumn(i),
                    componentMatrix.GetColumn(i));
            }
            // Undoes the centering and scaling so predictions are in the units of the basis
            // variables.
            return tresult.InverseApply(pred);
        }

        /// <summary>
        /// Gets and sets the number of components used to project
        /// from the principal component space back to the space of the
        /// basis variables.
        /// </summary>
        public int NumberOfComponents
        {
            get
            {
                return numberOfComponents;
            }
            set
            {
                numberOfComponents = value;
            }
        }

        /// <summary>
        /// Transforms the data matrix into a matrix whose vectors are the orthogonal principal
        /// components.
        /// </summary>
        /// <param name="input">A matrix whose column vectors are the model variables in the
        /// order in which they were defined.</param>
        /// <remarks>
        /// If the principal component analysis was extracted from a subspace of the variable space, the transformation
        /// is to the whole principal component space nevertheless.
        /// </remarks>
        public override Matrix<double> Transform(Matrix<double> input)
        {
            // Projects onto the loadings, then divides each column by its singular value. This
            // yields scores on the same scale as the columns of ScoreMatrix, because U = XV / S.
            var z = (tresult.Apply(input) * componentMatrix).UnscaleColumnsInPlace(svd);
            return z;
        }

        /// <summary>
        /// Transforms a matrix in the principal component space back to the
        /// original variable space. If all the components were retained in the
        /// original PCA analysis, there should be no loss of information in
        /// the resulting matrix.
        /// </summary>
        public override Matrix<double> InverseTransform(Matrix<double> output)
        {
            // The count comes from the NumberOfComponents property, not from the number of fitted
            // components, so it must be set before calling this method.
            var forward = Matrix.Create<double>(output.RowCount, componentMatrix.ColumnCount);
            forward.RowIndex = output.RowIndex;
            forward.ColumnIndex = componentMatrix.ColumnIndex;
            for (int i = 0; i < numberOfComponents; i++)
            {
                forward.AddOuterProductInPlace(svd[i], output.GetColumn(i),
                    componentMatrix.GetColumn(i));
            }
            return tresult.InverseApply(forward);
        }
    }
}
