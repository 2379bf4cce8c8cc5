using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Statistics.Distributions;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Tests;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents an analysis of variance (ANOVA) model.
    /// </summary>
    public abstract class AnovaModel : Model, IMaximumLikelihoodModel
    {
        AnovaTable anovaTable;
        /// <summary>
        /// Initializes a new instance of the <see cref="T:AnovaModel"/> class.
        /// </summary>
        AnovaModel() : base(ModelInput.AB(), ModelStatus.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:AnovaModel"/> class.
        /// </summary>
        /// <param name="dataFrame">The data frame.</param>
        /// <param name="dependentVariable">The dependent variable.</param>
        /// <param name="factors">The independent variables (factors).</param>
        protected AnovaModel(IDataFrame dataFrame, string dependentVariable, string[] factors) :
            this()
        {
            // The response is loaded before the factors so that both come from the same data
            // frame. The true argument is passed through to the feature population.
            Data.Targets.Populate(dataFrame, dependentVariable);
            // The factor names are loaded as features. GetFactor later reads them back as
            // categorical columns.
            Data.Features.Populate(dataFrame, true, factors);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:AnovaModel"/> class.
        /// </summary>
        /// <param name="dataFrame">The data frame.</param>
        /// <param name="formula">The formula.</param>
        protected AnovaModel(IDataFrame dataFrame, string formula) : this()
        {
            // The formula determines both the response and the factors, so neither is populated
            // separately here.
            Data.PopulateFromFormula(dataFrame, formula);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:AnovaModel"/> class.
        /// </summary>
        /// <param name="observationVariable">The observation (dependent) variable.</param>
        /// <param name="factors">Factors.</param>
        protected AnovaModel(Vector<double> observationVariable, ICategoricalVector[] factors) : this()
        {
            // A null name is passed with the vector. The cast picks the string overload of
            // Populate.
            Data.Targets.Populate(observationVariable, null);
            // The cast selects the enumerable overload, so each categorical vector becomes one
            // feature.
            Data.Features.Populate(factors);
        }

        /// <summary>
        /// Gets or sets the dependent variable.
        /// </summary>
        /// <value>The dependent variable.</value>
        /// <remarks>
        /// This property is always same as the <see cref="P:Extreme.DataAnalysis.Model.ModelStatus.Targets"/> property, which in this
        /// special case is a <see cref="T:Extreme.Mathematics.Vector`1"/>.
        /// </remarks>
        public Vector<double> DependentVariable
        {
            // The targets are read back as a vector of doubles, so the getter reflects any later
            // change made through the setter.
            get { return Data.Targets.AsVector<double>(); }
            // Setting the response replaces the targets with a null name, the same way the vector
            // constructor does.
            set { Data.Targets.Populate(value, null); }
        }

        /// <summary>
        /// Gets the index of a factor (grouping).
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>An index of values identifying individual categories.</returns>
        /// <remarks>
        /// The <see cref="M:Extreme.Statistics.AnovaModel.GetFactor(System.Int32)"/> method returns an <see cref="T:Extreme.DataAnalysis.Index"/>,
        /// which identifies the factor levels for each observation. It is also possible to call
        /// <see cref="M:Extreme.Statistics.AnovaModel.GetFactor``1(System.Int32)"/> to get a typed index.
        /// </remarks>
        public IIndex GetFactor(int index)
        {
            // The index counts factors in the order they were populated. An out-of-range index
            // surfaces from the indexer on the categorical columns.
            return Data.Features.AsCategoricalColumns()[index].CategoryIndex;
        }

        /// <summary>
        /// Gets the index of a factor (grouping).
        /// </summary>
        /// <typeparam name="T">The type of the categories of the specified factor.</typeparam>
        /// <param name="index">The index.</param>
        /// <returns>An index of values identifying individual categories.</returns>
        public Index<T> GetFactor<T>(int index)
        {
            // The cast throws InvalidCastException when T does not match the category type of the
            // factor.
            return (Index<T>)GetFactor(index);
        }

        /// <summary>
        /// Returns a summary of the ANOVA model in tabular form.
        /// </summary>
        /// <returns>A <see cref="T:string"/> that represents the model.</returns>
        public override string ToString()
        {
            // The text comes from the ANOVA table, so a model whose table has not been set yet has
            // nothing to format.
            return AnovaTable.ToString();
        }

        #region IMaximumLikelihoodModel メンバ

        double logLikelihood;
        /// <summary>
        /// Gets the value of the log-likelihood function, evaluated at the point of the MLE parameter estimates.
        /// </summary>
        /// <value>The log-likelihood.</value>
        public double LogLikelihood
        {
            get { return logLikelihood; }
        }

        #endregion

        #region IParametricModel メンバ

        /// <summary>
        /// Gets the parameter vector.
        /// </summary>
        /// <value>The parameters.</value>
        public ParameterVector Parameters
        {
            // This model exposes no parameter vector and always returns null.
            get { return null; }
        }

        #endregion

        #region IStatisticalModel メンバ

        /// <summary>
        /// Gets the covariance matrix of the parameter estimates.
        /// </summary>
        /// <value>The covariance matrix.</value>
        public SymmetricMatrix<double> CovarianceMatrix
        {
            // No covariance matrix of estimates is provided, and null is always returned.
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Gets the ANOVA table.
        /// </summary>
        /// <value>The ANOVA table.</value>
        public AnovaTable AnovaTable
        {
            get { return anovaTable; }
            // Only derived classes assign the table, typically when they perform the analysis.
            protected set { anovaTable = value; }
        }

        /// <summary>
        /// Gets the standard error.
        /// </summary>
        /// <value>The standard error.</value>
        /// <remarks>
        /// The standard error is defined as the square root of the error mean square.
        /// </remarks>
        public double StandardError
        {
            // Analyze is called first so that the error row is filled in before it is read. Other
            // measures in this class read the table directly, so they depend on the analysis
            // having already run.
            get
            {
                // make sure the analysis is performed
                Analyze();

                // return the square root of the error mean square
                return Math.Sqrt(AnovaTable.ErrorRow.MeanSquare);
            }
        }

        /// <summary>
        /// Gets the degrees of freedom.
        /// </summary>
        /// <value>The degrees of freedom.</value>
        public int DegreesOfFreedom
        {
            // The table stores degrees of freedom as a non-integer type, and the cast truncates
            // toward zero.
            get { return (int)anovaTable.TotalRow.DegreesOfFreedom; }
        }

        /// <summary>
        /// Gets the coefficient of determination.
        /// </summary>
        /// <value>The coefficient of determination.</value>
        public double RSquared
        {
            get
            {
                // R² is the model sum of squares over the total sum of squares. For example, 30 /
                // 120 gives 0.25. If the total sum of squares is zero, the double division yields
                // NaN or infinity rather than throwing.
                return anovaTable.CompleteModelRow.SumOfSquares / anovaTable.TotalRow.SumOfSquares;
            }
        }

        /// <summary>
        /// Gets the Akaike information criterion (AIC).
        /// </summary>
        /// <returns>Value of the akaike information criterion.</returns>
        /// <remarks>
        /// This method always returns NaN, as no maximum likelihood estimate can be
        /// derived directly.
        /// </remarks>
        public virtual double GetAkaikeInformationCriterion()
        {
            // NaN is returned instead of throwing, so callers can compare models without
            // special-casing ANOVA.
            return double.NaN;
        }

        /// <summary>
        /// Gets the Bayesian information criterion (BIC).
        /// </summary>
        /// <returns>Value of the Bayesian information criterion.</returns>
        /// <remarks>
        /// This method always returns NaN, as no maximum likelihood estimate can be
        /// derived directly.
        /// </remarks>
        public virtual double GetBayesianInformationCriterion()
        {
            // NaN follows the same reasoning as the AIC, because no likelihood-based estimate is
            // formed here.
            return double.NaN;
        }

        /// <summary>
        /// Gets the value of the adjusted R-square.
        /// </summary>
        /// <value>The adjusted R-square.</value>
        /// <remarks>
        /// The adjusted R-Square is defined as 1 minus (1 - R-Square) times the total
        /// degrees of freedom divided by the error degrees of freedom.
        /// </remarks>
        public virtual double AdjustedRSquared
        {
            get
            {
                double rSq = RSquared;
                // The total degrees of freedom are scaled by the error degrees of freedom. For
                // example, with R² = 0.25, 19 total and 16 error degrees of freedom, the result is
                // 1 - 0.75 * 19 / 16 = 0.109375. The int is promoted to double, so integer
                // division does not occur.
                return 1 -
                    (1.0 - rSq) * DegreesOfFreedom / anovaTable.ErrorRow.DegreesOfFreedom;
            }
        }

        /// <summary>
        /// Gets the F-statistic.
        /// </summary>
        /// <value>The F-statistic.</value>
        /// <remarks>
        /// The F-statistic is the model sum of squares, divided by the model degrees of freedom over
        /// the error sum of squares, divided by the error degrees of freedom.
        /// </remarks>
        public double FStatistic
        {
            get { return anovaTable.CompleteModelRow.FStatistic; }
        }

        /// <summary>
        /// Gets the p-value.
        /// </summary>
        /// <value>The p-value.</value>
        public double PValue
        {
            get { return anovaTable.CompleteModelRow.PValue; }
        }

        /// <summary>
        /// Gets an appropriate test of homogeneity of variances.
        /// </summary>
        /// <returns>Levene's test for homogeneity of variances.</returns>
        public MultiSampleTest<double> GetHomogeneityOfVariancesTest()
        {
            // Levene's test is the default choice, and it also covers unbalanced models.
            return GetHomogeneityOfVariancesTest(TestOfHomogeneityOfVariances.Levene);
        }
        /// <summary>
        /// Gets the homogeneity of variances test.
        /// </summary>
        /// <param name="test">The test.</param>
        /// <returns>Extreme.Statistics.Tests.MultiSampleTest&lt;System.Double&gt;.</returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException"></exception>
        public virtual MultiSampleTest<double> GetHomogeneityOfVariancesTest(TestOfHomogeneityOfVariances test)
        {
            switch (test)
            {
                case TestOfHomogeneityOfVariances.Levene:
                    return GetLeveneTest();
                case TestOfHomogeneityOfVariances.Bartlett:
                    return GetBartlettTest();
                default:
                    // Any value other than Levene or Bartlett is rejected here, including
                    // undefined enum values produced by a cast.
                    throw new ArgumentOutOfRangeException("test");
            }
        }

        /// <summary>
        /// Gets Levene's test for homogeneity of variances, which can be applied to both
        /// balanced and unbalanced ANOVA models.
        /// </summary>
        /// <returns>Levene's test for homogeneity of variances.</returns>
        public LeveneTest GetLeveneTest()
        {
            // The test is built from the current response and the grouping supplied by the derived
            // class.
            return new LeveneTest(DependentVariable, Grouping);
        }

        /// <summary>
        /// Gets Bartlett's test for homogeneity of variances.
        /// </summary>
        /// <returns>Bartlett's test for homogeneity of variances.</returns>
        public BartlettTest GetBartlettTest()
        {
            // The same inputs as Levene's test are used, so the two tests can be compared on one
            // model.
            return new BartlettTest(DependentVariable, Grouping);
        }

        /// <summary>
        /// Gets a value indicating whether all categories have the same number
        /// of observations. Applies to ANOVA models only.
        /// </summary>
        /// <value><c>true</c> if the analysis is balanced, <c>false</c> otherwise.</value>
        public abstract bool IsBalanced { get; }

        /// <summary>
        /// Gets the observations per cell.
        /// </summary>
        /// <value>The observations per cell.</value>
        /// <exception cref="T:System.InvalidOperationException">An unbalanced ANOVA model was detected.</exception>
        public abstract int ObservationsPerCell { get; }

        /// <summary>
        /// Gets the representation as an index.
        /// </summary>
        /// <returns>An index of values identifying individual categories.</returns>
        /// <remarks>
        /// If this object represents a one-factor model, this property will return an
        /// index of values. For an N-way analysis, a nested index is used.
        /// </remarks>
        public abstract Extreme.DataAnalysis.IGrouping Grouping { get; }

        internal static InvalidOperationException UnbalancedError()
        {
            // The message text is looked up from resources by its key. It is returned rather than
            // thrown, so callers throw it themselves.
            return new InvalidOperationException(Strings.GetString("anovaUnbalanced"));
        }

        /// <summary>
        /// Summarizes this model.
        /// </summary>
        /// <param name="options">The summarization options to use.</param>
        /// <returns>Summary of model.</returns>
        public override string Summarize(SummaryOptions options)
        {
            // The options are not used here, so every summary is the plain table text.
            return AnovaTable.ToString();
        }
    }
}
