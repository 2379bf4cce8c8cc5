/*
 * Central list of numeric error codes shared by the templates and the definition factories. The
 * codes are grouped by hundreds: 1 for unexpected errors, 100 for licensing, the 200s for argument
 * type checks, and the 300s for data and size checks. Code 400 is for a missing calculation, and
 * the 500s are for failures reported with their own text.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal static class KnownErrorCodes
    {
        public const int UnexpectedError = 1;

        public const int InvalidLicense = 100;

        public const int ArgumentNotString = 200;

        public const int ArgumentNotArray = 201;

        public const int ArgumentNotDouble = 202;

        public const int ArgumentNotEnum = 203;

        public const int ArgumentNotBoolean = 204;

        public const int NoFitDataPoints = 300;

        public const int CalibratorsLengthMismatch = 301;

        public const int WeightsLengthMismatch = 302;

        public const int AdvancedEstimatesSizeMismatch = 303;

        public const int CoefficientsSizeMismatch = 304;

        public const int LackOfData = 305;

        public const int ExcessData = 306;

        public const int EstimatesSizeMismatch = 307;

        public const int CalcXNotImplemented = 400;

        public const int FitFailed = 500;

        public const int CalcFailed = 501;

        /// <summary>
        /// Yields sixteen codes lazily, restarting from the top on each enumeration. The order is
        /// not numeric, since 307 comes right after 302. FitFailed and CalcFailed are left out, so
        /// iterating this sequence never produces 500 or 501.
        /// </summary>
        public static IEnumerable<int> EnumerateDefaultCodes()
        {
            yield return UnexpectedError;
            yield return InvalidLicense;
            yield return ArgumentNotString;
            yield return ArgumentNotArray;
            yield return ArgumentNotDouble;
            yield return ArgumentNotEnum;
            yield return ArgumentNotBoolean;
            yield return NoFitDataPoints;
            yield return CalibratorsLengthMismatch;
            yield return WeightsLengthMismatch;
            yield return EstimatesSizeMismatch;
            yield return AdvancedEstimatesSizeMismatch;
            yield return CoefficientsSizeMismatch;
            yield return LackOfData;
            yield return ExcessData;
            yield return CalcXNotImplemented;
        }
    }
}
