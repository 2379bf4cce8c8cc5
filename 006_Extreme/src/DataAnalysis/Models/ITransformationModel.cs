using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Defines the common interface of transformation model classes.
    /// </summary>
    public interface ITransformationModel
    {
        Matrix<double> Transform(Matrix<double> input);
        /// <summary>
        /// Maps output back to input space, going the opposite way to Transform.
        /// </summary>
        Matrix<double> InverseTransform(Matrix<double> output);
    }
}
