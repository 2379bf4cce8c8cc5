/*
 * Turns worksheet function arguments for a user-defined curve fit into fitting parameters that
 * carry starting estimates. Parse runs data, equation and estimate parsing together through
 * Result.WhenAll. The estimate branch first expands the equation into its sorted coefficient names
 * and requires the estimates argument to be a 2D array. It then has the subclass read that array,
 * and pairs each coefficient with its estimate and optional min and max constraints. Cells become
 * strings: doubles use the current culture, and empty cells become null.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using NormeRex.CurveFits.Data;
using NormeRex.CurveFits.Utility;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal abstract class UserDefinedEstimatesFitParametersParserBase : UserDefinedFitParametersParseBase
    {
        /// <summary>
        /// Implementations read the array into estimates and optional constraint rows, ordered to
        /// match the expanded equation's coefficient list.
        /// </summary>
        protected abstract Result<RawEstimates> ParseArgumentToRawEstimates(ExpandedEquation expandedEquation, object[,] estimatesRaw);

        public Result<UserDefinedAdvancedFittingParameters> Parse(FunctionArgument xArg, FunctionArgument yArg, FunctionArgument equationArg, FunctionArgument estimatesArg, FunctionArgument weightsArg = null)
        {
            // The equation argument is parsed here and again inside the estimates branch, which
            // needs the expanded coefficient list.
            return Result.WhenAll(
                    ParseRawCurveFitDataParameters(xArg, yArg, weightsArg),
                    ParseEquationArgument(equationArg),
                    ParseArgumentToRawEstimates(equationArg, estimatesArg).ThenDo(BuildUserDefinedExpression)
            ).ThenDo(x => new UserDefinedAdvancedFittingParameters(x.Item1, x.Item2, x.Item3));
        }

        private Result<RawEstimates> ParseArgumentToRawEstimates(FunctionArgument equationArg, FunctionArgument estimatesArg)
        {
            var expandedEquationResult = ParseEquationArgument(equationArg).ThenDo(ExpandEquation);
            // On failure the estimates array is never inspected.
            if (expandedEquationResult.IsFailure)
                return expandedEquationResult.Error;

            // A single cell value is not accepted; only a 2D object array passes.
            if (!(estimatesArg.Value is object[,] estimates))
                return KnownErrors.ArgumentNotArray(estimatesArg);

            return ParseArgumentToRawEstimates(expandedEquationResult.Value, estimates);
        }

        private ExpandedEquation ExpandEquation(string equation)
        {
            // The default string comparer sorts the names, so estimates line up alphabetically:
            // with coefficients b and a, the first estimate goes to a.
            var coefficients = UserDefinedEquation
                .Coefficients(UserDefinedEquation.PrepareEquation(equation, true), true, false, true)
                .OrderBy(x => x)
                .ToList();
            return new ExpandedEquation(equation, coefficients);
        }

        protected bool IsEstimatesValid(object[,] estimates)
        {
            var array = estimates;
            // The array's own bounds are used, so 1-based arrays work too.
            for (var i = array.GetLowerBound(0); i <= array.GetUpperBound(0); i++)
                for (var j = array.GetLowerBound(1); j <= array.GetUpperBound(1); j++)
                {
                    var value = array[i, j];
                    if (!CellParser.IsEmptyCell(value) && !CellParser.IsDoubleCell(value))
                        return false;
                }
            return true;
        }

        private UserDefinedExpression BuildUserDefinedExpression(RawEstimates rawEstimates)
        {
            // A missing min or max row is replaced by nulls of the estimates' length, leaving
            // those coefficients unconstrained.
            IEnumerable<UserDefinedExpression.Estimate> estimates = rawEstimates.ExpandedEquation.Coefficients
                .Zip(rawEstimates.Estimates,
                    rawEstimates.MinConstraints ?? GetNullRow(rawEstimates.Estimates.Count),
                    rawEstimates.MaxConstraints ?? GetNullRow(rawEstimates.Estimates.Count),
                    BuildEstimate);

            return new UserDefinedExpression(rawEstimates.ExpandedEquation.Equation, estimates.ToList());
        }

        private IEnumerable<object> GetNullRow(int n)
        {
            return Enumerable.Repeat(default(object), n);
        }

        private UserDefinedExpression.Estimate BuildEstimate(string coefficient, object rawEstimate, object rawMinConstraint, object rawMaxConstraint)
        {
            // A missing estimate becomes an empty string, while missing constraints stay null.
            var estimate = ParseEstimateRawParameter(rawEstimate) ?? string.Empty;
            var minConstraint = ParseEstimateRawParameter(rawMinConstraint);
            var maxConstraint = ParseEstimateRawParameter(rawMaxConstraint);
            return new UserDefinedExpression.Estimate(coefficient, estimate, minConstraint, maxConstraint);
        }

        private string ParseEstimateRawParameter(object estimate)
        {
            switch (estimate)
            {
                case double d:
                    // Under a culture with a comma decimal separator, 1.5 becomes "1,5".
                    return d.ToString(CultureInfo.CurrentCulture);
                default:
                    // Non-empty values that are neither double nor string yield null.
                    return CellParser.IsEmptyCell(estimate)
                        ? default
                        : estimate as string;
            }
        }
    }
}
