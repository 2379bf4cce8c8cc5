using System.Collections.Generic;
using System.Data;

using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a clustering model.
    /// </summary>
    public abstract class ClusteringModel : Model
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClusteringModel"/> class.
        /// </summary>
        ClusteringModel()
            : base(ModelInput.None, ModelStatus.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClusteringModel" /> class.
        /// </summary>
        /// <param name="data">The data, which must contain one or more columns
        /// whose numerical values are used to derive the clusters.</param>
        /// <param name="featureNames">An array of zero or more strings representing
        /// the names of columns that are used to derive the clusters.</param>
        protected ClusteringModel(IDataFrame data, string[] featureNames)
            : this()
        {
            // Features are taken from the named columns of the data frame.
            this.Data.Features.Populate(data, featureNames);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClusteringModel" /> class.
        /// </summary>
        /// <param name="data">The data, which must contain one or more columns
        /// whose numerical values are used to derive the clusters.</param>
        /// <param name="featureNames">An array of zero or more strings representing
        /// the names of columns that are used to derive the clusters.</param>
        protected ClusteringModel(DataTable data, string[] featureNames)
            : this()
        {
            // The DataTable is first converted to a data frame, and then the same feature
            // population is used as for IDataFrame.
            this.Data.Features.Populate(
                DataFrame.FromDataTable(data),
                featureNames);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClusteringModel" /> class.
        /// </summary>
        /// <param name="features">A matrix containing the observations as rows and
        /// the features as columns.</param>
        protected ClusteringModel(Matrix<double> features)
            : this()
        {
            // The rows of the matrix are observations.
            this.Data.Features.Populate(features, true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClusteringModel" /> class.
        /// </summary>
        /// <param name="features">A sequence of vectors whose elements are the
        /// feature values for each observation.</param>
        /// <param name="weights">A vector containing the weight for each feature, or <c>null</c> if 
        /// there are no weights.</param>
        protected ClusteringModel(IEnumerable<Vector<double>> features, Vector<double> weights)
            : this()
        {
            // Unlike the TransformationModel overload, the features here are populated with false
            // as the second argument.
            this.Data.Features.Populate(features, false);
            // Weights may be null, in which case there are none.
            this.Data.Weights.Populate(weights);
        }
    }
}
