using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Collections;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Defines states for <see cref="Model"/> implementations.
    /// </summary>
    public enum ModelStatus
    {
        /// <summary>
        /// A model was instantiated but is unusable.
        /// </summary>
        Empty,
        /// <summary>
        /// A model was instantiated and fitted.
        /// </summary>
        Fitted,
        /// <summary>
        /// A fitted model was deployed for use.
        /// </summary>
        Deployed
    }
}
