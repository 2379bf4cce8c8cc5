/*
 * Holds string keys for localized error and caption messages, and builds the exceptions most often
 * raised with them. Each exception helper passes a key to ResourceStrings.GetString, which looks
 * it up in the current UI culture, and puts the text into an InvalidOperationException or
 * ArgumentException. Two helpers also insert a name into the looked-up text with the current
 * culture. CheckIndices stands apart from the lookups: it scans an index array and throws on the
 * first index outside a half-open range.
 */
namespace Extreme {
    using System;
    using System.Globalization;

    /// <summary>
    /// Resource keys for error messages and helpers that create common exceptions.
    /// </summary>
    internal static class ErrorStrings {
        /// <summary>
        /// Each value is a resource key, not display text. ResourceStrings.GetString looks it up
        /// exactly as written, so renaming a constant is harmless, but changing its value also
        /// requires renaming the matching resource entry.
        /// </summary>
        public const string ArrayElementOutOfRange = "arrayElementOutOfRange";
        public const string InvalidProperty = "invalidProperty";
        public const string PropertyNotNegative = "propertyNotNegative";
        public const string EnumNotStarted = "enumNotStarted";
        public const string EnumFinished = "enumFinished";
        public const string NotWhileBusy = "notWhileBusy";
        private const string EnterpriseOnly = "enterpriseOnly";
        public const string SegmentLengthTooLong = "segmentLengthTooLong";
        /// <summary>
        /// Several values are shorter than their constant names. Search the resources by the value,
        /// not by the constant name.
        /// </summary>
        public const string AlgorithmNotInitialized = "algNoInit";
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
        public const string IterativeMatrixOnlyGaussSeidel = "itMatrixOnlyGaussSeidel";
        public const string IterativeMatrixOnlyJacobi = "itMatrixOnlyJacobi";
        public const string OnlyAddSameBasis = "onlyAddSameBasis";
        /// <summary>
        /// This holds the same value as OnlyAddSameBasis, so both constants resolve to one message.
        /// </summary>
        public const string OnlyAddSameBasisAlternate = "onlyAddSameBasis";
        public const string OnlyAddSubtractSameInterval = "onlyAddSubtractSameInterval";
        public const string OnlyAddSubtractPolynomials = "onlyAddSubtractPolynomials";
        public const string ChebyshevEmptyInterval = "chebyshevEmptyInterval";
        public const string PolyCapacityTooSmall = "polyCapacityTooSmall";
        public const string CopyNoSpace = "cpyNoSpace";
        public const string ElementIndexOutOfRange = "elemIndexOutOfRange";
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
        public const string CaptionRegression = "cRegression";
        public const string CaptionModel = "cModel";
        public const string CaptionResidual = "cResidual";
        public const string CaptionTotal = "cTotal";
        public const string CaptionBetweenGroups = "cBetweenGroups";
        public const string CaptionWithinGroups = "cWithinGroups";
        public const string CaptionBetweenSubjects = "cBetweenSubjects";
        public const string CaptionInteraction = "cInteraction";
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
        public const string ScaleNotOnUnordered = "scNotOnUnordered";
        public const string ScaleBoundsNotAscending = "scBoundsNotAscending";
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
        public const string ContingencyTableNoScale = "ctNoScale";
        public const string ContingencyTableOnly2x2 = "ctOnly2x2";
        public const string UpperLessThanLowerBound = "upperLessThanLowerBound";
        public const string NotComputed = "notComputed";
        public const string NotAllPositiveOrZero = "notAllPositiveOrZero";
        public const string NotAllNotNull = "notAllNotNull";
        public const string NotAllSameLength = "notAllSameLength";
        public const string RandomNoCapacity = "rndNoCapacity";
        public const string RandomDimensionOutOfRange = "rndDimensionOutOfRange";
        public const string HistogramNotForEmptyBin = "hNotForEmptyBin";
        public const string GlmNoFamily = "glmNoFamily";
        public const string GlmNoVariable = "glmNoVariable";
        public const string ColumnBreaksNotAscending = "columnBreaksNotAscending";
        public const string MatrixMarketFormat = "matrixMarketFormat";
        public const string GenericNotSupported = "genericNotSupported";

        /// <summary>
        /// Creates the exception for an enumeration that has already finished.
        /// </summary>
        public static InvalidOperationException EnumFinishedException() {
            // GetString reads CurrentUICulture at call time. The message language therefore
            // follows the thread that creates the exception, not the thread that later catches it.
            return new InvalidOperationException(ResourceStrings.GetString(EnumFinished));
        }

        /// <summary>
        /// Creates the exception for an enumeration that has not yet started.
        /// </summary>
        public static InvalidOperationException EnumNotStartedException() {
            // This does the same lookup as EnumFinishedException, with the EnumNotStarted key. The
            // exception is returned, not thrown, so the caller writes throw
            // ErrorStrings.EnumNotStartedException().
            return new InvalidOperationException(ResourceStrings.GetString(EnumNotStarted));
        }

        /// <summary>
        /// Throws the exception for scale bounds that are not in ascending order.
        /// </summary>
        public static ArgumentException BoundsNotAscendingException() {
            // The second argument becomes ParamName. It is fixed to "bounds", whatever the
            // caller's own parameter is called.
            throw new ArgumentException(ResourceStrings.GetString(ScaleBoundsNotAscending), "bounds");
        }

        /// <summary>
        /// Creates the exception for a property that has an invalid value.
        /// </summary>
        public static InvalidOperationException InvalidPropertyException(string propertyName) {
            // The literal key equals the InvalidProperty constant. The localized text is used as a
            // composite format string with propertyName as argument {0}. Stray braces in that text
            // would make string.Format throw FormatException, and a missing key gives a null
            // format, which string.Format rejects with ArgumentNullException.
            return new InvalidOperationException(string.Format(CultureInfo.CurrentCulture,
                ResourceStrings.GetString("invalidProperty"), propertyName));
        }

        /// <summary>
        /// Creates the exception for an operation that is not allowed while busy.
        /// </summary>
        public static InvalidOperationException NotWhileBusyException() {
            // Only a message is attached; there is no parameter name or inner exception.
            return new InvalidOperationException(ResourceStrings.GetString(NotWhileBusy));
        }

        /// <summary>
        /// Creates the exception for an array element that is out of range.
        /// </summary>
        public static ArgumentException ArrayElementOutOfRangeException(string name) {
            // This follows the same look-up-then-format steps as InvalidPropertyException. The
            // name appears only inside the message text; the one-argument ArgumentException
            // constructor leaves ParamName null.
            return new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                ResourceStrings.GetString("arrayElementOutOfRange"), name));
        }

        /// <summary>
        /// Verifies that all indices lie in the range from the lower bound (inclusive)
        /// to the upper bound (exclusive).
        /// </summary>
        public static void CheckIndices(int[] indices, int lowerBound, int upperBound) {
            // The scan runs in order and stops at the first bad index, so later indices are never
            // checked. An empty array passes, and a null array fails with NullReferenceException
            // when Length is read.
            for (int i = 0; i < indices.Length; i++) {
                int index = indices[i];
                // The range is half-open. With lowerBound 0 and upperBound 5, the indices {0, 4}
                // pass, while {0, 5} throws on the 5, and -1 also throws. If lowerBound is not
                // below upperBound, every index throws. The message includes neither the index nor
                // the bounds.
                if (index < lowerBound || index >= upperBound)
                    throw new ArgumentException(ResourceStrings.GetString(ElementIndexOutOfRange));
            }
        }
    }
}
