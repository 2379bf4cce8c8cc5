using System.Collections.Generic;
using System.Data;

using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a statistical model that can transform numerical
    /// features or responses.
    /// </summary>
    public abstract class TransformationModel : Model
    {
        /// <summary>
        /// Transforms the input using the model.
        /// </summary>
        /// <param name="input">The input matrix.</param>
        /// <returns>The transformed matrix.</returns>
        public abstract Matrix<double> Transform(Matrix<double> input);

        /// <summary>
        /// Applies the inverse transformation of the model to the output.
        /// </summary>
        /// <param name="output">The output matrix produced
        /// by the model.</param>
        /// <returns>The matrix of inputs transformed back.</returns>
        public abstract Matrix<double> InverseTransform(Matrix<double> output);

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationModel"/> class.
        /// </summary>
        TransformationModel()
            : base(ModelInput.Features, ModelStatus.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationModel"/> class.
        /// </summary>
        /// <param name="data">The data, which must contain one or more columns
        /// whose numerical values are the features.</param>
        /// <param name="featureNames">An array of zero or more strings representing
        /// the names of columns that are the features.</param>
        protected TransformationModel(IDataFrame data, string[] featureNames)
            : this()
        {
            // Features are taken from the named columns. The model input kind is Features, set by
            // the private constructor.
            this.Data.Features.Populate(
                data,
                featureNames);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationModel"/> class.
        /// </summary>
        /// <param name="data">The data, which must contain one or more columns
        /// whose numerical values are the features.</param>
        /// <param name="featureNames">An array of zero or more strings representing
        /// the names of columns that are the features.</param>
        protected TransformationModel(DataTable data, string[] featureNames)
            : this()
        {
            // The DataTable is converted to a data frame and then handled like the IDataFrame
            // overload.
            this.Data.Features.Populate(
                DataFrame.FromDataTable(data),
                featureNames);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationModel" /> class.
        /// </summary>
        /// <param name="features">A matrix containing the observations as rows and
        /// the features as columns.</param>
        protected TransformationModel(Matrix<double> features)
            : this()
        {
            // The rows of the matrix are observations and the columns are features.
            this.Data.Features.Populate(features, true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationModel" /> class.
        /// </summary>
        /// <param name="features">A sequence of vectors whose elements are the
        /// feature values for each observation.</param>
        /// <param name="weights">A vector containing the weight for each feature, or <c>null</c> if 
        /// there are no weights.</param>
        protected TransformationModel(IEnumerable<Vector<double>> features, Vector<double> weights)
            : this()
        {
            // The vector sequence is populated with true, unlike the matching ClusteringModel
            // constructor, which passes false.
            this.Data.Features.Populate(features, true);
            // A null weights vector means the observations are unweighted.
            this.Data.Weights.Populate(weights);
        }

        #region Accessors

        /// <summary>
        /// Gets the model features used to fit the model.
        /// </summary>
        /// <value>
        /// The matrix containing the features as columns and the observation
        /// for each feature in each row.
        /// </value>
        public new Matrix<double> Features
        {
            // The matrix comes from the feature collection each time it is read, with observations
            // as rows.
            get { return this.Data.Features.AsMatrix();  }
        }
        #endregion
    }
}
