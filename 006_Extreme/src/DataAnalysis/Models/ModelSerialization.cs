namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Specifies which parts of a model are serialized.
    /// </summary>
    public enum ModelSerialization
    {
        /// <summary>
        /// All of the model.
        /// </summary>
        All,
        /// <summary>
        /// Only what is needed for predictions.
        /// </summary>
        Predictive,
        /// <summary>
        /// All of the model, including computed values.
        /// </summary>
        AllComputed
    }
}
