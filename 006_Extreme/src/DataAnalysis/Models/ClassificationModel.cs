using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.Optimization;
using Extreme.Statistics;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Represents a statistical model of a classification problem.
    /// </summary>
    public abstract partial class ClassificationModel : Model
    {

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassificationModel"/> class.
        /// </summary>
        /// <param name="specification">The model specification.</param>
        /// <param name="status">The model status.</param>
        protected ClassificationModel(ModelInput specification, ModelStatus status)
            : base(specification, status)
        {
        }

        #endregion

        #region Properties

        #region Categorical Variables

        /// <summary>
        /// Gets the dependent variable of this model.
        /// </summary>
        public ICategoricalVector DependentVariable =>
            Data.Targets.AsCategorical();

        #endregion

        #region Continuous Variables

        /// <summary>
        /// Gets the set of independent variables of this instance.
        /// </summary>
        /// <value>
        /// A matrix where rows represent samples, and columns represent
        /// features.
        /// </value>
        public Matrix<double> IndependentVariables =>
            Data.Features.AsMatrix<double>();

        #endregion

        #region Diagnostics

        /// <summary>
        /// Backs PredictedProbabilities and PredictedLogProbabilities. Both throw
        /// NullReferenceException while this is null.
        /// </summary>
        internal DiagnosticValues<double> Diagnostics { get; set; }

        /// <summary>
        /// Unless CategoryIndex has been set, must be set before CategoryIndex is read, or before
        /// any prediction entry point that reads it is called.
        /// </summary>
        internal ClassifierAdapter<double> Classifier { get; set; }

        /// <summary>
        /// Gets the classification probabilities predicted by this instance.
        /// </summary>
        /// <value>A matrix of probability values.</value>
        public Matrix<double> PredictedProbabilities
        {
            get => Diagnostics.Probabilities;
            internal set => Diagnostics = new DiagnosticValues<double> { Probabilities = value };
        }

        /// <summary>
        /// Gets the classification log-probabilities predicted by this instance.
        /// </summary>
        /// <value>A matrix of logarithmic probability values.</value>
        public Matrix<double> PredictedLogProbabilities =>
            Diagnostics.LogProbabilities;

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether this instance is contained by the specified
        /// model.
        /// </summary>
        /// <param name="nestedModel">A nested model.</param>
        /// <returns>
        /// <see langword="true"/> if this instance is contained by
        /// <paramref name="nestedModel"/>; otherwise, <see langword="false"/>.
        /// </returns>
        public bool Contains(ClassificationModel nestedModel)
        {
            // Nesting requires the exact same runtime type, so a derived model and its base type
            // never nest. A null nestedModel throws NullReferenceException here.
            if (this.GetType() != nestedModel.GetType())
            {
                // different model types, so no nesting
                return false;
            }
            // The check runs one way. Every term of nestedModel must appear in this model's
            // schema, while extra terms in this model are allowed. An empty nestedModel schema
            // returns true.
            foreach (ModelTerm term in nestedModel.ModelSchema)
            {
                if (!this.ModelSchema.Contains(term))
                {
                    return false;
                }
            }

            // if we haven't returned false, the model is nested within this model
            return true;
        }

        #region Classification Schema

        /// <summary>
        /// Gets the classifier categories index.
        /// </summary>
        /// <value>An index containing the categories of this classifier.</value>
        /// <remarks>
        /// <para>The an index of type <see cref="int"/> that enumerates all categories for
        /// the values that this classifier predicts (plus additional categories
        /// if the same classifier is used to predict other response variables;
        /// any additional categories do not affect the prediction).</para>
        /// <para>Sorting of the categories depends on the classification
        /// algorithm. For example, the k-nearest-neighbor model uses the
        /// ordering of categories of the inputs.</para>
        /// </remarks>
        public IIndex CategoryIndex
        {
            get => categoryIndex ?? Classifier.CategoryIndex;
            internal set => categoryIndex = value;
        }

        #endregion

        #region Output Probabilities

        /// <summary>
        /// Gets a value indicating whether this classification model can output class probabilities.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if this instance can predict probabilities; otherwise, <see langword="false"/>.
        /// </value>
        public virtual bool CanPredictProbabilities => false;

        /// <summary>
        /// Predicts class probabilities for the specified sample and stores them in the result vector.
        /// </summary>
        /// <param name="features">A feature vector containing the feature values to be classified.</param>
        /// <param name="probabilities">The result vector where the predicted probabilities are stored.</param>
        /// <param name="modelFeaturesOnly">if set to <see langword="true"/>, the feature vector includes only features
        /// included in the model schema; otherwise, all features are included, and unused features are ignored.</param>
        /// <param name="includesIntercept">if set to <see langword="true"/>, the feature vector includes the intercept.</param>
        /// <returns>The vector of output probability values.</returns>
        protected abstract Vector<double> PredictProbabilitiesCore(Vector<double> features, Vector<double> probabilities,
            bool modelFeaturesOnly, bool includesIntercept);

        /// <summary>
        /// Predicts class probabilities for each feature sample in the specified matrix and returns a matrix of 
        /// the predicted values.
        /// </summary>
        /// <param name="features">A feature array where rows represent samples and columns represent features.</param>
        /// <param name="probabilities">A result matrix where rows represent samples and columns represent classes.</param>
        /// <param name="modelFeaturesOnly">if set to <see langword="true"/>, the feature matrix includes only features
        /// included in the model schema; otherwise, all features are included, and unused features are ignored.</param>
        /// <param name="includesIntercept">if set to <see langword="true"/>, the feature matrix includes the intercept (a column of all 1s).</param>
        /// <returns>
        /// The vector of output probability values.
        /// </returns>
        /// <remarks>
        /// The class probabilities are calculated independently, and their sum is not necessarily 1.
        /// </remarks>
        protected virtual Matrix<double> PredictProbabilitiesCore(Matrix<double> features, Matrix<double> probabilities,
            bool modelFeaturesOnly, bool includesIntercept)
        {
            // Delegates each feature row and its matching result row to the vector overload. A
            // derived class that implements only the vector form still gets batch prediction.
            return features.MapRowsInto(
                (fv, rv) => PredictProbabilitiesCore(fv, rv, modelFeaturesOnly, includesIntercept), 
                probabilities);
        }

        /// <summary>
        /// Predicts class probabilities for the specified sample and stores them in the result vector.
        /// </summary>
        /// <param name="features">A feature vector containing the feature values to be classified.</param>
        /// <param name="probabilities">The result vector where the predicted probabilities are stored.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns></returns>
        public Vector<double> PredictProbabilitiesInto(Vector<double> features, Vector<double> probabilities, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            this.SG();

            // This is read before the result is checked or allocated. CategoryIndex comes from
            // Classifier, which must already be set.
            var categoryCount = this.CategoryIndex.Length;

            CF.O(features, nameof(features));

            // A null result gets a new vector sized to CategoryIndex, which may hold more
            // categories than this response uses. A supplied vector must match that length
            // exactly, or DimensionMismatchException is thrown.
            if (probabilities == null)
            {
                probabilities = Vector.Create<double>(categoryCount);
            }
            else
            {
                if (probabilities.Length != categoryCount)
                {
                    throw new DimensionMismatchException();
                }
            }

            // features is passed by ref, so the core call uses whatever value it holds afterwards.
            // The null and length checks above see the caller's original vector.
            this.RG(format, ref features, out var includesIntercept, out var modelFeaturesOnly);

            return this.PredictProbabilitiesCore(features, probabilities, modelFeaturesOnly, includesIntercept);
        }

        /// <summary>
        /// Predicts class probabilities for each feature sample in the specified vector and returns a vector of 
        /// the predicted values.
        /// </summary>
        /// <param name="features">A feature vector containing the feature values to be classified.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns>
        /// The vector of output probability values.
        /// </returns>
        public Vector<double> PredictProbabilities(Vector<double> features, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            // Passing null makes PredictProbabilitiesInto allocate a vector sized to
            // CategoryIndex.
            return this.PredictProbabilitiesInto(features, null, format);
        }

        /// <summary>
        /// Predicts class probabilities for each feature sample in the specified matrix and stores them in the result matrix.
        /// </summary>
        /// <param name="probabilities">The result matrix where the predicted probabilities are stored.</param>
        /// <param name="features">A feature array where rows represent samples and columns represent features.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns></returns>
        public Matrix<double> PredictProbabilitiesInto(Matrix<double> features, Matrix<double> probabilities, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            this.SG();

            CF.O(features, nameof(features));

            // Unlike the vector overload, the result matrix is not sized or checked here. It goes
            // to the core method as given, including null.
            this.RG(format, ref features, out var includesIntercept, out var modelFeaturesOnly);

            return this.PredictProbabilitiesCore(features, probabilities, modelFeaturesOnly, includesIntercept);
        }

        /// <summary>
        /// Predicts class probabilities for each feature sample in the specified matrix and returns a matrix of 
        /// the predicted values.
        /// </summary>
        /// <param name="features">A feature array where rows represent samples and columns represent features.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns>A matrix where rows represent samples and columns represent classes.</returns>
        public Matrix<double> PredictProbabilities(Matrix<double> features, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            return this.PredictProbabilitiesInto(features, null, format);
        }

        /// <summary>
        /// Predicts class probabilities for each feature sample in the specified matrix and returns a matrix of 
        /// the predicted values.
        /// </summary>
        /// <param name="features">A dataframe containing the features.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns>A matrix where rows represent samples and columns represent classes.</returns>
        public Matrix<double> PredictProbabilities(IDataFrame features, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            return this.PredictProbabilitiesInto(features, null, format);
        }

        #endregion

        #region Discrete Variable Prediction

        /// <summary>
        /// Predicts the categorical response value of the specified feature sample.
        /// </summary>
        /// <param name="features">A feature vector.</param>
        /// <param name="modelFeaturesOnly">if set to <see langword="true"/>, the feature matrix includes only features
        /// included in the model schema; otherwise, all features are included, and unused features are ignored.</param>
        /// <param name="includesIntercept">if set to <see langword="true"/>, the feature matrix includes the intercept (a column of all 1s).</param>
        /// <returns>The predicted category index.</returns>
        protected virtual int PredictCore(Vector<double> features, bool modelFeaturesOnly, bool includesIntercept)
        {
            // Passes null as the result vector. An override of the vector PredictProbabilitiesCore
            // must therefore allocate when given null, or this method must be overridden too. The
            // prediction is the position of the largest probability in CategoryIndex.
            return this.PredictProbabilitiesCore(features, null, modelFeaturesOnly, includesIntercept).MaxIndex();
        }

        /// <summary>
        /// Predicts the categorical response values of the specified feature matrix.
        /// </summary>
        /// <param name="features">The feature matrix.</param>
        /// <param name="modelFeaturesOnly">if set to <see langword="true"/>, the feature matrix includes only features
        /// included in the model schema; otherwise, all features are included, and unused features are ignored.</param>
        /// <param name="includesIntercept">if set to <see langword="true"/>, the feature matrix includes the intercept (a column of all 1s).</param>
        /// <returns>The predicted category indices.</returns>
        protected virtual CategoricalVector<int> PredictCore(Matrix<double> features, bool modelFeaturesOnly, bool includesIntercept)
        {
            // Wrap the category index into an Index<int>
            var targetIndex = Index.Create<int>(WE.O(this.CategoryIndex.Length));

            // Create an int vector for the list of category index values
            var result = features.ReduceRows(fv =>
                 this.PredictCore(fv, modelFeaturesOnly, includesIntercept)).AsDenseVector();

            // Create a categorical vector with categories {0, 1, …, }
            var cv = Vector.CreateCategorical(targetIndex, result.Storage.Values, ArrayMutability.Immutable);
            // Carries the row index of the reduced result over, so each prediction stays labeled
            // with its input sample.
            cv.Index = result.Index;

            return cv;
        }

        /// <summary>
        /// Predicts the categorical response value of the specified feature sample.
        /// </summary>
        /// <param name="features">A feature vector.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns>The predicted category index.</returns>
        public int Predict(Vector<double> features, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            this.SG();

            CF.O(features, nameof(features));

            this.RG(format, ref features, out var includesIntercept, out var modelFeaturesOnly);

            return this.PredictCore(features, modelFeaturesOnly, includesIntercept);
        }

        /// <summary>
        /// Predicts the categorical response values of the specified feature matrix.
        /// </summary>
        /// <param name="features">The feature matrix.</param>
        /// <param name="format">Specifies whether any features are missing, and thus whether an intercept is included.</param>
        /// <returns>The predicted category indices.</returns>
        public CategoricalVector<int> Predict(Matrix<double> features, ModelInputFormat format = ModelInputFormat.Automatic)
        {
            this.SG();

            CF.O(features, nameof(features));

            this.RG(format, ref features, out var includesIntercept, out var modelFeaturesOnly);

            return this.PredictCore(features, modelFeaturesOnly, includesIntercept);
        }

        #endregion
        #endregion

        /// <summary>
        /// Holds per-sample outputs of a fitted classifier. The fields are set directly, and only
        /// LogProbabilities is derived.
        /// </summary>
        internal class DiagnosticValues<T>
        {
            public Matrix<T> Scores;
            public ICategoricalVector PredictedCategories;
            public Matrix<T> Probabilities;
            private Matrix<T> logProbabilities;

            public Matrix<T> LogProbabilities
            {
                get
                {
                    // Computed on first read and cached. Assigning Probabilities afterwards leaves
                    // the cached log values from the earlier matrix.
                    if (logProbabilities == null)
                    {
                        logProbabilities = Matrix.Log(Probabilities);
                    }
                    return logProbabilities;
                }
            }
        }
    }
}
