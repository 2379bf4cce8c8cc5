/*
 * Adds equation text to the fitting parameters; derived constructors set it.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal abstract class UserDefinedFittingParametersBase : FittingParametersBase
    {
        public string Equation { get; protected set; }
    }
}
