/*
 * Supplies the library's license objects, resource keys and localized exceptions. Exceptions
 * passes keys from Errors to Resources.GetString, which reads the "Extreme.Numerics.Messages"
 * resources embedded in the same assembly, so every message goes through one shared
 * ResourceManager. The two License subclasses only carry a key string and, for DistributedLicense,
 * a design-time flag. A design-time DistributedLicense is checked against a static switch when it
 * is built.
 */
namespace Extreme
{

  using System;
  using System.Reflection;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.Globalization;

  /// <summary>
  /// A license whose key is optional; an instance built without a key still reports a readable
  /// LicenseKey instead of null.
  /// </summary>
  internal class CommercialLicense : System.ComponentModel.License
  {
    /// <summary>
    /// Stays null when the parameterless constructor is used, and LicenseKey then substitutes its
    /// fallback text.
    /// </summary>
    private string key;

    public CommercialLicense() { }

    /// <summary>
    /// Stores the key exactly as given, so passing null behaves the same as the parameterless
    /// constructor.
    /// </summary>
    public CommercialLicense(string licenseKey)
    {
      key = licenseKey;
    }

    public override string LicenseKey
    {
      // For example, new CommercialLicense().LicenseKey returns "License for Evaluation only.",
      // while new CommercialLicense("K").LicenseKey returns "K" unchanged.
      get { return key ?? "License for Evaluation only."; }
    }

    /// <summary>
    /// Holds no unmanaged or disposable state, so there is nothing to release.
    /// </summary>
    public override void Dispose()
    {
    }  
  }


  /// <summary>
  /// A license whose key is stored as given or built from a name and a company, and which records
  /// whether it was issued for design time.
  /// </summary>
  internal class DistributedLicense : System.ComponentModel.License
  {
    private string key;
    private bool designTime;

    /// <summary>
    /// Text placed at the start of every key built by the three-argument constructor.
    /// </summary>
    internal const string RunTimeTypeInfo = "Fully licensed component library.";

    /// <summary>
    /// Keeps the key verbatim and marks the license as a runtime license, so no design-time check
    /// is made.
    /// </summary>
    internal DistributedLicense(string licenseKey)
    {
      key = licenseKey;
      designTime = false;
    }

    /// <summary>
    /// The key joins the fixed prefix, the name and the company: for the name "A" and the company
    /// "B" it becomes "Fully licensed component library.. Name: A. Company: B", with two periods
    /// because the prefix already ends in one.
    /// </summary>
    internal DistributedLicense(string licenseKey, string company, bool design)
    {
      key = string.Format("{0}. Name: {1}. Company: {2}", 
        RunTimeTypeInfo, licenseKey, company);
      designTime = design;

      // Only a design-time license consults the static switch; a runtime license is accepted as
      // built.
      if (design)           // Run-time no check needed
      {
        // When the switch is false the constructor throws, so the caller never receives a
        // design-time license object at run time.
        if (!License.AllowDesignTimeLicenseAtRuntime)
        {   // throw license exception
          string str = "A runtime license could not be found, and " +
            "Extreme.License.AllowDesignTimeLicenseAtRuntime  is set to false. " +
            "Please see the readme file for details on creating a licenses.licx " +
            "file to create a runtime license.";
          // The exception names typeof(License) as the licensed type and passes no instance.
          throw new LicenseException(typeof(License), null, str);
        }
      }
    }

    public override void Dispose()
    {
    }

    public override string LicenseKey
    {
      get { return key; }
    }
  
    /// <summary>
    /// True only when the three-argument constructor was given design = true; the one-argument
    /// constructor always leaves it false.
    /// </summary>
    public bool IsDesignTime
    {
      get { return designTime; }
    }
  }


  /// <summary>
  /// Individual captions for <see cref="Anova"/> class.
  /// </summary>
  internal static class Captions
  {
    /// <summary>
    /// Each value is a short key string rather than display text, in the same form as the keys in
    /// Errors.
    /// </summary>
    public const string Regression = "cRegression";
    public const string Model = "cModel";
    public const string Residuals = "cResiduals";
    public const string Total = "cTotal";
    public const string BetweenGroups = "cBetweenGroups";
    public const string WithinGroups = "cWithinGroups";
    public const string BetweenSubjects = "cBetweenSubjects";
    public const string Interaction = "cInteraction";
  }


  /// <summary>
  /// Each constant's value, not its field name, is the resource name looked up by
  /// Resources.GetString, so changing a value needs a matching entry in the message resources.
  /// </summary>
  internal static class Errors
  {
    // Common text
    public const string ArrayElementOutOfRange = "arrayElementOutOfRange";
    public const string InvalidProperty = "invalidProperty";
    public const string PropertyNotNegative ="propertyNotNegative";

    // Enumerator
    public const string EnumNotStarted = "enumNotStarted";
    public const string EnumFinished = "enumFinished";

    // IterativeAlgorithm
    public const string NotWhileBusy = "notWhileBusy";

    // Licensing
    private const string EnterpriseOnly = "enterpriseOnly";

    // Base Library
    public const string SegmentLengthTooLong = "segmentLengthTooLong";

    // Algorithm
    public const string AlgNoInit = "algNoInit";

    // Algorithm.IterativeCode and Code
    public const string CodeNoResult = "codeNoResult";
    public const string CodeIterationLimitExceeded = "codeIterationLimitExceeded";
    public const string CodeEvaluationLimitExceeded = "codeEvaluationLimitExceeded";
    public const string CodeRoundOffError = "codeRoundOffError";
    public const string CodeBadFunction = "codeBadFunction";
    public const string CodeDivergent = "codeDivergent";
    public const string CodeUnreachableTolerance = "codeUnreachableTolerance";

    // Algorithm.RootFinder
    public const string RootNoInterval = "rootNoInterval";
    public const string RootBadInterval = "rootBadInterval";

    // Algorithm.Solver
    public const string SolveNoInitialGuess = "solveNoInitialGuess";
    public const string SolveInvalidInitialGuess = "solveInvalidInitialGuess";

    // Algorithm.Minimizer
    public const string MinNoDescent = "minNoDescent";

    // Algorithm.LinearProgramming
    // When reading MPS data
    public const string LpMpsBadLine="lpMpsBadLine";
    public const string LpMpsBadRowIndicator="lpMpsBadRowIndicator";
    public const string LpMpsBadRightHandSide="lpMpsBadRightHandSide";
    public const string LpNoIP = "lpNoIP";
    public const string LpMpsBadBoundIndicator = "lpMpsBadBoundIndicator";
    public const string LpMpsBadRange = "lpMpsBadRange";

    public const string LpConstraintNameExists="lpConstraintNameExists";
    public const string LpVariableNameExists="lpVariableNameExists";
    public const string LpCoeffLength = "lpCoeffLength";

    // Matrix
    public const string MatrixSingular="matrixSingular";
    public const string MatrixNotSquare="matrixNotSquare";
    public const string MatrixNotSquareInstance="matrixNotSquareInstance";
    public const string MatrixNotPositiveDefinite = "matrixNotPositiveDefinite";

    // Matrix exceptions with messages that include dimensions of array
    public const string DimensionMismatch="dimensionMismatch";
    public const string DimensionMismatchSpecific = "dimensionMismatchSpecific";
    public const string DimensionMismatchSpecific2 = "dimensionMismatchSpecific2";
    public const string DimensionMismatchNotEnoughColumns="dimensionMismatchNotEnoughColumns";
    public const string DimensionMismatchNotEnoughRows="dimensionMismatchNotEnoughRows";
    public const string DimensionMismatchNotEnoughElements="dimensionMismatchNotEnoughElements";
    public const string ElementReadOnly="elementReadOnly";
    public const string ItMatrixOnlyGaussSeidel="itMatrixOnlyGaussSeidel";
    public const string ItMatrixOnlyJacobi="itMatrixOnlyJacobi";
    public const string OnlyAddSameBasis="onlyAddSameBasis";

    // Polynomial
    public const string OnlyAddSameBasis2="onlyAddSameBasis";
    public const string OnlyAddSubtractSameInterval="onlyAddSubtractSameInterval";
    public const string OnlyAddSubtractPolynomials="onlyAddSubtractPolynomials";
    public const string ChebyshevEmptyInterval="chebyshevEmptyInterval";
    public const string PolyCapacityTooSmall="polyCapacityTooSmall";

    public const string CpyNoSpace = "cpyNoSpace";

    public const string ElemIndexOutOfRange="elemIndexOutOfRange";
    public const string FitNoLinearCombination="fitNoLinearCombination";
    public const string FitNoNonlinearCurve="fitNoNonlinearCurve";
    public const string FitPropertyNotSet="fitPropertyNotSet";
    public const string LineSamePoints="lineSamePoints";
    public const string QuadraticSamePoints="quadraticSamePoints";
    public const string LeastSquaresRoundOff="leastSquaresRoundOff";
    public const string PiecewiseXAscending="piecewiseXAscending";
    public const string PiecewiseXAscendingNamed="piecewiseXAscendingNamed";

    // Reflection
    public const string GenAssemblyNeedsOwner="genAssemblyNeedsOwner";
    public const string SortThenNoTerm="sortThenNoTerm";
    public const string SortSameCollection="sortSameCollection";
    public const string SortNotSortable="sortNotSortable";

    public const string VarSameLength="varSameLength";
    public const string VarNotSortable="varNotSortable";

    // Statistics.Anova
    public const string AnovaUnbalanced="anovaUnbalanced";

    // Statistics.BinnedData
    public const string VarMustBeEnumType="varMustBeEnumType";
    public const string VarLevelsCaptionsMismatch="varLevelsCaptionsMismatch";
    public const string VarNoDuplicates="varNoDuplicates";

    // Statistics.DistributionFitting
    public const string VarOneCollection="varOneCollection";
    public const string VarNotInCollection="varNotInCollection";
    public const string FilterSameLength="filterSameLength";

    // Statistics.Random
    public const string RangeSameSign="rangeSameSign";

    // Statistics.SortedCollection
    public const string ScNotOnUnordered="scNotOnUnordered";
    public const string ScBoundsNotAscending="scBoundsNotAscending";

    // Statistics.Sample
    public const string DataNotRank1="dataNotRank1";
    public const string DataNotRank2="dataNotRank2";
    public const string DataNotRank3="dataNotRank3";

    // Statistics.Tests
    public const string TestOneNoSample="testOneNoSample";
    public const string TestTwoNoSample="testTwoNoSample";
    public const string TestSampleTooSmall="testSampleTooSmall";
    public const string TestNoDistribution="testNoDistribution";
    public const string TestNotNumerical="testNotNumerical";
    public const string InsufficientData="insufficientData";
    public const string InsufficientDataN="insufficientDataN";

    // Extra
    public const string CtNoScale="ctNoScale";
    public const string CtOnly2x2="ctOnly2x2";
    public const string UpperLessThanLowerBound="upperLessThanLowerBound";
    public const string NotComputed="notComputed";
    public const string NotAllPositiveOrZero="notAllPositiveOrZero";
    public const string NotAllNotNull="notAllNotNull";
    public const string NotAllSameLength="notAllSameLength";
    public const string RndNoCapacity="rndNoCapacity";
    public const string RndDimensionOutOfRange="rndDimensionOutOfRange";
    public const string HNotForEmptyBin="hNotForEmptyBin";
    public const string GlmNoFamily="glmNoFamily";
    public const string GlmNoVariable="glmNoVariable";
    public const string ColumnBreaksNotAscending="columnBreaksNotAscending";

    // Data providers
    public const string MatrixMarketFormat="matrixMarketFormat";

    public const string GenericNotSupported="genericNotSupported";    
  }


  /// <summary>
  /// Factories for exceptions whose messages come from the localized resources; most of them return
  /// the exception, and the caller must throw it.
  /// </summary>
  internal static class Exceptions
  {
    public static InvalidOperationException Finished()  // ICollection
    {
      // The exception is only created here, so the call site writes throw Exceptions.Finished().
      return new InvalidOperationException(Resources.GetString(Errors.EnumFinished));
    }

    public static InvalidOperationException NotStarted()  // ICollection
    {
      return new InvalidOperationException(Resources.GetString(Errors.EnumNotStarted));
    }

    /// <summary>
    /// Unlike its neighbours this method throws the ArgumentException itself, with "bounds" as the
    /// parameter name, so a call never returns normally.
    /// </summary>
    public static ArgumentException BoundsNotAscending()  // ICollection
    {
      throw new ArgumentException(
        Resources.GetString(Errors.ScBoundsNotAscending), "bounds");
    }

    public static InvalidOperationException InvalidProperty(
      string propertyName) // ICollection
    {
      // The localized template is formatted with the current culture, and propertyName fills its
      // {0} slot if the template has one.
      return new InvalidOperationException(
        String.Format(CultureInfo.CurrentCulture, 
        Resources.GetString(Errors.InvalidProperty), 
        propertyName));
    }

    public static InvalidOperationException WhileBusy()
    {
      return new InvalidOperationException(
        Resources.GetString(Errors.NotWhileBusy));
    }

    /// <summary>
    /// The argument name goes only into the message text; the ArgumentException is built without a
    /// ParamName.
    /// </summary>
    public static ArgumentException ArrayElementOutOfRange(
      string argName)
    {
      return new ArgumentException(string.Format(CultureInfo.CurrentCulture, 
        Resources.GetString(Errors.ArrayElementOutOfRange), argName));
    }

    /// <summary>
    /// Checks each element against the half-open range [minValue, maxValue) and stops at the first
    /// element outside it. With minValue 0 and maxValue 3, {0, 2} passes but {0, 3} throws, because
    /// 3 &gt;= maxValue. An empty array passes. A null array throws NullReferenceException when
    /// Length is read.
    /// </summary>
    public static void ArrayElementOutOfRange(
      int[] elements,
      int minValue,
      int maxValue)
    {
      for (int i = 0; i < elements.Length; i++)
      {
        int element = elements[i];

        if ((element < minValue) || (element >= maxValue))
        {
          // The message comes from a fixed resource and does not name the offending element, its
          // index or the bounds.
          throw new ArgumentException(Resources.GetString(Errors.ElemIndexOutOfRange));
        }
      }
    }
  }


  internal static partial class Resources
  {
    /// <summary>
    /// A single manager, created once when the type is initialized and shared by all lookups. It
    /// reads resources named "Extreme.Numerics.Messages" from the assembly that contains this
    /// class.
    /// </summary>
    private readonly static System.Resources.ResourceManager manager = 
      new System.Resources.ResourceManager("Extreme.Numerics.Messages", typeof(Resources).Assembly);

    /// <summary>
    /// Returns the message for a resource name such as a value from Errors.
    /// </summary>
    public static string GetString(string res)
    {
        // Looks up the message in the thread's UI culture and falls back through parent cultures
        // to the neutral resources. It returns null when no resource set has the key.
        return manager.GetString(res, CultureInfo.CurrentUICulture);
    }
  }
}
