using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Describes the category of a model input variable.
    /// </summary>
    public enum ModelInputCategory
    {
        /// <summary>
        /// Features. Also called "independent variables".
        /// </summary>
        Features, 
        /// <summary>
        /// Features. Same as <see cref="ModelInputCategory.Features"/>. Also called "independent variables".
        /// </summary>
        Independent = Features,
        /// <summary>
        /// Targets. Also called "dependent variables".
        /// </summary>
        Target, 
        /// <summary>
        /// Targets. Same as <see cref="ModelInputCategory.Target"/>. Also called "dependent variables".
        /// </summary>
        Dependent = Target, 
        /// <summary>
        /// Weight.
        /// </summary>
        Weight,
        /// <summary>
        /// Grouping.
        /// </summary>
        Group,
        /// <summary>
        /// A custom input (such as totals for a proportion model or the size for a random variable).
        /// </summary>
        Custom = 99, 
        /// <summary>
        /// An offset input.
        /// </summary>
        Offset = 4,
        /// <summary>
        /// An input for the number of observations per group (such as total counts for a binomial 
        /// distribution).
        /// </summary>
        Count
    }
}
