/*
 * Abstract base for fitted transformations that map a feature matrix forward with Transform and
 * back with InverseTransform. Each constructor chains to a private one that starts from an empty
 * input and empty status. It then fills the features from data frame columns, a formula, a matrix,
 * or vectors with weights, and Features reads them back as a matrix.
 */
namespace Extreme.DataAnalysis.Models {
    using System.Collections.Generic;
    using Extreme.Mathematics;

    /// <summary>
    /// Represents an estimated data transformation model.
    /// </summary>
    public abstract class TransformationModel : Model {
        public abstract Matrix<double> Transform(Matrix<double> input);

        public abstract Matrix<double> InverseTransform(
            Matrix<double> output);

        private TransformationModel()
            : base(ModelInput.GB(), ModelStatus.Empty) { }

        protected TransformationModel(IDataFrame dataFrame,
            string[] featureNames)
            : this() {
            this.Data.Features.Populate(dataFrame, featureNames);
        }
        
        protected TransformationModel(IDataFrame dataFrame,
            string formula)
            : this() {
            this.Data.PopulateFromFormula(dataFrame, formula);
        }

        protected TransformationModel(Matrix<double> features)
            : this() {
                // A null matrix leaves the features empty instead of populating them.
                if (features != null) {
                    this.Data.Features.Populate(features, true);
                }
        }

        protected TransformationModel(
            IEnumerable<Vector<double>> features, Vector<double> weights)
            : this() {
            this.Data.Features.Populate(features, true);
            this.Data.Weights.Populate(weights);
        }

        public Matrix<double> Features {
            // The matrix is produced from the stored features on every read rather than kept in a
            // field.
            get { return this.Data.Features.AsMatrix<double>(); }
        }
    }
}
