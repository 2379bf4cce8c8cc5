/*
 * Holds message keys and small helpers that build the exceptions which use them. Most constants
 * hold their own name as text, and that text is the key passed to Resources.GetString to fetch the
 * message. The helpers wrap the fetched text, filled in where a name is given, in a new exception.
 * Callers then throw it themselves, as ObservationEnumerator does with `throw
 * Messages.EnumNotStartedException()`. VerifyIndexesAreInRange instead checks an index array and
 * throws directly.
 */
using System;
using System.Globalization;

namespace Extreme
{
    /// <summary>
    /// Static and internal, so it is only reachable inside this assembly. Callers refer to keys
    /// through these constants rather than typing the string literals, which keeps each key spelled
    /// one way.
    /// </summary>
    internal static class Messages
    {
        /// <summary>
        /// A const value is copied into every caller at compile time, so renaming a key here also
        /// requires the matching resource entry to be renamed, or the lookup text will no longer
        /// match.
        /// </summary>
        public const string arrayElementOutOfRange = "arrayElementOutOfRange";
        public const string invalidProperty = "invalidProperty";
        public const string propertyNotNegative = "propertyNotNegative";
        public const string enumNotStarted = "enumNotStarted";
        public const string enumFinished = "enumFinished";
        public const string notWhileBusy = "notWhileBusy";
        private const string enterpriseOnly = "enterpriseOnly";
        public const string codeNoResult = "codeNoResult";
        public const string codeIterationLimitExceeded = "codeIterationLimitExceeded";
        public const string codeEvaluationLimitExceeded = "codeEvaluationLimitExceeded";
        public const string codeRoundOffError = "codeRoundOffError";
        public const string codeBadFunction = "codeBadFunction";
        public const string codeDivergent = "codeDivergent";
        public const string codeUnreachableTolerance = "codeUnreachableTolerance";
        public const string rootNoInterval = "rootNoInterval";
        public const string rootBadInterval = "rootBadInterval";
        public const string solveNoInitialGuess = "solveNoInitialGuess";
        public const string solveInvalidInitialGuess = "solveInvalidInitialGuess";
        public const string minNoDescent = "minNoDescent";
        public const string lpMpsBadLine = "lpMpsBadLine";
        public const string lpMpsBadRowIndicator = "lpMpsBadRowIndicator";
        public const string lpMpsBadRightHandSide = "lpMpsBadRightHandSide";
        public const string lpNoIP = "lpNoIP";
        public const string lpMpsBadBoundIndicator = "lpMpsBadBoundIndicator";
        public const string lpMpsBadRange = "lpMpsBadRange";
        public const string lpConstraintNameExists = "lpConstraintNameExists";
        public const string lpVariableNameExists = "lpVariableNameExists";
        public const string matrixSingular = "matrixSingular";
        public const string matrixNotSquare = "matrixNotSquare";
        public const string matrixNotSquareInstance = "matrixNotSquareInstance";
        public const string matrixNotPositiveDefinite = "matrixNotPositiveDefinite";
        public const string dimensionMismatch = "dimensionMismatch";
        public const string dimensionMismatchSpecific = "dimensionMismatchSpecific";
        public const string dimensionMismatchSpecific2 = "dimensionMismatchSpecific2";
        public const string dimensionMismatchNotEnoughColumns = "dimensionMismatchNotEnoughColumns";
        public const string dimensionMismatchNotEnoughRows = "dimensionMismatchNotEnoughRows";
        public const string dimensionMismatchNotEnoughElements = "dimensionMismatchNotEnoughElements";
        public const string elementReadOnly = "elementReadOnly";
        public const string onlyAddSameBasis = "onlyAddSameBasis";
        public const string onlySubtractSameBasis = "onlyAddSameBasis";
        public const string onlyAddSubtractSameInterval = "onlyAddSubtractSameInterval";
        public const string onlyAddSubtractPolynomials = "onlyAddSubtractPolynomials";
        public const string chebyshevEmptyInterval = "chebyshevEmptyInterval";
        public const string polyCapacityTooSmall = "polyCapacityTooSmall";
        public const string cpyNoSpace = "cpyNoSpace";
        public const string elemIndexOutOfRange = "elemIndexOutOfRange";
        public const string fitNoLinearCombination = "fitNoLinearCombination";
        public const string fitNoNonlinearCurve = "fitNoNonlinearCurve";
        public const string fitPropertyNotSet = "fitPropertyNotSet";
        public const string lineSamePoints = "lineSamePoints";
        public const string quadraticSamePoints = "quadraticSamePoints";
        public const string leastSquaresRoundOff = "leastSquaresRoundOff";
        public const string piecewiseXAscending = "piecewiseXAscending";
        public const string piecewiseXAscendingNamed = "piecewiseXAscendingNamed";
        public const string sortThenNoTerm = "sortThenNoTerm";
        public const string sortSameCollection = "sortSameCollection";
        public const string sortNotSortable = "sortNotSortable";
        public const string cRegression = "cRegression";
        public const string cModel = "cModel";
        public const string cResidual = "cResidual";
        public const string cTotal = "cTotal";
        public const string cBetweenGroups = "cBetweenGroups";
        public const string cWithinGroups = "cWithinGroups";
        public const string cBetweenSubjects = "cBetweenSubjects";
        public const string cInteraction = "cInteraction";
        public const string varSameLength = "varSameLength";
        public const string varNotSortable = "varNotSortable";
        public const string anovaUnbalanced = "anovaUnbalanced";
        public const string varMustBeEnumType = "varMustBeEnumType";
        public const string varLevelsCaptionsMismatch = "varLevelsCaptionsMismatch";
        public const string varNoDuplicates = "varNoDuplicates";
        public const string varOneCollection = "varOneCollection";
        public const string varNotInCollection = "varNotInCollection";
        public const string filterSameLength = "filterSameLength";
        public const string rangeSameSign = "rangeSameSign";
        public const string scNotOnUnordered = "scNotOnUnordered";
        public const string scBoundsNotAscending = "scBoundsNotAscending";
        public const string dataNotRank1 = "dataNotRank1";
        public const string dataNotRank2 = "dataNotRank2";
        public const string dataNotRank3 = "dataNotRank3";
        public const string testOneNoSample = "testOneNoSample";
        public const string testTwoNoSample = "testTwoNoSample";
        public const string testSampleTooSmall = "testSampleTooSmall";
        public const string testNoDistribution = "testNoDistribution";
        public const string testNotNumerical = "testNotNumerical";
        public const string insufficientData = "insufficientData";
        public const string insufficientDataN = "insufficientDataN";
        public const string upperLessThanLowerBound = "upperLessThanLowerBound";
        public const string rndNoCapacity = "rndNoCapacity";
        public const string rndDimensionOutOfRange = "rndDimensionOutOfRange";
        public const string hNotForEmptyBin = "hNotForEmptyBin";
        public const string columnBreaksNotAscending = "columnBreaksNotAscending";
        public const string matrixMarketFormat = "matrixMarketFormat";

        /// <summary>
        /// Returns the exception instead of throwing it, so the throw stays at the call site.
        /// ObservationEnumerator.Current uses it once MoveNext has moved row to Count or beyond.
        /// </summary>
        public static InvalidOperationException EnumFinishedException()
        {
            return new InvalidOperationException(
                Resources.GetString(Messages.enumFinished)
                );
        }

        /// <summary>
        /// Raised by ObservationEnumerator.Current while row is still -1, that is, before the first
        /// MoveNext call or after Reset.
        /// </summary>
        public static InvalidOperationException EnumNotStartedException()
        {
            return new InvalidOperationException(
                Resources.GetString(Messages.enumNotStarted)
                );
        }

        public static ArgumentException AscendingBoundsException()
        {
            throw new ArgumentException(Resources.GetString(Messages.scBoundsNotAscending), "bounds");
        }

        /// <summary>
        /// The fetched text is used as a composite format string, and propertyName fills its first
        /// format item. If the resource text has no {0}, the name is silently dropped. If it refers
        /// to {1} or higher, string.Format throws FormatException.
        /// </summary>
        public static InvalidOperationException InvalidPropertyException(string propertyName)
        {
            return new InvalidOperationException(
                string.Format(
                CultureInfo.CurrentCulture, Resources.GetString(Messages.invalidProperty), propertyName)
                );
        }

        public static InvalidOperationException NotWhileBusyException()
        {
            return new InvalidOperationException(Resources.GetString(Messages.notWhileBusy));
        }

        /// <summary>
        /// The name is placed only into the message text. No paramName is set on the
        /// ArgumentException, so handlers that read ParamName get null.
        /// </summary>
        public static ArgumentException ElementOutOfRangeException(string name)
        {
            return new ArgumentException(
                string.Format(CultureInfo.CurrentCulture, Resources.GetString(Messages.arrayElementOutOfRange), name)
                );
        }

        /// <summary>
        /// Checks each index against the half-open range from lowerBound up to, but not including,
        /// upperBound. With lowerBound 0 and upperBound 5, the array {0, 4} passes, while {4, 5}
        /// fails at its second element and {-1} fails at once. An empty array passes without any
        /// lookup. A null array fails at indexes.Length with NullReferenceException, not
        /// ArgumentException.
        /// </summary>
        public static void VerifyIndexesAreInRange(int[] indexes, int lowerBound, int upperBound)
        {
            for (int i = 0; i < indexes.Length; i++)
            {
                int index = indexes[i];
                // Because upperBound is exclusive, a collection's Count can be passed as it
                // stands. The loop stops at the first bad index, and the message does not say
                // which index failed or what its value was.
                if (index < lowerBound || index >= upperBound)
                    throw new ArgumentException(Resources.GetString(Messages.elemIndexOutOfRange));
            }
        }
    }
}
