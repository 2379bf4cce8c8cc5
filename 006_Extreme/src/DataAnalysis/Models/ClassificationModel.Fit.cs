using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.DataAnalysis.Models
{
    // The results of a fit that the classification models set and read: the parameters and terms of the fitted
    // model, its predictions, and the input formats that the prediction entry points accept.
    public abstract partial class ClassificationModel
    {
        IIndex categoryIndex;
        ModelTermCollection modelSchema;
        double logLikelihood;

        /// <summary>Gets the terms of the fitted model: the constant (when it has one) and the features it uses.</summary>
        public ModelTermCollection ModelSchema
        {
            get { return modelSchema; }
            internal set
            {
                modelSchema = value;
                ModelSubset = new DataAdapter(Data.Features.ExpandedSchema, value).Indexes;
            }
        }

        /// <summary>The positions, among the input's features, of the features the model uses.</summary>
        internal int[] ModelSubset { get; private set; }

        /// <summary>Gets the values of the model's parameters.</summary>
        public Vector<double> ParameterValues { get; protected set; }

        /// <summary>The parameters without the intercept.</summary>
        protected Vector<double> Coefficients => ParameterValues.GetSlice(1, ParameterValues.Length - 1);

        /// <summary>Gets the log-likelihood of the fitted model.</summary>
        public double LogLikelihood
        {
            get { SG(); return logLikelihood; }
            internal set { logLikelihood = value; }
        }

        /// <summary>Gets the categories the model predicts for the observations it was fitted to.</summary>
        public ICategoricalVector Predictions { get; internal set; }

        /// <summary>Gets, for each observation and category, the indicator of the observed category minus its predicted probability.</summary>
        public Matrix<double> ProbabilityResiduals { get; internal set; }

        void RG(ModelInputFormat format, ref Vector<double> features, out bool includesIntercept, out bool modelFeaturesOnly)
        {
            ReadFormat(format, HasIntercept, ModelSchema.Count, ref features, out includesIntercept, out modelFeaturesOnly);
        }

        void RG(ModelInputFormat format, ref Matrix<double> features, out bool includesIntercept, out bool modelFeaturesOnly)
        {
            ReadFormat(format, HasIntercept, ModelSchema.Count, ref features, out includesIntercept, out modelFeaturesOnly);
        }

        bool HasIntercept => ModelSchema.Contains(ModelTerm.Constant);

        /// <summary>
        /// Predicts class probabilities for the rows of a data frame that holds the model's input features by name.
        /// </summary>
        public Matrix<double> PredictProbabilitiesInto(IDataFrame features, Matrix<double> probabilities, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            CF.O(features, nameof(features));
            var names = Data.Features.ColumnNames;
            var columns = names.Select(name => features.GetColumn(name)).ToArray();
            var values = Matrix.Create<double>(features.RowCount, names.Count, (i, j) => Convert.ToDouble(columns[j].GetValue(i)));
            return PredictProbabilitiesInto(values, probabilities, format == ModelInputFormat.Automatic ? ModelInputFormat.BaseFeatures : format);
        }

        /// <summary>
        /// Fits a classification model: collects the design (the constant column first when the model has an
        /// intercept), the categorical response and the observation weights of a model input.
        /// </summary>
        internal abstract class ComputationEngine : ClassifierFitter<ClassifierAdapter<double>, DiagnosticValues<double>>
        {
            public abstract void Compute(ModelInput input);

            public override void Fit(ModelInput input) { Compute(input); }

            protected ICategoricalVector Dependent => Targets;

            protected Matrix<double> Feature { get; private set; }

            /// <summary>The observation weights, or null when all are one.</summary>
            protected Vector<double> Weight => UnitWeights ? null : Weights;

            protected void PrepareData(ModelInput input)
            {
                CollectData(input);
                var x = Inputs;
                Feature = InputSchema.Contains(ModelTerm.Constant)
                    ? Matrix.Create<double>(x.RowCount, x.ColumnCount + 1, (i, j) => j == 0 ? 1.0 : x[i, j - 1])
                    : x;
            }

            protected ParameterVector CreateParameterVector(IIndex names, Vector<double> values,
                SymmetricMatrix<double> covariance, int degreesOfFreedom, bool normal)
            {
                return CreateParameters(names, values, covariance, degreesOfFreedom, normal);
            }
        }
    }
}
