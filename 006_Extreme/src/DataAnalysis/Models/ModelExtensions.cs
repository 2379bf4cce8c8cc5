/*
 * Applies a transformation model to a feature matrix. Transform first lets the model's RG step
 * adjust the features matrix and report whether it already holds model features. The private
 * TransformFeatures then keeps only the model's feature columns when needed and passes the result
 * to Transform.
 */
using Extreme.Mathematics;

namespace Extreme.DataAnalysis.Models
{
    public static class ModelExtensions
    {
        public static Matrix<double> Transform(
            this ITransformationModel model, 
            Matrix<double> features, 
            ModelInputFormat format = ModelInputFormat.Automatic
            )
        {
            CF.O(features, "features");

            // RG takes features by ref and may replace it; isModelFeatures tells the next step
            // whether column selection is still needed.
            bool residualMatters, isModelFeatures;
            ((Model)model).RG(format, ref features, out residualMatters, out isModelFeatures);

            return model.TransformFeatures(features, isModelFeatures);
        }

        // Returns a matrix of features to be used for model calculations

        private static Matrix<double> TransformFeatures(this ITransformationModel adapter, Matrix<double> features, bool isModelFeatures)
        {
            // The cast requires the model to derive from Model, whose adapter supplies the column
            // positions.
            var m = (Model)adapter;

            // Raw input is narrowed to FeatureIndices, the positions of the model schema's terms
            // within the input schema.
            if (!isModelFeatures)
                features = features.GetColumns(m.ModelAdapter.FeatureIndices);

            return adapter.Transform(features);
        }
    }
}
