using Extreme.Mathematics;
using Extreme.Collections;
using System.Linq.Expressions;

using Extreme.DataAnalysis.Models;
using Extreme.DataAnalysis;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Defines the format used for model inputs.
    /// </summary>
    public enum ModelInputFormat
    {
        /// <summary>
        /// Automatic.
        /// </summary>
        Automatic,

        /// <summary>
        /// Input format equals the base feature format.
        /// </summary>
        BaseFeatures,

        /// <summary>
        /// The input feature format.
        /// </summary>
        InputFeatures,

        /// <summary>
        /// The model feature format.
        /// </summary>
        ModelFeatures
    }
}
