using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>
    /// Specifies the kind of the term.
    /// </summary>
    public enum ModelTermKind
    {
        /// <summary>
        /// A constant term.
        /// </summary>
        Constant, 
        /// <summary>
        /// An independent variable.
        /// </summary>
        Variable,
        /// <summary>
        /// A numerical variable (such a value interpolator).
        /// </summary>
        Numerical,
        /// <summary>
        /// A categorical variable (such as a calendar indicator).
        /// </summary>
        Categorical,
        /// <summary>
        /// An indicator variable for a named level of a categorical variable.
        /// </summary>
        Indicator,
        /// <summary>
        /// An interaction of two or more terms.
        /// </summary>
        Interaction, 
        /// <summary>
        /// A polynomial of a variable.
        /// </summary>
        Polynomial,
        /// <summary>
        /// A model term that does not have a constant term.
        /// </summary>
        NoConstant,
        /// <summary>
        /// An expression.
        /// </summary>
        Expression,
        /// <summary>
        /// Cartesian product of two or more terms, resulting in all combinations.
        /// </summary>
        Product,
        /// <summary>
        /// Difference of terms.
        /// </summary>
        Difference,
        /// <summary>
        /// Union of two or more terms, excluding overlaps.
        /// </summary>
        Union,
        /// <summary>
        /// A full model.
        /// </summary>
        Model
    }
}
