/*
 * Single entry point that hands each kind of worksheet-function argument set to a dedicated parser
 * and returns that parser's Result unchanged. One instance of each parser is created with the
 * ParamsParser and kept in readonly fields, so repeated calls on the same instance reuse them.
 * Weights are optional throughout and default to null, which is passed on to the underlying
 * parsers as is.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class ParamsParser
    {
        private readonly CommonFitParametersParser _commonFitParametersParser = new CommonFitParametersParser();
        private readonly UserDefinedFitParametersParser _userDefinedFitParametersParser = new UserDefinedFitParametersParser();
        private readonly UserDefinedEstimatesFitParametersParser _userDefinedEstimatesFitParametersParser = new UserDefinedEstimatesFitParametersParser();
        private readonly UserDefinedAdvancedFitParametersParser _userDefinedAdvancedFitParametersParser = new UserDefinedAdvancedFitParametersParser();
        private readonly InterpolationParametersParser _interpolationParametersParser = new InterpolationParametersParser();
        private readonly UserDefinedInterpolationParametersParser _userDefinedInterpolationParametersParser = new UserDefinedInterpolationParametersParser();
        private readonly UserDefinedCoeffsParser _userDefinedCoeffsParser = new UserDefinedCoeffsParser();

        public Result<CommonFittingParameters> ParseCommon(FunctionArgument xArg, FunctionArgument yArg, FunctionArgument weightArg = null)
        {
            return _commonFitParametersParser.Parse(xArg, yArg, weightArg);
        }

        public Result<UserDefinedFittingParameters> ParseUserDefined(FunctionArgument xArg, FunctionArgument yArg, FunctionArgument equationArg, FunctionArgument weightsArg = null)
        {
            return _userDefinedFitParametersParser.Parse(xArg, yArg, equationArg, weightsArg);
        }

        /// <summary>
        /// Shares its result type with ParseUserDefinedAdvanced but is routed to a different parser
        /// object.
        /// </summary>
        public Result<UserDefinedAdvancedFittingParameters> ParseUserDefinedEstimates(FunctionArgument xArg, FunctionArgument yArg, FunctionArgument equationArg, FunctionArgument estimatesArg, FunctionArgument weightsArg = null)
        {
            return _userDefinedEstimatesFitParametersParser.Parse(xArg, yArg, equationArg, estimatesArg, weightsArg);
        }

        public Result<UserDefinedAdvancedFittingParameters> ParseUserDefinedAdvanced(FunctionArgument xArg, FunctionArgument yArg, FunctionArgument equationArg, FunctionArgument estimatesArg, FunctionArgument weightsArg = null)
        {
            return _userDefinedAdvancedFitParametersParser.Parse(xArg, yArg, equationArg, estimatesArg, weightsArg);
        }

        /// <summary>
        /// T selects the curve; an unregistered T comes back as a failure result, not an exception.
        /// </summary>
        public Result<T> ParseInterpolation<T>(FunctionArgument coeffsArg)
            where T : InterpolationParametersBase
        {
            return _interpolationParametersParser.Parse<T>(coeffsArg);
        }

        /// <summary>
        /// The equation argument is read here both as text and for its coefficient names.
        /// </summary>
        public Result<UserDefinedInterpolationParameters> ParseUserDefinedInterpolation(FunctionArgument coefficientsArg, FunctionArgument equationArg)
        {
            return _userDefinedInterpolationParametersParser.Parse(coefficientsArg, equationArg);
        }

        /// <summary>
        /// Returns the coefficient names found in the equation text, with no x, y or coefficient
        /// values involved.
        /// </summary>
        public Result<IReadOnlyList<string>> ParseCoeffs(FunctionArgument equationArg)
        {
            return _userDefinedCoeffsParser.Parse(equationArg);
        }
    }
}
