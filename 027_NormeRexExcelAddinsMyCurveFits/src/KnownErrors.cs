/*
 * Factory for the add-in's error definitions, pairing each known code with the values its template
 * expects. Errors without parameters are shared static instances, while parameterised ones are
 * built on each call. The order of the values passed to each definition fills {0}, {1} and {2} in
 * the matching template, so that order must stay aligned with the templates.
 */
using System.Collections.Generic;
using System.Globalization;
using NormeRex.ExcelAddins.MyCurveFits.Core;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal static class KnownErrors
    {
        /// <summary>
        /// Every licensing error is this one shared object and carries no format values.
        /// </summary>
        public static readonly ErrorDefinition InvalidLicense =
            new ErrorDefinition(KnownErrorCodes.InvalidLicense);

        public static ErrorDefinition UnexpectedError(string error)
        {
            return new ErrorDefinition(KnownErrorCodes.UnexpectedError, error);
        }

        /// <summary>
        /// UIndex fills {0} and Name fills {1}, giving text such as "!?Argument 2 (xValues) must be
        /// a string". The four sibling argument factories use the same order.
        /// </summary>
        public static ErrorDefinition ArgumentNotString(FunctionArgument argument)
        {
            return new ErrorDefinition(KnownErrorCodes.ArgumentNotString, argument.UIndex, argument.Name);
        }

        public static ErrorDefinition ArgumentNotArray(FunctionArgument argument)
        {
            return new ErrorDefinition(KnownErrorCodes.ArgumentNotArray, argument.UIndex, argument.Name);
        }

        public static ErrorDefinition ArgumentNotDouble(FunctionArgument argument)
        {
            return new ErrorDefinition(KnownErrorCodes.ArgumentNotDouble, argument.UIndex, argument.Name);
        }

        /// <summary>
        /// The accepted values are joined with ", " into {2}, so values A and B give "...must be
        /// one of the following values: A, B". string.Join throws if ValidValues is null.
        /// </summary>
        public static ErrorDefinition ArgumentNotEnum(FunctionArgument argument)
        {
            return new ErrorDefinition(KnownErrorCodes.ArgumentNotEnum, argument.UIndex, argument.Name,
                string.Join(", ", argument.ValidValues));
        }

        public static ErrorDefinition ArgumentNotBoolean(FunctionArgument argument)
        {
            return new ErrorDefinition(KnownErrorCodes.ArgumentNotBoolean, argument.UIndex, argument.Name);
        }

        public static readonly ErrorDefinition NoFitDataPoints =
            new ErrorDefinition(KnownErrorCodes.NoFitDataPoints);

        public static readonly ErrorDefinition CalibratorsLengthMismatch =
            new ErrorDefinition(KnownErrorCodes.CalibratorsLengthMismatch);

        public static readonly ErrorDefinition WeightsLengthMismatch =
            new ErrorDefinition(KnownErrorCodes.WeightsLengthMismatch);

        /// <summary>
        /// Count fills {0} and the joined names fill {1}. For names a, b, c the message reads
        /// "should contain 3 cells for the coefficients values: a, b, c.", which the default
        /// pattern recognises. AdvancedEstimatesSizeMismatch below builds its values the same way.
        /// </summary>
        public static ErrorDefinition EstimatesSizeMismatch(IReadOnlyList<string> equationParameters)
        {
            return new ErrorDefinition(KnownErrorCodes.EstimatesSizeMismatch,
                equationParameters.Count.ToString(CultureInfo.CurrentCulture), string.Join(", ", equationParameters));
        }

        public static ErrorDefinition AdvancedEstimatesSizeMismatch(IReadOnlyList<string> equationParameters)
        {
            return new ErrorDefinition(KnownErrorCodes.AdvancedEstimatesSizeMismatch,
                equationParameters.Count.ToString(CultureInfo.CurrentCulture), string.Join(", ", equationParameters));
        }

        public static readonly ErrorDefinition CoefficientsSizeMismatch =
            new ErrorDefinition(KnownErrorCodes.CoefficientsSizeMismatch);

        /// <summary>
        /// With minimumSize 5 the default template reads "There must be at least 5 data points."
        /// </summary>
        public static ErrorDefinition LackOfData(int minimumSize)
        {
            return new ErrorDefinition(KnownErrorCodes.LackOfData,
                minimumSize.ToString(CultureInfo.CurrentCulture));
        }

        public static ErrorDefinition ExcessData(int maximumSize)
        {
            return new ErrorDefinition(KnownErrorCodes.ExcessData,
                maximumSize.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Returns a FixedErrorDefinition carrying the raw error text, which the sheet provider
        /// looks up by that message instead of by code.
        /// </summary>
        public static FixedErrorDefinition FitFailed(string error)
        {
            return new FixedErrorDefinition(KnownErrorCodes.FitFailed, error);
        }

        public static FixedErrorDefinition CalcFailed(string error)
        {
            return new FixedErrorDefinition(KnownErrorCodes.CalcFailed, error);
        }

        public static readonly ErrorDefinition CalcXNotImplemented =
            new ErrorDefinition(KnownErrorCodes.CalcXNotImplemented);
    }
}
