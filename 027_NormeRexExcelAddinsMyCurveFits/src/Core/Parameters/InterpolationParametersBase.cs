/*
 * Common base that limits which types the interpolation pipeline accepts as curve parameters.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    public abstract class InterpolationParametersBase
    {
        protected InterpolationParametersBase()
        {
        }
    }
}
