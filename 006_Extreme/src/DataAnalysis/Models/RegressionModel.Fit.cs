using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Extreme.Mathematics;
using Extreme.Statistics;

namespace Extreme.DataAnalysis.Models
{
    // The results of a fit that the regression models read: residuals, sums of squares and the analysis of variance,
    // and the summaries and input formats that Predict and Summarize use.
    public abstract partial class RegressionModel
    {
        /// <summary>Gets whether observation weights are taken into account.</summary>
        public virtual bool SupportsWeights => false;

        internal LinearParameterFunction Regressor
        {
            get { return ParameterFunction; }
            set { ParameterFunction = value; }
        }

        internal DataAdapter ModelAdapter { get; set; }

        FitCalculations<double> FitResults { get { SG(); return Diagnostics; } }

        /// <summary>Gets the residuals: observed minus predicted values of the observations the model was fitted to.</summary>
        public Vector<double> Residuals => FitResults.Residuals;

        /// <summary>Gets the values the model predicts for the observations it was fitted to.</summary>
        public Vector<double> PredictedValues => FitResults.PredictedValues;

        public double ResidualSumOfSquares => FitResults.ResidualSumOfSquares;

        /// <summary>Gets the degrees of freedom of the residuals.</summary>
        public int DegreesOfFreedom => FitResults.DegreesOfFreedom;

        public AnovaTable AnovaTable => FitResults.AnovaTable;

        /// <summary>Gets the standard error of the residuals: the square root of the error variance.</summary>
        public double StandardError => Math.Sqrt(FitResults.ErrorVariance);

        /// <summary>Gets the number of observations the model was (or will be) fitted to.</summary>
        public override int NumberOfObservations => Fitted && Diagnostics != null && Diagnostics.Residuals != null ? Diagnostics.Residuals.Length : Data.RowCount;

        /// <summary>Makes sure the residual quantities of the fit are available.</summary>
        internal virtual void PopulateResidualVariables() { SG(); }

        void RG(ModelInputFormat format, ref Vector<double> features, out bool includesIntercept, out bool modelFeaturesOnly)
        {
            ReadFormat(format, !ParameterFunction.NoIntercept, ParameterFunction.ParameterVector.Length, ref features, out includesIntercept, out modelFeaturesOnly);
        }

        void RG(ModelInputFormat format, ref Matrix<double> features, out bool includesIntercept, out bool modelFeaturesOnly)
        {
            ReadFormat(format, !ParameterFunction.NoIntercept, ParameterFunction.ParameterVector.Length, ref features, out includesIntercept, out modelFeaturesOnly);
        }

        void SummarizeDependentValues(StringBuilder summary)
        {
            var y = DependentVariable;
            if (y == null) return;
            summary.AppendFormat(CultureInfo.CurrentCulture, "Dependent variable: {0} observations, mean {1:G6}, standard deviation {2:G6}",
                y.Length, Stats.Mean(y), Stats.StandardDeviation(y)).AppendLine();
            summary.AppendLine();
        }

        void SummarizeIndependentValues(StringBuilder summary)
        {
            summary.AppendFormat(CultureInfo.CurrentCulture, "Independent variables: {0}",
                string.Join(", ", Data.Features.ColumnNames)).AppendLine();
            summary.AppendLine();
        }

        void SummarizeParameters(StringBuilder summary) { FillParametersSummary(summary, Parameters); }
    }

    public abstract partial class RegressionModel
    {
        internal partial class LinearParameterFunction
        {
            /// <summary>The prediction for a feature vector (its first element the intercept's 1 when so marked).</summary>
            public virtual double Evaluate(Vector<double> features, bool includesIntercept) { return O(features, includesIntercept); }

            /// <summary>The predictions for the rows of a feature matrix.</summary>
            public virtual Vector<double> Evaluate(Matrix<double> features, bool includesIntercept) { return O(features, includesIntercept); }
        }

        /// <summary>The name the models of the other fitter rendering give a fitted parameter function.</summary>
        internal class FittedSimpleRegressor : LinearParameterFunction
        {
            public FittedSimpleRegressor(ParameterVector parameterVector, bool noIntercept) : base(parameterVector, noIntercept) { }
        }

        /// <summary>The name the models of the other fitter rendering give the results of a fit.</summary>
        internal class RegressionDiagnostics<T> : FitCalculations<T> { }
    }

    /// <summary>A data adapter for a model whose parameters are not terms of its input: it uses all the input's features.</summary>
    internal class ModelAdapter<T> : DataAdapter
    {
        public ModelAdapter(ModelTermCollection inputSchema, RegressionModel.LinearParameterFunction regressor) : base(inputSchema, inputSchema) { }
    }

    /// <summary>Maps the features of an input onto the features a fitted model uses.</summary>
    internal class DataAdapter
    {
        public DataAdapter(ModelTermCollection inputSchema, ModelTermCollection parameterSchema)
        {
            InputSchema = inputSchema;
            ParameterSchema = parameterSchema;
            var inputs = inputSchema.Where(t => t.Kind != ModelTermKind.Constant).ToList();
            Indexes = parameterSchema.Where(t => t.Kind != ModelTermKind.Constant).Select(t => inputs.IndexOf(t)).ToArray();
        }

        public ModelTermCollection InputSchema { get; }
        public ModelTermCollection ParameterSchema { get; }

        /// <summary>The positions, among the input's features (the constant excluded), of the features the model uses.</summary>
        public int[] Indexes { get; }
    }
}
