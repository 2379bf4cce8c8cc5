/*
 * Abstract base for clustering models. Every constructor chains to the private one, which starts
 * from an empty model input and empty status, and then fills the features from named data frame
 * columns, a formula, a matrix, or a sequence of vectors together with per-observation weights.
 */
namespace Extreme.DataAnalysis.Models {
    using System.Collections.Generic;
    using Extreme.Mathematics;

    
    public abstract class ClusteringModel : Model {
        /// <summary>
        /// Because this constructor is private, subclasses have to use one of the protected
        /// constructors below.
        /// </summary>
        private ClusteringModel()
            : base(ModelInput.FB(), ModelStatus.Empty) { }

        protected ClusteringModel(IDataFrame dataFrame,
            string[] featureNames)
            : this() {
            this.Data.Features.Populate(dataFrame, featureNames);
        }
        
        protected ClusteringModel(IDataFrame dataFrame,
            string formula)
            : this() {
            this.Data.PopulateFromFormula(dataFrame, formula);
        }

        protected ClusteringModel(Matrix<double> features)
            : this() {
            this.Data.Features.Populate(features, true);
        }

        protected ClusteringModel(
            IEnumerable<Vector<double>> features, Vector<double> weights)
            : this() {
                this.Data.Features.Populate(features, false);
                this.Data.Weights.Populate(weights);
        }
    }
}
