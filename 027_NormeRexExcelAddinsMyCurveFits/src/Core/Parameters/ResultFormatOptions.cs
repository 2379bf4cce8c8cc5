namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    /// <summary>
    /// Options for formatting fit results.
    /// </summary>
    /// <param name="Orientation">The <see cref="FormulaOrientation"/>.</param>
    /// <param name="ShowCoeffNames">True to include the names of the fit coefficients, false to exclude them.</param>
    /// <param name="ShowGoodnessMeasures">True to include measures of goodness of fit, false to exclude them.</param>
    internal record class ResultFormatOptions(FormulaOrientation Orientation,bool ShowCoeffNames,bool ShowGoodnessMeasures);
}
