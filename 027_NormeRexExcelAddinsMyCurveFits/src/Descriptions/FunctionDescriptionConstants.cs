/*
 * Holds the string identifiers for the add-in's functions and their arguments as compile-time
 * constants. Besides two utility function names, they fall into four groups: fit functions, their
 * weighted twins, CalcX/CalcY evaluation functions, and argument names. Because these are const
 * fields, their values are copied into each referencing call site at build time, so a changed
 * value only takes effect in code that is rebuilt.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Descriptions
{
    internal static class FunctionDescriptionConstants
    {
        public const string VersionFunction = "Version";
        public const string SupportsDynamicArraysFunction = "SupportsDynamicArrays";

        /// <summary>
        /// Eleven unweighted fit function identifiers; each has a matching identifier in the
        /// weighted group below.
        /// </summary>
        public const string FourPLFunctionId = "FourPL";
        public const string FivePLFunctionId = "FivePL";
        public const string UserDefinedFunctionId = "UserDefined";
        public const string UserDefinedEstimatesFunctionId = "UserDefinedEstimates";
        public const string UserDefinedAdvancedFunctionId = "UserDefinedAdvanced";
        public const string ExponentialBasicFunctionId = "ExponentialBasic";
        public const string ExponentialHalfLifeFunctionId = "ExponentialHalfLife";
        /// <summary>
        /// The constant name says ExponentialDecay but the string value is ExponentialProportional;
        /// the same split holds for the weighted, CalcX and CalcY variants, so search by value when
        /// matching a function name back to its constant.
        /// </summary>
        public const string ExponentialDecayFunctionId = "ExponentialProportional";
        public const string GaussianFunctionId = "Gaussian";
        public const string PowerCurveFunctionId = "PowerCurve";
        public const string MichaelisMentenFunctionId = "MichaelisMenten";

        /// <summary>
        /// Each value here is the unweighted value from the group above with Weighted appended, for
        /// example FourPL becomes FourPLWeighted; keep both groups in step when adding a fit.
        /// </summary>
        public const string FourPLWeightedFunctionId = "FourPLWeighted";
        public const string FivePLWeightedFunctionId = "FivePLWeighted";
        public const string UserDefinedWeightedFunctionId = "UserDefinedWeighted";
        public const string UserDefinedEstimatesWeightedFunctionId = "UserDefinedEstimatesWeighted";
        public const string UserDefinedAdvancedWeightedFunctionId = "UserDefinedAdvancedWeighted";
        public const string ExponentialBasicWeightedFunctionId = "ExponentialBasicWeighted";
        public const string ExponentialHalfLifeWeightedFunctionId = "ExponentialHalfLifeWeighted";
        public const string ExponentialDecayWeightedFunctionId = "ExponentialProportionalWeighted";
        public const string GaussianWeightedFunctionId = "GaussianWeighted";
        public const string PowerCurveWeightedFunctionId = "PowerCurveWeighted";
        public const string MichaelisMentenWeightedFunctionId = "MichaelisMentenWeighted";

        /// <summary>
        /// Evaluation identifiers come in CalcX and CalcY pairs per fit, with the user-defined fit
        /// as the one exception handled below.
        /// </summary>
        public const string FourPLCalcXFunctionId = "FourPLCalcX";
        public const string FourPLCalcYFunctionId = "FourPLCalcY";
        public const string FivePLCalcXFunctionId = "FivePLCalcX";
        public const string FivePLCalcYFunctionId = "FivePLCalcY";
        /// <summary>
        /// The user-defined fit has CalcY and Coeffs identifiers but no CalcX, and the Estimates
        /// and Advanced variants have no evaluation identifiers at all.
        /// </summary>
        public const string UserDefinedCalcYFunctionId = "UserDefinedCalcY";
        public const string UserDefinedCoeffsFunctionId = "UserDefinedCoeffs";
        public const string ExponentialBasicCalcXFunctionId = "ExponentialBasicCalcX";
        public const string ExponentialBasicCalcYFunctionId = "ExponentialBasicCalcY";
        public const string ExponentialHalfLifeCalcXFunctionId = "ExponentialHalfLifeCalcX";
        public const string ExponentialHalfLifeCalcYFunctionId = "ExponentialHalfLifeCalcY";
        public const string ExponentialDecayCalcXFunctionId = "ExponentialProportionalCalcX";
        public const string ExponentialDecayCalcYFunctionId = "ExponentialProportionalCalcY";
        public const string GaussianCalcXFunctionId = "GaussianCalcX";
        public const string GaussianCalcYFunctionId = "GaussianCalcY";
        public const string PowerCurveCalcXFunctionId = "PowerCurveCalcX";
        public const string PowerCurveCalcYFunctionId = "PowerCurveCalcY";
        public const string MichaelisMentenCalcXFunctionId = "MichaelisMentenCalcX";
        public const string MichaelisMentenCalcYFunctionId = "MichaelisMentenCalcY";

        /// <summary>
        /// Argument identifiers are plain names with no function prefix, so the same name can serve
        /// several functions.
        /// </summary>
        public const string XArgumentId = "X";
        public const string YArgumentId = "Y";
        public const string EquationArgumentId = "Equation";
        public const string WeightArgumentId = "Weight";
        public const string CoefficientsArgumentId = "Coefficients";
        public const string EstimatesArgumentId = "Estimates";
        public const string OrientationArgumentId = "Orientation";
        public const string ShowCoeffNamesArgumentId = "ShowCoeffNames";
        public const string ShowGoodnessMeasuresArgumentId = "ShowGoodnessMeasures";
    }
}
