/*
 * Builds localized exceptions for the library from message keys, and holds the string keys that
 * name those messages in the resource table. Each factory looks its text up through
 * Resources.GetString. Most factories return the exception unthrown, so the caller decides where
 * to throw it. ThrowBoundsNotAscending and CheckIndexes throw themselves. The class is partial, so
 * further members may be declared alongside it.
 */
namespace Extreme
{
    using System;
    using System.Globalization;

    internal static partial class ExceptionHelper
    {
        public static InvalidOperationException CreateEnumFinishedException()
        {
            // Returned rather than thrown, so the caller's own throw statement marks where control
            // stops.
            return new InvalidOperationException(Resources.GetString(EnumFinished));
        }

        public static InvalidOperationException CreateEnumNotStartedException()
        {
            // Message text comes from the enumNotStarted resource. Only the lookup happens here.
            return new InvalidOperationException(Resources.GetString(EnumNotStarted));
        }

        public static ArgumentException ThrowBoundsNotAscending()
        {
            // Throws instead of returning even though it declares a return type, so no
            // ArgumentException value ever reaches a caller. The parameter name is fixed as
            // "bounds" whatever argument the caller was checking.
            throw new ArgumentException(Resources.GetString(ScBoundsNotAscending), "bounds");
        }

        public static InvalidOperationException CreateInvalidPropertyException(string propertyName)
        {
            // The resource text is used as a composite format string with the current culture, and
            // propertyName is its single argument. The key is written as a literal here, but it
            // equals the InvalidProperty constant.
            return new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.GetString("invalidProperty"), propertyName));
        }

        public static InvalidOperationException CreateNotWhileBusyException()
        {
            // Same pattern as the enumeration messages, with the notWhileBusy key.
            return new InvalidOperationException(Resources.GetString(NotWhileBusy));
        }

        public static ArgumentException CreateArrayElementOutOfRangeException(string argumentName)
        {
            // Unlike CheckIndexes, the offending argument's name goes into the message text
            // through the format string, not into ArgumentException.ParamName.
            return new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resources.GetString("arrayElementOutOfRange"), argumentName));
        }

        public static void CheckIndexes(int[] indexes, int lowerBound, int upperBound)
        {
            // An empty array passes without any check. A null array fails in the foreach itself,
            // with a NullReferenceException instead of an ArgumentException.
            foreach (int index in indexes)
            {
                // The range is half-open, lowerBound inclusive and upperBound exclusive. With
                // bounds 0 and 5, index 4 passes and index 5 or -1 throws.
                if ((index < lowerBound) || (index >= upperBound))
                {
                    // The first bad index ends the scan, and the message names neither the index
                    // nor its position.
                    throw new ArgumentException(Resources.GetString(ElemIndexOutOfRange));
                }
            }
        }

        /// <summary>
        /// Every constant below is a resource key. Its value, not its identifier, is what
        /// Resources.GetString looks up, so changing a value changes which message text is found.
        /// </summary>
        public const string ArrayElementOutOfRange = "arrayElementOutOfRange";
        public const string InvalidProperty = "invalidProperty";
        public const string PropertyNotNegative = "propertyNotNegative";
        /// <summary>
        /// Used by CreateEnumNotStartedException.
        /// </summary>
        public const string EnumNotStarted = "enumNotStarted";
        /// <summary>
        /// Used by CreateEnumFinishedException.
        /// </summary>
        public const string EnumFinished = "enumFinished";
        /// <summary>
        /// Used by CreateNotWhileBusyException.
        /// </summary>
        public const string NotWhileBusy = "notWhileBusy";
        /// <summary>
        /// Private, so unlike its neighbours it can be referenced only from inside this class,
        /// including its other partial declarations.
        /// </summary>
        private const string EnterpriseOnly = "enterpriseOnly";
        public const string SegmentLengthTooLong = "segmentLengthTooLong";
        public const string AlgNoInit = "algNoInit";
        /// <summary>
        /// Keys from here down are not referenced by the factories shown. They are exposed for code
        /// elsewhere that builds its own messages.
        /// </summary>
        public const string CodeNoResult = "codeNoResult";
        public const string CodeIterationLimitExceeded = "codeIterationLimitExceeded";
        public const string CodeEvaluationLimitExceeded = "codeEvaluationLimitExceeded";
        public const string CodeRoundOffError = "codeRoundOffError";
        public const string CodeBadFunction = "codeBadFunction";
        public const string CodeDivergent = "codeDivergent";
        public const string CodeUnreachableTolerance = "codeUnreachableTolerance";
        public const string RootNoInterval = "rootNoInterval";
        public const string RootBadInterval = "rootBadInterval";
        public const string SolveNoInitialGuess = "solveNoInitialGuess";
        public const string SolveInvalidInitialGuess = "solveInvalidInitialGuess";
        public const string MinNoDescent = "minNoDescent";
        public const string LpMpsBadLine = "lpMpsBadLine";
        public const string LpMpsBadRowIndicator = "lpMpsBadRowIndicator";
        public const string LpMpsBadRightHandSide = "lpMpsBadRightHandSide";
        public const string LpNoIP = "lpNoIP";
        public const string LpMpsBadBoundIndicator = "lpMpsBadBoundIndicator";
        public const string LpMpsBadRange = "lpMpsBadRange";
        public const string LpConstraintNameExists = "lpConstraintNameExists";
        public const string LpVariableNameExists = "lpVariableNameExists";
        public const string LpCoeffLength = "lpCoeffLength";
        public const string MatrixSingular = "matrixSingular";
        public const string MatrixNotSquare = "matrixNotSquare";
        public const string MatrixNotSquareInstance = "matrixNotSquareInstance";
        public const string MatrixNotPositiveDefinite = "matrixNotPositiveDefinite";
        public const string DimensionMismatch = "dimensionMismatch";
        public const string DimensionMismatchSpecific = "dimensionMismatchSpecific";
        public const string DimensionMismatchSpecific2 = "dimensionMismatchSpecific2";
        public const string DimensionMismatchNotEnoughColumns = "dimensionMismatchNotEnoughColumns";
        public const string DimensionMismatchNotEnoughRows = "dimensionMismatchNotEnoughRows";
        public const string DimensionMismatchNotEnoughElements = "dimensionMismatchNotEnoughElements";
        public const string ElementReadOnly = "elementReadOnly";
        public const string ItMatrixOnlyGaussSeidel = "itMatrixOnlyGaussSeidel";
        public const string ItMatrixOnlyJacobi = "itMatrixOnlyJacobi";
        public const string OnlyAddSameBasis = "onlyAddSameBasis";
        /// <summary>
        /// Holds the same value as OnlyAddSameBasis, so both identifiers resolve to one message.
        /// </summary>
        public const string OnlyAddSameBasisAlternate = "onlyAddSameBasis";
        public const string OnlyAddSubtractSameInterval = "onlyAddSubtractSameInterval";
        public const string OnlyAddSubtractPolynomials = "onlyAddSubtractPolynomials";
        public const string ChebyshevEmptyInterval = "chebyshevEmptyInterval";
        public const string PolyCapacityTooSmall = "polyCapacityTooSmall";
        public const string CpyNoSpace = "cpyNoSpace";
        /// <summary>
        /// Used by CheckIndexes for every out-of-range index.
        /// </summary>
        public const string ElemIndexOutOfRange = "elemIndexOutOfRange";
        public const string FitNoLinearCombination = "fitNoLinearCombination";
        public const string FitNoNonlinearCurve = "fitNoNonlinearCurve";
        public const string FitPropertyNotSet = "fitPropertyNotSet";
        public const string LineSamePoints = "lineSamePoints";
        public const string QuadraticSamePoints = "quadraticSamePoints";
        public const string LeastSquaresRoundOff = "leastSquaresRoundOff";
        public const string PiecewiseXAscending = "piecewiseXAscending";
        public const string PiecewiseXAscendingNamed = "piecewiseXAscendingNamed";
        public const string GenAssemblyNeedsOwner = "genAssemblyNeedsOwner";
        public const string SortThenNoTerm = "sortThenNoTerm";
        public const string SortSameCollection = "sortSameCollection";
        public const string SortNotSortable = "sortNotSortable";
        /// <summary>
        /// These keys follow the same lookup rule as the rest. Nothing shown here formats them, so
        /// any placeholders in their text are filled by their callers.
        /// </summary>
        public const string CRegression = "cRegression";
        public const string CModel = "cModel";
        public const string CResidual = "cResidual";
        public const string CTotal = "cTotal";
        public const string CBetweenGroups = "cBetweenGroups";
        public const string CWithinGroups = "cWithinGroups";
        public const string CBetweenSubjects = "cBetweenSubjects";
        public const string CInteraction = "cInteraction";
        public const string VarSameLength = "varSameLength";
        public const string VarNotSortable = "varNotSortable";
        public const string AnovaUnbalanced = "anovaUnbalanced";
        public const string VarMustBeEnumType = "varMustBeEnumType";
        public const string VarLevelsCaptionsMismatch = "varLevelsCaptionsMismatch";
        public const string VarNoDuplicates = "varNoDuplicates";
        public const string VarOneCollection = "varOneCollection";
        public const string VarNotInCollection = "varNotInCollection";
        public const string FilterSameLength = "filterSameLength";
        public const string RangeSameSign = "rangeSameSign";
        public const string ScNotOnUnordered = "scNotOnUnordered";
        /// <summary>
        /// Used by ThrowBoundsNotAscending, together with the fixed "bounds" parameter name.
        /// </summary>
        public const string ScBoundsNotAscending = "scBoundsNotAscending";
        public const string DataNotRank1 = "dataNotRank1";
        public const string DataNotRank2 = "dataNotRank2";
        public const string DataNotRank3 = "dataNotRank3";
        public const string TestOneNoSample = "testOneNoSample";
        public const string TestTwoNoSample = "testTwoNoSample";
        public const string TestSampleTooSmall = "testSampleTooSmall";
        public const string TestNoDistribution = "testNoDistribution";
        public const string TestNotNumerical = "testNotNumerical";
        public const string InsufficientData = "insufficientData";
        public const string InsufficientDataN = "insufficientDataN";
        public const string CtNoScale = "ctNoScale";
        public const string CtOnly2x2 = "ctOnly2x2";
        public const string UpperLessThanLowerBound = "upperLessThanLowerBound";
        public const string NotComputed = "notComputed";
        public const string NotAllPositiveOrZero = "notAllPositiveOrZero";
        public const string NotAllNotNull = "notAllNotNull";
        public const string NotAllSameLength = "notAllSameLength";
        public const string RndNoCapacity = "rndNoCapacity";
        public const string RndDimensionOutOfRange = "rndDimensionOutOfRange";
        public const string HNotForEmptyBin = "hNotForEmptyBin";
        public const string GlmNoFamily = "glmNoFamily";
        public const string GlmNoVariable = "glmNoVariable";
        public const string ColumnBreaksNotAscending = "columnBreaksNotAscending";
        public const string MatrixMarketFormat = "matrixMarketFormat";
        /// <summary>
        /// The last key in the table. New keys need matching entries in the resource source, or the
        /// lookup has no text to return.
        /// </summary>
        public const string GenericNotSupported = "genericNotSupported";
    }
}
