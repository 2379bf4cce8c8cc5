using System;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>Base class of the models that are fitted to a <see cref="ModelInput"/>.</summary>
    public abstract class Model : ISummarizable
    {
        protected Model(ModelInput specification, ModelStatus status)
        {
            Data = specification;
            Status = status;
        }

        public ModelInput Data { get; }
        public ModelStatus Status { get; protected set; }
        public bool Fitted => Status != ModelStatus.Empty;

        /// <summary>The name the models of the earlier base call <see cref="Fitted"/> by.</summary>
        protected bool Computed => Fitted;

        /// <summary>The exception a result accessor throws when it is read before the model is fitted.</summary>
        internal static InvalidOperationException NotComputedException()
        {
            return new InvalidOperationException("The model has not been fitted.");
        }

        /// <summary>Throws when the model has not been fitted yet.</summary>
        internal void SG()
        {
            if (!Fitted) throw NotComputedException();
        }

        // The names the models call for the same check.
        protected void VerifyFit() { SG(); }
        protected void CheckFit() { SG(); }
        protected void CheckModelUpdated() { SG(); }
        protected void Validate() { SG(); }
        internal void ThrowIfEmpty() { SG(); }

        /// <summary>Fits the model unless it has been fitted.</summary>
        protected void FitIfNot() { if (!Fitted) Fit(); }

        /// <summary>Performs the analysis (fits the model) unless it has been performed.</summary>
        protected void Analyze() { FitIfNot(); }

        /// <summary>Marks the model as not fitted, so that results are computed again by the next fit.</summary>
        protected void ResetFit() { Status = ModelStatus.Empty; }

        public void Fit() => Fit(new ParallelOptions());

        public void Fit(ParallelOptions parallelOptions)
        {
            FitCore(Data, parallelOptions);
            Status = ModelStatus.Fitted;
        }

        protected abstract void FitCore(ModelInput input, ParallelOptions parallelOptions);

        /// <summary>Gets the number of observations the model is fitted to.</summary>
        public virtual int NumberOfObservations => Data.RowCount;

        public string Summarize() { return Summarize(SummaryOptions.Descriptives); }

        public virtual string Summarize(SummaryOptions options)
        {
            var summary = new StringBuilder();
            WriteInformationHeader(summary);
            return summary.ToString();
        }

        /// <summary>Writes the kind of model, its state and the time of the summary.</summary>
        protected void WriteInformationHeader(StringBuilder summary)
        {
            summary.AppendFormat(CultureInfo.CurrentCulture, "{0} ({1})", GetType().Name, Status).AppendLine();
            summary.AppendFormat(CultureInfo.CurrentCulture, "Date: {0:g}", DateTime.Now).AppendLine();
            summary.AppendLine();
        }

        internal void SummarizeDate(StringBuilder summary) { WriteInformationHeader(summary); }
        protected void FillModelBasicsSummary(StringBuilder summary) { WriteInformationHeader(summary); }

        /// <summary>
        /// Decides from <paramref name="format"/> (or, when automatic, from the number of values) whether
        /// <paramref name="features"/> holds the intercept column and whether it holds only the model's features
        /// (<paramref name="parameters"/> of them, the intercept included when the model has one).
        /// </summary>
        internal static void ReadFormat(ModelInputFormat format, bool intercept, int parameters, ref Vector<double> features,
            out bool includesIntercept, out bool modelFeaturesOnly)
        {
            int count = features.Length;
            ReadFormat(format, count, intercept, parameters, out includesIntercept, out modelFeaturesOnly, out bool dropFirst);
            if (dropFirst) features = features.GetSlice(1, count - 1);
        }

        internal static void ReadFormat(ModelInputFormat format, bool intercept, int parameters, ref Matrix<double> features,
            out bool includesIntercept, out bool modelFeaturesOnly)
        {
            int count = features.ColumnCount;
            ReadFormat(format, count, intercept, parameters, out includesIntercept, out modelFeaturesOnly, out bool dropFirst);
            if (dropFirst) features = features.GetSubmatrix(0, features.RowCount - 1, 1, count - 1);
        }

        static void ReadFormat(ModelInputFormat format, int count, bool intercept, int parameters,
            out bool includesIntercept, out bool modelFeaturesOnly, out bool dropFirst)
        {
            dropFirst = false;
            switch (format)
            {
                case ModelInputFormat.ModelFeatures:
                    includesIntercept = intercept; modelFeaturesOnly = true; break;
                case ModelInputFormat.InputFeatures:
                    // The input schema holds the constant first; the base features follow it.
                    includesIntercept = false; modelFeaturesOnly = false; dropFirst = intercept; break;
                case ModelInputFormat.BaseFeatures:
                    includesIntercept = false; modelFeaturesOnly = false; break;
                default:
                    if (count == parameters) { includesIntercept = intercept; modelFeaturesOnly = true; }
                    else if (intercept && count == parameters - 1) { includesIntercept = false; modelFeaturesOnly = true; }
                    else { includesIntercept = false; modelFeaturesOnly = false; }
                    break;
            }
        }

        /// <summary>Writes one line per parameter: its value, standard error, statistic and p-value.</summary>
        protected static void FillParametersSummary(StringBuilder summary, ParameterVector parameters)
        {
            summary.AppendLine(SummaryConstants.ParametersHeader);
            foreach (var parameter in parameters)
                summary.AppendFormat(CultureInfo.CurrentCulture, "{0,-16} {1,10:G6} {2,12:G6} {3,11:F3} {4,11:F4}",
                    parameter.Name, parameter.Value, parameter.StandardError, parameter.Statistic, parameter.PValue).AppendLine();
        }
    }
}

namespace Extreme
{
    /// <summary>The fixed texts of model summaries.</summary>
    internal static class SummaryConstants
    {
        internal static readonly string ParametersBanner = Environment.NewLine + "Parameters:";
        internal const string ParametersHeader = "Parameter            Value      St.Err.     t-stat.     p-value";
    }
}
